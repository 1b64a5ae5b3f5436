/*
 * Holds the descriptive header of a skin file and the fixed set of screen definitions a skin can
 * target. SkinDefinition is a closed set of three static instances, found by name. SkinInfo is a
 * plain bag of settable header fields, which SkinObjectCollection fills from the Info element when
 * loading and writes back to it when saving.
 */
using System;
using System.Drawing;

namespace DaldeRix.Skins
{
    /// <summary>
    /// The target screen of an OSD skin. GUI skins use Undefined.
    /// </summary>
    public class SkinDefinition
    {
        /// <summary>
        /// Size.Empty marks the definition that has no fixed screen.
        /// </summary>
        public static readonly SkinDefinition Undefined = new SkinDefinition("Undefined", Size.Empty);
        public static readonly SkinDefinition Default = new SkinDefinition("Default", new Size(720, 576));
        public static readonly SkinDefinition Wide = new SkinDefinition("Wide", new Size(1024, 576));
        /// <summary>
        /// GetByName searches this array in order; because the constructor is private, no instance
        /// outside it can exist.
        /// </summary>
        public static readonly SkinDefinition[] All = new SkinDefinition[] { Undefined, Default, Wide };

        private string _name;
        private Size _screenSize;

        private SkinDefinition(string name, Size screenSize)
        {
            _name = name;
            _screenSize = screenSize;
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The screen an OSD window is drawn on; empty for Undefined.
        /// </summary>
        public Size ScreenSize
        {
            get { return _screenSize; }
        }

        /// <summary>
        /// Unknown or null names give Undefined.
        /// </summary>
        public static SkinDefinition GetByName(string name)
        {
            foreach (SkinDefinition definition in All)
            {
                // The comparison ignores case, so "wide" finds Wide. A null name matches no
                // definition, because no Name is null, and so falls through to Undefined.
                if (string.Compare(definition.Name, name, true) == 0)
                    return definition;
            }
            return Undefined;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    /// <summary>
    /// The header of a skin file.
    /// </summary>
    public class SkinInfo
    {
        /// <summary>
        /// The defaults describe a GUI skin for the Undefined definition; Definition is kept as
        /// text and can be turned into a SkinDefinition with GetByName.
        /// </summary>
        private string _mode = "GUI";
        private string _definition = "Undefined";
        private string _name = "";
        private string _author = "";
        private string _description = "";
        private string _applicationVersion = "";
        private string _interfaceVersion = "";
        private int _majorVersion;
        private int _minorVersion;
        private Bitmap _screenShot;

        public string Mode { get { return _mode; } set { _mode = value; } }
        public string Definition { get { return _definition; } set { _definition = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public string Author { get { return _author; } set { _author = value; } }
        public string Description { get { return _description; } set { _description = value; } }
        public string ApplicationVersion { get { return _applicationVersion; } set { _applicationVersion = value; } }
        public string InterfaceVersion { get { return _interfaceVersion; } set { _interfaceVersion = value; } }
        public int MajorVersion { get { return _majorVersion; } set { _majorVersion = value; } }
        public int MinorVersion { get { return _minorVersion; } set { _minorVersion = value; } }
        public Bitmap ScreenShot { get { return _screenShot; } set { _screenShot = value; } }

        public SkinInfo Clone()
        {
            // This is a shallow copy: the strings are immutable and so act independently, but both
            // copies share the same ScreenShot Bitmap.
            return (SkinInfo)MemberwiseClone();
        }
    }
}
