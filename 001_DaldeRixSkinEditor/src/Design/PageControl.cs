using System.Drawing;
using System.Windows.Forms;
using DaldeRix.Skins;

namespace DaldeRix.SkinEditor.Design
{
    /// <summary>
    /// The content of a tab: Controls[0] takes the keyboard focus, Controls[1] is the screen that holds the edited form;
    /// its BackgroundImage is the TV picture under an OSD form.
    /// </summary>
    public class PageControl : Panel
    {
        private FormHost _formHost;
        private Control _focusControl;
        private Panel _screen;

        internal PageControl(FormHost formHost)
        {
            _formHost = formHost;
            Dock = DockStyle.Fill;
            AutoScroll = true;
            _focusControl = new FocusControl();
            _screen = new Panel();
            _screen.Location = new Point(8, 8);
            _screen.BackgroundImageLayout = ImageLayout.Stretch;
            _screen.BackColor = Color.DimGray;
            Controls.Add(_focusControl);
            Controls.Add(_screen);
        }

        /// <summary>
        /// Called once the page is put into its tab.
        /// </summary>
        public void Added()
        {
            LayoutScreen(SkinDefinition.Undefined);
        }

        internal void SetForm(Form form, Form old)
        {
            if (old != null)
            {
                _screen.Controls.Remove(old);
                old.Dispose();
            }
            _screen.Controls.Add(form);
            form.Show();
        }

        /// <summary>
        /// A GUI form fills the screen; an OSD form sits at the bottom middle of the definition's screen.
        /// </summary>
        internal void LayoutScreen(SkinDefinition definition)
        {
            Form form = _formHost.Form;
            if (!_formHost.IsOSD || definition.ScreenSize.IsEmpty)
            {
                _screen.Size = form.Size;
                form.Location = Point.Empty;
            }
            else
            {
                _screen.Size = definition.ScreenSize;
                form.Location = new Point((_screen.Width - form.Width) / 2, _screen.Height - form.Height - 40);
            }
        }

        private class FocusControl : Control
        {
            public FocusControl()
            {
                SetStyle(ControlStyles.Selectable, true);
                Size = new Size(1, 1);
            }
        }
    }
}
