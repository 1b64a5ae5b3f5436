/*
 * Searches all hosted forms for components whose name contains the typed text, ignoring case, and
 * lists them; the chosen item is read back through SelectedComponent.
 */
using System.Drawing;
using System.Windows.Forms;
using DaldeRix.SkinEditor.Design;

namespace DaldeRix.SkinEditor
{
    /// <summary>
    /// Lists the components of every form whose name contains the typed text; OK gives the chosen one.
    /// </summary>
    public class FindComponentDialog : DialogBase
    {
        private FormHostManager _manager;
        private TextBox nameTextBox;
        private ListBox componentListBox;

        public FindComponentDialog(FormHostManager manager) : base("Find Component", new Size(360, 330), true)
        {
            _manager = manager;
            AddLabel("Name", 10, 13);
            nameTextBox = Add(new TextBox(), 60, 10, 290, 22);
            nameTextBox.TextChanged += delegate { RefreshList(); };
            componentListBox = Add(new ListBox(), 10, 40, 340, 240);
            componentListBox.FormattingEnabled = true;
            // Items stay ComponentHost objects and only their shown text is formatted, for example
            // "Main / okButton (SkinButton)", so SelectedItem still gives the component.
            componentListBox.Format += delegate (object sender, ListControlConvertEventArgs e)
            {
                ComponentHost ch = (ComponentHost)e.ListItem;
                e.Value = _manager.GetFormHost(ch).FormName + " / " + ch.Name + " (" + ch.Type.Name + ")";
            };
            // Setting DialogResult closes the modal dialog with OK, as the OK button would; a
            // double click with nothing selected does nothing.
            componentListBox.DoubleClick += delegate { if (SelectedComponent != null) DialogResult = DialogResult.OK; };
        }

        public ComponentHost SelectedComponent
        {
            get { return componentListBox.SelectedItem as ComponentHost; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // The list is filled here as well, because TextChanged does not fire while the box
            // still holds its initial empty text.
            RefreshList();
        }

        private void RefreshList()
        {
            // Empty text matches every component, since IndexOf of an empty string returns 0; the
            // first match is selected so that OK works without a click.
            componentListBox.Items.Clear();
            foreach (FormHost formHost in _manager.FormHostes)
                foreach (ComponentHost ch in formHost.GetComponentHosts())
                    if (ch.Name.IndexOf(nameTextBox.Text, System.StringComparison.OrdinalIgnoreCase) >= 0)
                        componentListBox.Items.Add(ch);
            if (componentListBox.Items.Count > 0)
                componentListBox.SelectedIndex = 0;
        }
    }
}
