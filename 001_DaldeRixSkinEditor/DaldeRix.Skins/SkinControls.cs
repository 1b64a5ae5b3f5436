using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DaldeRix.Skins
{
    /// <summary>
    /// A panel painted from its regions.
    /// </summary>
    public class SkinPanel : Panel
    {
        private SkinRegionCollection m_SkinRegions;

        [Category("Skin")]
        public SkinRegionCollection SkinRegions { get { return m_SkinRegions; } set { m_SkinRegions = value; Invalidate(); } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (m_SkinRegions != null)
                m_SkinRegions.Draw(e.Graphics, ClientSize);
        }
    }

    /// <summary>
    /// A button painted from the region of its state (normal, active under the mouse, pressed, focused, disabled).
    /// </summary>
    public class SkinButton : Button
    {
        private SkinRegion m_RegionNormal, m_RegionActive, m_RegionPressed, m_RegionFocus, m_RegionDisable;
        private bool m_Over, m_Down;

        [Category("Skin")] public SkinRegion RegionNormal { get { return m_RegionNormal; } set { m_RegionNormal = value; Invalidate(); } }
        [Category("Skin")] public SkinRegion RegionActive { get { return m_RegionActive; } set { m_RegionActive = value; Invalidate(); } }
        [Category("Skin")] public SkinRegion RegionPressed { get { return m_RegionPressed; } set { m_RegionPressed = value; Invalidate(); } }
        [Category("Skin")] public SkinRegion RegionFocus { get { return m_RegionFocus; } set { m_RegionFocus = value; Invalidate(); } }
        [Category("Skin")] public SkinRegion RegionDisable { get { return m_RegionDisable; } set { m_RegionDisable = value; Invalidate(); } }

        private SkinRegion StateRegion
        {
            get
            {
                if (!Enabled) return m_RegionDisable;
                if (m_Down) return m_RegionPressed;
                if (m_Over) return m_RegionActive;
                if (Focused) return m_RegionFocus;
                return m_RegionNormal;
            }
        }

        protected override void OnMouseEnter(System.EventArgs e) { m_Over = true; base.OnMouseEnter(e); }
        protected override void OnMouseLeave(System.EventArgs e) { m_Over = false; base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { m_Down = true; base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { m_Down = false; base.OnMouseUp(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            SkinRegion region = StateRegion;
            if (region == null || region.Image == null)
            {
                base.OnPaint(e);
                return;
            }
            e.Graphics.Clear(BackColor);
            region.Draw(e.Graphics, ClientSize);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    public class SkinContextMenuStrip : ContextMenuStrip
    {
        private SkinRegionCollection m_SkinRegions;

        public SkinContextMenuStrip()
        {
            Renderer = new SkinToolStripRenderer();
        }

        [Category("Skin")]
        public SkinRegionCollection SkinRegions { get { return m_SkinRegions; } set { m_SkinRegions = value; Invalidate(); } }
    }

    public class SkinMenuStrip : MenuStrip
    {
        private SkinRegionCollection m_SkinRegions;
        private Color m_GripImageTransparentColor, m_OverflowImageTransparentColor;

        public SkinMenuStrip()
        {
            Renderer = new SkinToolStripRenderer();
        }

        [Category("Skin")] public SkinRegionCollection SkinRegions { get { return m_SkinRegions; } set { m_SkinRegions = value; Invalidate(); } }
        [Category("Skin")] public Color GripImageTransparentColor { get { return m_GripImageTransparentColor; } set { m_GripImageTransparentColor = value; } }
        [Category("Skin")] public Color OverflowImageTransparentColor { get { return m_OverflowImageTransparentColor; } set { m_OverflowImageTransparentColor = value; } }
    }

    public class SkinToolStrip : ToolStrip
    {
        private SkinRegionCollection m_SkinRegions;
        private Color m_GripImageTransparentColor, m_OverflowImageTransparentColor;

        public SkinToolStrip()
        {
            Renderer = new SkinToolStripRenderer();
        }

        [Category("Skin")] public SkinRegionCollection SkinRegions { get { return m_SkinRegions; } set { m_SkinRegions = value; Invalidate(); } }
        [Category("Skin")] public Color GripImageTransparentColor { get { return m_GripImageTransparentColor; } set { m_GripImageTransparentColor = value; } }
        [Category("Skin")] public Color OverflowImageTransparentColor { get { return m_OverflowImageTransparentColor; } set { m_OverflowImageTransparentColor = value; } }
    }

    /// <summary>
    /// A menu item drawn with its colours for the normal, active (selected) and pressed states.
    /// </summary>
    public class SkinToolStripMenuItem : ToolStripMenuItem
    {
        private Padding m_BackgroundPadding;
        private Color m_ItemActiveColor, m_ItemActiveTextColor = SystemColors.HighlightText, m_ItemBorderColor = Color.Black;
        private Color m_ItemNormalColor, m_ItemNormalTextColor = SystemColors.ControlText, m_ItemPressedColor, m_ItemPressedTextColor = SystemColors.HighlightText;

        [Category("Skin")] public Padding BackgroundPadding { get { return m_BackgroundPadding; } set { m_BackgroundPadding = value; Invalidate(); } }
        [Category("Skin")] public Color ItemActiveColor { get { return m_ItemActiveColor; } set { m_ItemActiveColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemActiveTextColor { get { return m_ItemActiveTextColor; } set { m_ItemActiveTextColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemBorderColor { get { return m_ItemBorderColor; } set { m_ItemBorderColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemNormalColor { get { return m_ItemNormalColor; } set { m_ItemNormalColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemNormalTextColor { get { return m_ItemNormalTextColor; } set { m_ItemNormalTextColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemPressedColor { get { return m_ItemPressedColor; } set { m_ItemPressedColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemPressedTextColor { get { return m_ItemPressedTextColor; } set { m_ItemPressedTextColor = value; Invalidate(); } }
    }

    public class SkinToolStripSeparator : ToolStripSeparator
    {
        private Color m_SeparatorTransparentColor;

        [Category("Skin")] public Color SeparatorTransparentColor { get { return m_SeparatorTransparentColor; } set { m_SeparatorTransparentColor = value; } }
    }

    public class SkinToolStripButton : ToolStripButton
    {
        private Color m_ButtonTransparentColor;

        [Category("Skin")] public Color ButtonTransparentColor { get { return m_ButtonTransparentColor; } set { m_ButtonTransparentColor = value; } }
    }

    public class SkinToolStripSplitButton : ToolStripSplitButton
    {
        private Image m_DropDownButtonImage;

        [Category("Skin")] public Image DropDownButtonImage { get { return m_DropDownButtonImage; } set { m_DropDownButtonImage = value; Invalidate(); } }
    }

    /// <summary>
    /// Paints the skin strips: their regions as background, the colours of SkinToolStripMenuItem.
    /// </summary>
    public class SkinToolStripRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            base.OnRenderToolStripBackground(e);
            SkinRegionCollection regions = e.ToolStrip is SkinMenuStrip ? ((SkinMenuStrip)e.ToolStrip).SkinRegions
                : e.ToolStrip is SkinToolStrip ? ((SkinToolStrip)e.ToolStrip).SkinRegions
                : e.ToolStrip is SkinContextMenuStrip ? ((SkinContextMenuStrip)e.ToolStrip).SkinRegions : null;
            if (regions != null)
                regions.Draw(e.Graphics, e.ToolStrip.Size);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            SkinToolStripMenuItem item = e.Item as SkinToolStripMenuItem;
            if (item == null)
            {
                base.OnRenderMenuItemBackground(e);
                return;
            }
            Color back = item.Pressed ? item.ItemPressedColor : item.Selected ? item.ItemActiveColor : item.ItemNormalColor;
            Rectangle r = new Rectangle(item.BackgroundPadding.Left, item.BackgroundPadding.Top,
                item.Width - item.BackgroundPadding.Horizontal - 1, item.Height - item.BackgroundPadding.Vertical - 1);
            if (back != Color.Empty)
                using (Brush brush = new SolidBrush(back))
                    e.Graphics.FillRectangle(brush, r);
            if (item.Selected && item.ItemBorderColor != Color.Empty)
                using (Pen pen = new Pen(item.ItemBorderColor))
                    e.Graphics.DrawRectangle(pen, r);
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            SkinToolStripMenuItem item = e.Item as SkinToolStripMenuItem;
            if (item != null)
                e.TextColor = item.Pressed ? item.ItemPressedTextColor : item.Selected ? item.ItemActiveTextColor : item.ItemNormalTextColor;
            base.OnRenderItemText(e);
        }
    }
}
