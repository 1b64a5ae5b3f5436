using System.Drawing;
using System.Windows.Forms;

namespace DaldeRix.SkinEditor
{
    /// <summary>
    /// Asks whether the new skin is for the application's GUI forms or its OSD forms.
    /// </summary>
    public class ChooseFormDialog : DialogBase
    {
        private RadioButton guiRadioButton;
        private RadioButton osdRadioButton;

        public ChooseFormDialog() : base("New skin", new Size(260, 120), true)
        {
            guiRadioButton = Add(new RadioButton(), 15, 12, 230, 24);
            guiRadioButton.Text = "GUI forms";
            guiRadioButton.Checked = true;
            osdRadioButton = Add(new RadioButton(), 15, 40, 230, 24);
            osdRadioButton.Text = "OSD forms";
        }

        public bool IsOSD
        {
            get { return osdRadioButton.Checked; }
            set { osdRadioButton.Checked = value; guiRadioButton.Checked = !value; }
        }
    }
}
