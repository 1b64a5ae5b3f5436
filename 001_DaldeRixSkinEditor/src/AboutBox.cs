/*
 * Fills the About dialog's one label from the running assembly's own attributes, each with its own
 * fallback.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DaldeRix.SkinEditor
{
    public class AboutBox : DialogBase
    {
        public AboutBox() : base("About SkinEditor", new Size(320, 130), false)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute product = (AssemblyProductAttribute)System.Attribute.GetCustomAttribute(asm, typeof(AssemblyProductAttribute));
            AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)System.Attribute.GetCustomAttribute(asm, typeof(AssemblyCopyrightAttribute));
            Label label = Add(new Label(), 15, 12, 290, 70);
            label.Text = (product != null ? product.Product : asm.GetName().Name) + "\nVersion " + asm.GetName().Version
                + "\n" + (copyright != null ? copyright.Copyright : "");
        }
    }
}
