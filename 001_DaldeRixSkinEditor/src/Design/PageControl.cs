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
        private FormHost m_FormHost;
        private Control m_FocusControl;
        private Panel m_Screen;

        internal PageControl(FormHost formHost)
        {
            m_FormHost = formHost;
            Dock = DockStyle.Fill;
            AutoScroll = true;
            m_FocusControl = new FocusControl();
            m_Screen = new Panel();
            m_Screen.Location = new Point(8, 8);
            m_Screen.BackgroundImageLayout = ImageLayout.Stretch;
            m_Screen.BackColor = Color.DimGray;
            Controls.Add(m_FocusControl);
            Controls.Add(m_Screen);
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
                m_Screen.Controls.Remove(old);
                old.Dispose();
            }
            m_Screen.Controls.Add(form);
            form.Show();
        }

        /// <summary>
        /// A GUI form fills the screen; an OSD form sits at the bottom middle of the definition's screen.
        /// </summary>
        internal void LayoutScreen(SkinDefinition definition)
        {
            Form form = m_FormHost.Form;
            if (!m_FormHost.IsOSD || definition.ScreenSize.IsEmpty)
            {
                m_Screen.Size = form.Size;
                form.Location = Point.Empty;
            }
            else
            {
                m_Screen.Size = definition.ScreenSize;
                form.Location = new Point((m_Screen.Width - form.Width) / 2, m_Screen.Height - form.Height - 40);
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
