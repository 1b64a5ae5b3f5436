using System.Drawing;
using System.Windows.Forms;

namespace DaldeRix.Skins
{
    public enum TreeViewMultiSelect
    {
        NoMulti,
        MultiSameLevel,
        MultiAllLevels
    }

    public enum TreeStyleMode
    {
        Simple,
        Full
    }

    /// <summary>
    /// A tree with its own plus and minus glyphs, drawn by itself (DrawMode OwnerDrawText).
    /// </summary>
    public class SkinTreeView : TreeView
    {
        private bool m_FullRowBackground;
        private Image m_MinusImage;
        private Image m_PlusImage;
        private TreeViewMultiSelect m_MultiSelect;
        private TreeStyleMode m_StyleMode;
        private Color m_UnselnodeBorderColor;

        public bool FullRowBackground { get { return m_FullRowBackground; } set { m_FullRowBackground = value; Invalidate(); } }
        public Image MinusImage { get { return m_MinusImage; } set { m_MinusImage = value; Invalidate(); } }
        public Image PlusImage { get { return m_PlusImage; } set { m_PlusImage = value; Invalidate(); } }
        public TreeViewMultiSelect MultiSelect { get { return m_MultiSelect; } set { m_MultiSelect = value; } }
        public TreeStyleMode StyleMode { get { return m_StyleMode; } set { m_StyleMode = value; Invalidate(); } }
        public Color UnselnodeBorderColor { get { return m_UnselnodeBorderColor; } set { m_UnselnodeBorderColor = value; Invalidate(); } }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            if (e.Node == null || e.Bounds.IsEmpty)
                return;
            bool selected = (e.State & TreeNodeStates.Selected) != 0 && Focused;
            Rectangle row = m_FullRowBackground ? new Rectangle(0, e.Bounds.Y, ClientSize.Width, e.Bounds.Height) : e.Bounds;
            using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : BackColor))
                e.Graphics.FillRectangle(back, row);
            // The selected node of a tree without focus is framed instead of filled.
            if (!selected && e.Node == SelectedNode && m_UnselnodeBorderColor != Color.Empty)
                using (Pen pen = new Pen(m_UnselnodeBorderColor))
                    e.Graphics.DrawRectangle(pen, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
            Image glyph = e.Node.Nodes.Count == 0 ? null : e.Node.IsExpanded ? m_MinusImage : m_PlusImage;
            if (glyph != null && e.Bounds.X >= glyph.Width + 4)
                e.Graphics.DrawImage(glyph, e.Bounds.X - glyph.Width - 4, e.Bounds.Y + (e.Bounds.Height - glyph.Height) / 2);
            Color fore = selected ? SystemColors.HighlightText : e.Node.ForeColor != Color.Empty ? e.Node.ForeColor : ForeColor;
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? Font, e.Bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
