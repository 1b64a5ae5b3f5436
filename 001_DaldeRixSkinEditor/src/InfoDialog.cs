/*
 * Shows the fields of a SkinInfo copy for editing and writes them back into that copy each time
 * SkinInfo is read. The definition list is enabled only for a skin whose mode is SKINMODE_OSD, and
 * the version and screenshot are shown read-only.
 */
using System.Drawing;
using System.Windows.Forms;
using DaldeRix.Skins;

namespace DaldeRix.SkinEditor
{
    /// <summary>
    /// Edits a copy of the skin information: name, author, description and, for an OSD skin, the definition.
    /// </summary>
    public class InfoDialog : DialogBase
    {
        private SkinInfo _skinInfo;
        private TextBox nameTextBox;
        private TextBox authorTextBox;
        private TextBox descriptionTextBox;
        private ComboBox definitionComboBox;
        private Label versionLabel;
        private PictureBox screenShotPictureBox;

        public InfoDialog() : base("Skin information", new Size(420, 330), true)
        {
            AddLabel("Name", 10, 13);
            nameTextBox = Add(new TextBox(), 100, 10, 300, 22);
            AddLabel("Author", 10, 43);
            authorTextBox = Add(new TextBox(), 100, 40, 300, 22);
            AddLabel("Description", 10, 73);
            descriptionTextBox = Add(new TextBox(), 100, 70, 300, 50);
            descriptionTextBox.Multiline = true;
            AddLabel("Definition", 10, 133);
            definitionComboBox = Add(new ComboBox(), 100, 130, 150, 22);
            definitionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are the SkinDefinition objects themselves, so the getter casts
            // SelectedItem back to SkinDefinition.
            definitionComboBox.Items.AddRange(SkinDefinition.All);
            versionLabel = Add(new Label(), 10, 160, 390, 20);
            screenShotPictureBox = Add(new PictureBox(), 10, 185, 128, 98);
            screenShotPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
        }

        /// <summary>
        /// Set: a copy is edited; get: the edited copy.
        /// </summary>
        public SkinInfo SkinInfo
        {
            // The property must be set before it is read, as the getter writes into the copy made
            // by the last set.
            get
            {
                _skinInfo.Name = nameTextBox.Text;
                _skinInfo.Author = authorTextBox.Text;
                _skinInfo.Description = descriptionTextBox.Text;
                // The definition is written only while the list is enabled, so a skin of another
                // mode keeps the name it came with.
                if (definitionComboBox.Enabled && definitionComboBox.SelectedItem != null)
                    _skinInfo.Definition = ((SkinDefinition)definitionComboBox.SelectedItem).Name;
                return _skinInfo;
            }
            set
            {
                // Editing a clone leaves the caller's SkinInfo untouched when the dialog is
                // cancelled.
                _skinInfo = value.Clone();
                nameTextBox.Text = _skinInfo.Name;
                authorTextBox.Text = _skinInfo.Author;
                descriptionTextBox.Text = _skinInfo.Description;
                // The mode is compared with SKINMODE_OSD ignoring case.
                definitionComboBox.Enabled = string.Compare(_skinInfo.Mode, MainForm.SKINMODE_OSD, true) == 0;
                // An OSD skin not yet saved has no definition in its information: Default, as the editor starts it.
                SkinDefinition definition = SkinDefinition.GetByName(_skinInfo.Definition);
                definitionComboBox.SelectedItem = definitionComboBox.Enabled && definition == SkinDefinition.Undefined ? SkinDefinition.Default : definition;
                // A MajorVersion of 1 and a MinorVersion of 2 end the label with "version 1.2".
                versionLabel.Text = _skinInfo.Mode + " skin, version " + _skinInfo.MajorVersion + "." + _skinInfo.MinorVersion;
                screenShotPictureBox.Image = _skinInfo.ScreenShot;
            }
        }
    }
}
