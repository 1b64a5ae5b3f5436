/*
 * Draws each tree node by hand: a row background, a frame around the selected node while the tree
 * lacks focus, an expand or collapse glyph to the left of the text, and then the text itself.
 * Every appearance property invalidates the control when it is set, so the next paint uses the new
 * value.
 */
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
        private bool _fullRowBackground;
        private Image _minusImage;
        private Image _plusImage;
        private TreeViewMultiSelect _multiSelect;
        private TreeStyleMode _styleMode;
        private Color _unselnodeBorderColor;

        public bool FullRowBackground { get { return _fullRowBackground; } set { _fullRowBackground = value; Invalidate(); } }
        public Image MinusImage { get { return _minusImage; } set { _minusImage = value; Invalidate(); } }
        public Image PlusImage { get { return _plusImage; } set { _plusImage = value; Invalidate(); } }
        public TreeViewMultiSelect MultiSelect { get { return _multiSelect; } set { _multiSelect = value; } }
        public TreeStyleMode StyleMode { get { return _styleMode; } set { _styleMode = value; Invalidate(); } }
        public Color UnselnodeBorderColor { get { return _unselnodeBorderColor; } set { _unselnodeBorderColor = value; Invalidate(); } }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            if (e.Node == null || e.Bounds.IsEmpty)
                return;
            // A node is drawn as selected, with highlight colors, only while the tree has focus;
            // otherwise it keeps the normal back color.
            bool selected = (e.State & TreeNodeStates.Selected) != 0 && Focused;
            // With FullRowBackground the fill spans the whole client width of the row instead of
            // only the node's text bounds.
            Rectangle row = _fullRowBackground ? new Rectangle(0, e.Bounds.Y, ClientSize.Width, e.Bounds.Height) : e.Bounds;
            using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : BackColor))
                e.Graphics.FillRectangle(back, row);
            // The selected node of a tree without focus is framed instead of filled.
            if (!selected && e.Node == SelectedNode && _unselnodeBorderColor != Color.Empty)
                using (Pen pen = new Pen(_unselnodeBorderColor))
                    e.Graphics.DrawRectangle(pen, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
            // Only nodes with children get a glyph: minus when expanded, plus when collapsed.
            // Either image may be null, and then nothing is drawn.
            Image glyph = e.Node.Nodes.Count == 0 ? null : e.Node.IsExpanded ? _minusImage : _plusImage;
            // The glyph sits 4 pixels left of the text and is skipped when there is no room for
            // it. For example, a 9-pixel glyph with bounds X 20 passes 20 >= 13 and is drawn at X
            // 7; in a 16-pixel row it is offset (16 - 9) / 2 = 3 down.
            if (glyph != null && e.Bounds.X >= glyph.Width + 4)
                e.Graphics.DrawImage(glyph, e.Bounds.X - glyph.Width - 4, e.Bounds.Y + (e.Bounds.Height - glyph.Height) / 2);
            // The text uses the highlight text color when selected, otherwise the node's own color
            // if it has one, otherwise the tree's color.
            Color fore = selected ? SystemColors.HighlightText : e.Node.ForeColor != Color.Empty ? e.Node.ForeColor : ForeColor;
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? Font, e.Bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
