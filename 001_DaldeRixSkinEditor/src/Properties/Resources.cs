/*
 * Loads the editor's bitmaps by name from the embedded resources, creating the ResourceManager on
 * first use and reusing it afterwards.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace DaldeRix.SkinEditor.Properties
{
    /// <summary>
    /// The editor's bitmaps, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager g_ResourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (g_ResourceManager == null)
                    g_ResourceManager = new ResourceManager("DaldeRix.SkinEditor.Properties.Resources", typeof(Resources).Assembly);
                return g_ResourceManager;
            }
        }

        private static Bitmap Get(string name)
        {
            // The invariant culture always reads the neutral resources; a missing name gives null,
            // and a resource that is not a bitmap makes the cast throw.
            return (Bitmap)ResourceManager.GetObject(name, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each property name is the resource name exactly as it stands, such as pluse and
        /// SendToFront.
        /// </summary>
        internal static Bitmap minus { get { return Get("minus"); } }
        internal static Bitmap pluse { get { return Get("pluse"); } }
        internal static Bitmap BringToFront { get { return Get("BringToFront"); } }
        internal static Bitmap SendToFront { get { return Get("SendToFront"); } }
        internal static Bitmap Cut { get { return Get("Cut"); } }
        internal static Bitmap Paste { get { return Get("Paste"); } }
        internal static Bitmap Delete { get { return Get("Delete"); } }
    }
}
