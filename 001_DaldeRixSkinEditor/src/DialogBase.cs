/*
 * Builds a fixed, parent-centered dialog with no taskbar entry, with OK and an optional Cancel
 * button at the bottom right, and gives derived dialogs Add and AddLabel to place controls at
 * fixed pixel bounds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DaldeRix.SkinEditor
{
    /// <summary>
    /// A fixed dialog with OK and Cancel (or only OK) at the bottom right.
    /// </summary>
    public class DialogBase : Form
    {
        protected Button okButton;
        protected Button cancelButton;

        public DialogBase(string text, Size clientSize, bool cancel)
        {
            Text = text;
            ClientSize = clientSize;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // Buttons are 75 wide with a 10 pixel gap: in a 360 wide client, OK sits at x 190 and
            // Cancel at 275; without Cancel, OK alone sits at 275.
            okButton = AddButton("OK", DialogResult.OK, cancel ? 170 : 85);
            // AcceptButton and CancelButton make Enter and Esc press these buttons.
            AcceptButton = okButton;
            if (cancel)
            {
                cancelButton = AddButton("Cancel", DialogResult.Cancel, 85);
                CancelButton = cancelButton;
            }
        }

        private Button AddButton(string text, DialogResult result, int right)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            button.Size = new Size(75, 25);
            // Placed 35 pixels up from the bottom, which leaves 10 below the 25 high button; the
            // bottom-right anchor keeps it there when the client size changes.
            button.Location = new Point(ClientSize.Width - right, ClientSize.Height - 35);
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(button);
            return button;
        }

        protected T Add<T>(T control, int x, int y, int width, int height) where T : Control
        {
            control.Bounds = new Rectangle(x, y, width, height);
            Controls.Add(control);
            return control;
        }

        protected Label AddLabel(string text, int x, int y)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            // AutoSize lets the label grow or shrink from the 100 by 20 bounds to fit its text.
            return Add(label, x, y, 100, 20);
        }
    }
}
