/*
 * Windows Forms controls and tool strips that hold skin data and paint themselves from it. Panels
 * and strips carry a SkinRegionCollection that is drawn over the standard background, laid out for
 * the current size. The button picks one SkinRegion according to its state and draws its text on
 * top of it. The three strip classes install SkinToolStripRenderer in their constructors. At paint
 * time that renderer reads the regions back from the strip and the colours back from each
 * SkinToolStripMenuItem. Every skin property sits in the "Skin" category, which is what
 * SkinObject.GetSkinProperties offers to a skin, and most setters call Invalidate so that a change
 * shows at once.
 */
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
        /// <summary>
        /// Null means the panel has no skin and paints only its standard background.
        /// </summary>
        private SkinRegionCollection _skinRegions;

        /// <summary>
        /// Assigning a collection invalidates the panel, so the next paint uses it.
        /// </summary>
        [Category("Skin")]
        public SkinRegionCollection SkinRegions { get { return _skinRegions; } set { _skinRegions = value; Invalidate(); } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The standard background is painted first, so any area the regions leave uncovered or
            // key out as transparent shows the normal background.
            base.OnPaintBackground(e);
            // Regions are laid out against ClientSize, so a region anchored right or bottom
            // follows the panel as it resizes.
            if (_skinRegions != null)
                _skinRegions.Draw(e.Graphics, ClientSize);
        }
    }

    /// <summary>
    /// A button painted from the region of its state (normal, active under the mouse, pressed, focused, disabled).
    /// </summary>
    public class SkinButton : Button
    {
        /// <summary>
        /// Any of these may be null; StateRegion returns the value as it is, and OnPaint then falls
        /// back to the standard button look.
        /// </summary>
        private SkinRegion _regionNormal, _regionActive, _regionPressed, _regionFocus, _regionDisable;
        /// <summary>
        /// _over is true between mouse enter and leave, and _down between mouse down and up; both
        /// are read only by StateRegion.
        /// </summary>
        private bool _over, _down;

        [Category("Skin")] public SkinRegion RegionNormal { get { return _regionNormal; } set { _regionNormal = value; Invalidate(); } }
        [Category("Skin")] public SkinRegion RegionActive { get { return _regionActive; } set { _regionActive = value; Invalidate(); } }
        [Category("Skin")] public SkinRegion RegionPressed { get { return _regionPressed; } set { _regionPressed = value; Invalidate(); } }
        [Category("Skin")] public SkinRegion RegionFocus { get { return _regionFocus; } set { _regionFocus = value; Invalidate(); } }
        [Category("Skin")] public SkinRegion RegionDisable { get { return _regionDisable; } set { _regionDisable = value; Invalidate(); } }

        /// <summary>
        /// Picks one region by priority: disabled, then pressed, then hover, then focus, then
        /// normal. For example, a focused button with the mouse pressed over it uses RegionPressed.
        /// </summary>
        private SkinRegion StateRegion
        {
            get
            {
                // A disabled button always shows RegionDisable, even while the mouse flags are
                // still set.
                if (!Enabled) return _regionDisable;
                if (_down) return _regionPressed;
                if (_over) return _regionActive;
                if (Focused) return _regionFocus;
                return _regionNormal;
            }
        }

        /// <summary>
        /// Each flag is set before the base handler runs, so any repaint the base handler causes
        /// already sees the new state.
        /// </summary>
        protected override void OnMouseEnter(System.EventArgs e) { _over = true; base.OnMouseEnter(e); }
        protected override void OnMouseLeave(System.EventArgs e) { _over = false; base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { _down = true; base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { _down = false; base.OnMouseUp(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            SkinRegion region = StateRegion;
            // Without a region or an image for the current state, the whole standard Button
            // painting runs instead, text included.
            if (region == null || region.Image == null)
            {
                base.OnPaint(e);
                return;
            }
            // Clearing to BackColor first fills whatever the region leaves uncovered or keys out
            // as transparent.
            e.Graphics.Clear(BackColor);
            region.Draw(e.Graphics, ClientSize);
            // The text is drawn last, centred over the image; a disabled button uses the system
            // grey text colour instead of ForeColor.
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>
    /// A context menu whose SkinRegions are painted as its background by SkinToolStripRenderer.
    /// </summary>
    public class SkinContextMenuStrip : ContextMenuStrip
    {
        private SkinRegionCollection _skinRegions;

        public SkinContextMenuStrip()
        {
            // The renderer is what draws SkinRegions, so assigning a different Renderer later
            // stops the skin from painting.
            Renderer = new SkinToolStripRenderer();
        }

        [Category("Skin")]
        public SkinRegionCollection SkinRegions { get { return _skinRegions; } set { _skinRegions = value; Invalidate(); } }
    }

    public class SkinMenuStrip : MenuStrip
    {
        private SkinRegionCollection _skinRegions;
        private Color _gripImageTransparentColor, _overflowImageTransparentColor;

        public SkinMenuStrip()
        {
            Renderer = new SkinToolStripRenderer();
        }

        [Category("Skin")] public SkinRegionCollection SkinRegions { get { return _skinRegions; } set { _skinRegions = value; Invalidate(); } }
        [Category("Skin")] public Color GripImageTransparentColor { get { return _gripImageTransparentColor; } set { _gripImageTransparentColor = value; } }
        [Category("Skin")] public Color OverflowImageTransparentColor { get { return _overflowImageTransparentColor; } set { _overflowImageTransparentColor = value; } }
    }

    /// <summary>
    /// Like SkinMenuStrip but for a plain ToolStrip: its regions are painted by the renderer set in
    /// the constructor.
    /// </summary>
    public class SkinToolStrip : ToolStrip
    {
        private SkinRegionCollection _skinRegions;
        private Color _gripImageTransparentColor, _overflowImageTransparentColor;

        public SkinToolStrip()
        {
            Renderer = new SkinToolStripRenderer();
        }

        [Category("Skin")] public SkinRegionCollection SkinRegions { get { return _skinRegions; } set { _skinRegions = value; Invalidate(); } }
        [Category("Skin")] public Color GripImageTransparentColor { get { return _gripImageTransparentColor; } set { _gripImageTransparentColor = value; } }
        [Category("Skin")] public Color OverflowImageTransparentColor { get { return _overflowImageTransparentColor; } set { _overflowImageTransparentColor = value; } }
    }

    /// <summary>
    /// A menu item drawn with its colours for the normal, active (selected) and pressed states.
    /// </summary>
    public class SkinToolStripMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Insets the painted background and border of the item from each edge.
        /// </summary>
        private Padding _backgroundPadding;
        /// <summary>
        /// A colour left at Color.Empty makes the renderer skip that fill or border; the text
        /// colours start from the system highlight and control text colours.
        /// </summary>
        private Color _itemActiveColor, _itemActiveTextColor = SystemColors.HighlightText, _itemBorderColor = Color.Black;
        private Color _itemNormalColor, _itemNormalTextColor = SystemColors.ControlText, _itemPressedColor, _itemPressedTextColor = SystemColors.HighlightText;

        [Category("Skin")] public Padding BackgroundPadding { get { return _backgroundPadding; } set { _backgroundPadding = value; Invalidate(); } }
        [Category("Skin")] public Color ItemActiveColor { get { return _itemActiveColor; } set { _itemActiveColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemActiveTextColor { get { return _itemActiveTextColor; } set { _itemActiveTextColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemBorderColor { get { return _itemBorderColor; } set { _itemBorderColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemNormalColor { get { return _itemNormalColor; } set { _itemNormalColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemNormalTextColor { get { return _itemNormalTextColor; } set { _itemNormalTextColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemPressedColor { get { return _itemPressedColor; } set { _itemPressedColor = value; Invalidate(); } }
        [Category("Skin")] public Color ItemPressedTextColor { get { return _itemPressedTextColor; } set { _itemPressedTextColor = value; Invalidate(); } }
    }

    public class SkinToolStripSeparator : ToolStripSeparator
    {
        private Color _separatorTransparentColor;

        [Category("Skin")] public Color SeparatorTransparentColor { get { return _separatorTransparentColor; } set { _separatorTransparentColor = value; } }
    }

    public class SkinToolStripButton : ToolStripButton
    {
        private Color _buttonTransparentColor;

        [Category("Skin")] public Color ButtonTransparentColor { get { return _buttonTransparentColor; } set { _buttonTransparentColor = value; } }
    }

    public class SkinToolStripSplitButton : ToolStripSplitButton
    {
        private Image _dropDownButtonImage;

        [Category("Skin")] public Image DropDownButtonImage { get { return _dropDownButtonImage; } set { _dropDownButtonImage = value; Invalidate(); } }
    }

    /// <summary>
    /// Paints the skin strips: their regions as background, the colours of SkinToolStripMenuItem.
    /// </summary>
    public class SkinToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Paints the regions over the professional background, and replaces the item fill and text
        /// colour only for SkinToolStripMenuItem.
        /// </summary>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // The professional background is drawn first, and the regions go over it at the full
            // Size of the strip.
            base.OnRenderToolStripBackground(e);
            // Only the three skin strip types carry regions; any other strip gets null and keeps
            // the plain professional look.
            SkinRegionCollection regions = e.ToolStrip is SkinMenuStrip ? ((SkinMenuStrip)e.ToolStrip).SkinRegions
                : e.ToolStrip is SkinToolStrip ? ((SkinToolStrip)e.ToolStrip).SkinRegions
                : e.ToolStrip is SkinContextMenuStrip ? ((SkinContextMenuStrip)e.ToolStrip).SkinRegions : null;
            if (regions != null)
                regions.Draw(e.Graphics, e.ToolStrip.Size);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            SkinToolStripMenuItem item = e.Item as SkinToolStripMenuItem;
            // Items of any other type keep the professional rendering untouched.
            if (item == null)
            {
                base.OnRenderMenuItemBackground(e);
                return;
            }
            // Pressed is checked before Selected, so an item that is both pressed and selected
            // uses ItemPressedColor.
            Color back = item.Pressed ? item.ItemPressedColor : item.Selected ? item.ItemActiveColor : item.ItemNormalColor;
            // The rectangle shrinks by the padding on each side and by one more pixel in width and
            // height, so the outline from DrawRectangle stays inside the item. For example, a
            // 100x22 item with padding 2 on every side gives (2,2,95,17).
            Rectangle r = new Rectangle(item.BackgroundPadding.Left, item.BackgroundPadding.Top,
                item.Width - item.BackgroundPadding.Horizontal - 1, item.Height - item.BackgroundPadding.Vertical - 1);
            // Color.Empty means no fill, which leaves the strip background visible through the
            // item.
            if (back != Color.Empty)
                using (Brush brush = new SolidBrush(back))
                    e.Graphics.FillRectangle(brush, r);
            // The border appears only while the item is selected.
            if (item.Selected && item.ItemBorderColor != Color.Empty)
                using (Pen pen = new Pen(item.ItemBorderColor))
                    e.Graphics.DrawRectangle(pen, r);
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            SkinToolStripMenuItem item = e.Item as SkinToolStripMenuItem;
            // The text colour follows the same pressed-then-selected order as the background, and
            // the base renderer then draws the text in that colour.
            if (item != null)
                e.TextColor = item.Pressed ? item.ItemPressedTextColor : item.Selected ? item.ItemActiveTextColor : item.ItemNormalTextColor;
            base.OnRenderItemText(e);
        }
    }
}
