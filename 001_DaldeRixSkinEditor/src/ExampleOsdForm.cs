/*
 * A sample form built on SkinForm that shows how skinned controls look: two panels, two buttons, a
 * menu strip, a tool strip and a context menu. Each is given skin regions whose sizes match the
 * control's size. The constructor builds the whole tree through InitializeComponent, and Dispose
 * tears it down.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DaldeRix.Skins;

namespace DaldeRix.SkinEditor
{
	/// <summary>
	/// Example OSD of Skin.
	/// </summary>
	public class ExampleOsdForm : SkinForm
	{
		public ExampleOsdForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Release clean-up.
		/// </summary>
		/// <param name="disposing">True then release managed resources also</param>
		protected override void Dispose(bool disposing)
		{
			// components holds the context menu, which sits on no control; disposing it releases
			// the menu.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The base call disposes the controls in Controls; components holds only the context
			// menu.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Set in InitializeComponent; it stays null if that never ran, which is why Dispose checks
		/// it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private DaldeRix.Skins.SkinPanel skinPanel1;
		private DaldeRix.Skins.SkinPanel skinPanel2;
		private DaldeRix.Skins.SkinButton skinButton1;
		private DaldeRix.Skins.SkinButton skinButton2;
		private DaldeRix.Skins.SkinContextMenuStrip skinContextMenuStrip1;
		/// <summary>
		/// Items 1–3 and separator 1 fill the context menu.
		/// </summary>
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem1;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem2;
		private DaldeRix.Skins.SkinToolStripSeparator skinToolStripSeparator1;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem3;
		private DaldeRix.Skins.SkinMenuStrip skinMenuStrip1;
		/// <summary>
		/// Menu tree: 4, 8 and 10 are top level; 5, 6 and 7 sit under 4; 11 and 12 under 6; 9 under
		/// 8.
		/// </summary>
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem4;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem5;
		private DaldeRix.Skins.SkinToolStripSeparator skinToolStripSeparator2;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem6;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem7;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem8;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem9;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem10;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem11;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem12;
		/// <summary>
		/// Placed at (0, 24), just below the 24-pixel-high menu strip.
		/// </summary>
		private DaldeRix.Skins.SkinToolStrip skinToolStrip1;
		private DaldeRix.Skins.SkinToolStripButton skinToolStripButton1;
		private DaldeRix.Skins.SkinToolStripSeparator skinToolStripSeparator3;
		private DaldeRix.Skins.SkinToolStripSplitButton skinToolStripSplitButton1;
		/// <summary>
		/// Items 13 and 14 drop down from the split button.
		/// </summary>
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem13;
		private DaldeRix.Skins.SkinToolStripSeparator skinToolStripSeparator4;
		private DaldeRix.Skins.SkinToolStripMenuItem skinToolStripMenuItem14;
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			DaldeRix.Skins.SkinRegionCollection skinpanel1Skinregions = new DaldeRix.Skins.SkinRegionCollection(156, 125);
			DaldeRix.Skins.SkinRegionCollection skinpanel2Skinregions = new DaldeRix.Skins.SkinRegionCollection(155, 161);
			DaldeRix.Skins.SkinRegionCollection skincontextmenustrip1Skinregions = new DaldeRix.Skins.SkinRegionCollection(100, 25);
			DaldeRix.Skins.SkinRegionCollection skinmenustrip1Skinregions = new DaldeRix.Skins.SkinRegionCollection(476, 24);
			DaldeRix.Skins.SkinRegionCollection SkinToolStrip1SkinRegions = new DaldeRix.Skins.SkinRegionCollection(476, 25);
            this.skinPanel1 = new DaldeRix.Skins.SkinPanel();
            this.skinPanel2 = new DaldeRix.Skins.SkinPanel();
            this.skinButton1 = new DaldeRix.Skins.SkinButton();
            this.skinButton2 = new DaldeRix.Skins.SkinButton();
            this.components = new System.ComponentModel.Container();
            this.skinContextMenuStrip1 = new DaldeRix.Skins.SkinContextMenuStrip();
            this.components.Add(this.skinContextMenuStrip1);
            this.skinToolStripMenuItem1 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripMenuItem2 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripSeparator1 = new DaldeRix.Skins.SkinToolStripSeparator();
            this.skinToolStripMenuItem3 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinMenuStrip1 = new DaldeRix.Skins.SkinMenuStrip();
            this.skinToolStripMenuItem4 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripMenuItem5 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripSeparator2 = new DaldeRix.Skins.SkinToolStripSeparator();
            this.skinToolStripMenuItem6 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripMenuItem11 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripMenuItem12 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripMenuItem7 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripMenuItem8 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripMenuItem9 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripMenuItem10 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStrip1 = new DaldeRix.Skins.SkinToolStrip();
            this.skinToolStripButton1 = new DaldeRix.Skins.SkinToolStripButton();
            this.skinToolStripSeparator3 = new DaldeRix.Skins.SkinToolStripSeparator();
            this.skinToolStripSplitButton1 = new DaldeRix.Skins.SkinToolStripSplitButton();
            this.skinToolStripMenuItem13 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinToolStripSeparator4 = new DaldeRix.Skins.SkinToolStripSeparator();
            this.skinToolStripMenuItem14 = new DaldeRix.Skins.SkinToolStripMenuItem();
            this.skinPanel2.SuspendLayout();
            this.skinContextMenuStrip1.SuspendLayout();
            this.skinMenuStrip1.SuspendLayout();
            this.skinToolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // skinPanel1
            // 
            this.skinPanel1.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.skinPanel1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.skinPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.skinPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.skinPanel1.Location = new System.Drawing.Point(0, 0);
            this.skinPanel1.Name = "skinPanel1";
            this.skinPanel1.Size = new System.Drawing.Size(156, 125);
            this.skinPanel1.SkinRegions = skinpanel1Skinregions;
            this.skinPanel1.TabIndex = 0;
            // 
            // skinPanel2
            // 
            this.skinPanel2.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.skinPanel2.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.skinPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.skinPanel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.skinPanel2.Controls.Add(this.skinButton1);
            this.skinPanel2.Location = new System.Drawing.Point(101, 76);
            this.skinPanel2.Name = "skinPanel2";
            this.skinPanel2.Size = new System.Drawing.Size(155, 161);
            this.skinPanel2.SkinRegions = skinpanel2Skinregions;
            this.skinPanel2.TabIndex = 1;
            // 
            // skinButton1
            // 
            this.skinButton1.Location = new System.Drawing.Point(17, 20);
            this.skinButton1.Name = "skinButton1";
            this.skinButton1.RegionActive = new DaldeRix.Skins.SkinRegion("Active", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 75, 23, 75, 23, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton1.RegionDisable = new DaldeRix.Skins.SkinRegion("Disable", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 75, 23, 75, 23, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton1.RegionFocus = new DaldeRix.Skins.SkinRegion("Focus", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 75, 23, 75, 23, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton1.RegionNormal = new DaldeRix.Skins.SkinRegion("Normal", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 75, 23, 75, 23, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton1.RegionPressed = new DaldeRix.Skins.SkinRegion("Pressed", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 75, 23, 75, 23, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton1.Size = new System.Drawing.Size(75, 23);
            this.skinButton1.TabIndex = 0;
            this.skinButton1.Text = "skinButton1";
            this.skinButton1.UseVisualStyleBackColor = true;
            // 
            // skinButton2
            // 
            this.skinButton2.Location = new System.Drawing.Point(327, 54);
            this.skinButton2.Name = "skinButton2";
            this.skinButton2.RegionActive = new DaldeRix.Skins.SkinRegion("Active", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 79, 42, 79, 42, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton2.RegionDisable = new DaldeRix.Skins.SkinRegion("Disable", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 79, 42, 79, 42, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton2.RegionFocus = new DaldeRix.Skins.SkinRegion("Focus", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 79, 42, 79, 42, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton2.RegionNormal = new DaldeRix.Skins.SkinRegion("Normal", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 79, 42, 79, 42, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton2.RegionPressed = new DaldeRix.Skins.SkinRegion("Pressed", System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255), null, 0, 0, 79, 42, 79, 42, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DaldeRix.Skins.SkinRegionType.RectangleType);
            this.skinButton2.Size = new System.Drawing.Size(79, 42);
            this.skinButton2.TabIndex = 2;
            this.skinButton2.Text = "skinButton2";
            this.skinButton2.UseVisualStyleBackColor = true;
            // 
            // skinContextMenuStrip1
            // 
            this.skinContextMenuStrip1.Enabled = true;
            this.skinContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.skinToolStripMenuItem1,
            this.skinToolStripMenuItem2,
            this.skinToolStripSeparator1,
            this.skinToolStripMenuItem3});
            this.skinContextMenuStrip1.Name = "skinContextMenuStrip1";
            this.skinContextMenuStrip1.Size = new System.Drawing.Size(200, 76);
            this.skinContextMenuStrip1.SkinRegions = skincontextmenustrip1Skinregions;
            // 
            // skinToolStripMenuItem1
            // 
            this.skinToolStripMenuItem1.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem1.Image = null;
            this.skinToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem1.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem1.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem1.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem1.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem1.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem1.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem1.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem1.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem1.Name = "skinToolStripMenuItem1";
            this.skinToolStripMenuItem1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.skinToolStripMenuItem1.Size = new System.Drawing.Size(199, 22);
            this.skinToolStripMenuItem1.Text = "skinToolStripMenuItem1";
            this.skinToolStripMenuItem1.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem1.ToolTipText = null;
            // 
            // skinToolStripMenuItem2
            // 
            this.skinToolStripMenuItem2.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem2.Image = null;
            this.skinToolStripMenuItem2.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem2.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem2.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem2.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem2.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem2.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem2.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem2.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem2.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem2.Name = "skinToolStripMenuItem2";
            this.skinToolStripMenuItem2.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.skinToolStripMenuItem2.Size = new System.Drawing.Size(199, 22);
            this.skinToolStripMenuItem2.Text = "skinToolStripMenuItem2";
            this.skinToolStripMenuItem2.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem2.ToolTipText = null;
            // 
            // skinToolStripSeparator1
            // 
            this.skinToolStripSeparator1.Name = "skinToolStripSeparator1";
            this.skinToolStripSeparator1.SeparatorTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripSeparator1.Size = new System.Drawing.Size(196, 6);
            // 
            // skinToolStripMenuItem3
            // 
            this.skinToolStripMenuItem3.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem3.Image = null;
            this.skinToolStripMenuItem3.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem3.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem3.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem3.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem3.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem3.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem3.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem3.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem3.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem3.Name = "skinToolStripMenuItem3";
            this.skinToolStripMenuItem3.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.skinToolStripMenuItem3.Size = new System.Drawing.Size(199, 22);
            this.skinToolStripMenuItem3.Text = "skinToolStripMenuItem3";
            this.skinToolStripMenuItem3.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem3.ToolTipText = null;
            // 
            // skinMenuStrip1
            // 
            this.skinMenuStrip1.GripImageTransparentColor = System.Drawing.Color.Empty;
            this.skinMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.skinToolStripMenuItem4,
            this.skinToolStripMenuItem8,
            this.skinToolStripMenuItem10});
            this.skinMenuStrip1.Location = new System.Drawing.Point(0, 0);
            this.skinMenuStrip1.Name = "skinMenuStrip1";
            this.skinMenuStrip1.OverflowImageTransparentColor = System.Drawing.Color.Empty;
            this.skinMenuStrip1.Size = new System.Drawing.Size(476, 24);
            this.skinMenuStrip1.SkinRegions = skinmenustrip1Skinregions;
            this.skinMenuStrip1.TabIndex = 3;
            this.skinMenuStrip1.Text = "skinMenuStrip1";
            // 
            // skinToolStripMenuItem4
            // 
            this.skinToolStripMenuItem4.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem4.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.skinToolStripMenuItem5,
            this.skinToolStripSeparator2,
            this.skinToolStripMenuItem6,
            this.skinToolStripMenuItem7});
            this.skinToolStripMenuItem4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem4.Image = null;
            this.skinToolStripMenuItem4.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem4.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem4.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem4.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem4.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem4.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem4.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem4.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem4.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem4.Name = "skinToolStripMenuItem4";
            this.skinToolStripMenuItem4.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem4.Size = new System.Drawing.Size(133, 20);
            this.skinToolStripMenuItem4.Text = "skinToolStripMenuItem4";
            this.skinToolStripMenuItem4.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem4.ToolTipText = null;
            // 
            // skinToolStripMenuItem5
            // 
            this.skinToolStripMenuItem5.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem5.Image = null;
            this.skinToolStripMenuItem5.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem5.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem5.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem5.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem5.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem5.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem5.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem5.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem5.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem5.Name = "skinToolStripMenuItem5";
            this.skinToolStripMenuItem5.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem5.Size = new System.Drawing.Size(207, 20);
            this.skinToolStripMenuItem5.Text = "skinToolStripMenuItem5";
            this.skinToolStripMenuItem5.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem5.ToolTipText = null;
            // 
            // skinToolStripSeparator2
            // 
            this.skinToolStripSeparator2.Name = "skinToolStripSeparator2";
            this.skinToolStripSeparator2.SeparatorTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripSeparator2.Size = new System.Drawing.Size(196, 6);
            // 
            // skinToolStripMenuItem6
            // 
            this.skinToolStripMenuItem6.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem6.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.skinToolStripMenuItem11,
            this.skinToolStripMenuItem12});
            this.skinToolStripMenuItem6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem6.Image = null;
            this.skinToolStripMenuItem6.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem6.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem6.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem6.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem6.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem6.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem6.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem6.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem6.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem6.Name = "skinToolStripMenuItem6";
            this.skinToolStripMenuItem6.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem6.Size = new System.Drawing.Size(207, 20);
            this.skinToolStripMenuItem6.Text = "skinToolStripMenuItem6";
            this.skinToolStripMenuItem6.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem6.ToolTipText = null;
            // 
            // skinToolStripMenuItem11
            // 
            this.skinToolStripMenuItem11.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem11.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem11.Image = null;
            this.skinToolStripMenuItem11.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem11.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem11.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem11.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem11.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem11.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem11.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem11.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem11.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem11.Name = "skinToolStripMenuItem11";
            this.skinToolStripMenuItem11.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem11.Size = new System.Drawing.Size(213, 20);
            this.skinToolStripMenuItem11.Text = "skinToolStripMenuItem11";
            this.skinToolStripMenuItem11.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem11.ToolTipText = null;
            // 
            // skinToolStripMenuItem12
            // 
            this.skinToolStripMenuItem12.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem12.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem12.Image = null;
            this.skinToolStripMenuItem12.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem12.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem12.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem12.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem12.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem12.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem12.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem12.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem12.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem12.Name = "skinToolStripMenuItem12";
            this.skinToolStripMenuItem12.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem12.Size = new System.Drawing.Size(213, 20);
            this.skinToolStripMenuItem12.Text = "skinToolStripMenuItem12";
            this.skinToolStripMenuItem12.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem12.ToolTipText = null;
            // 
            // skinToolStripMenuItem7
            // 
            this.skinToolStripMenuItem7.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem7.Image = null;
            this.skinToolStripMenuItem7.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem7.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem7.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem7.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem7.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem7.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem7.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem7.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem7.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem7.Name = "skinToolStripMenuItem7";
            this.skinToolStripMenuItem7.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem7.Size = new System.Drawing.Size(207, 20);
            this.skinToolStripMenuItem7.Text = "skinToolStripMenuItem7";
            this.skinToolStripMenuItem7.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem7.ToolTipText = null;
            // 
            // skinToolStripMenuItem8
            // 
            this.skinToolStripMenuItem8.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem8.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.skinToolStripMenuItem9});
            this.skinToolStripMenuItem8.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem8.Image = null;
            this.skinToolStripMenuItem8.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem8.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem8.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem8.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem8.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem8.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem8.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem8.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem8.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem8.Name = "skinToolStripMenuItem8";
            this.skinToolStripMenuItem8.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem8.Size = new System.Drawing.Size(133, 20);
            this.skinToolStripMenuItem8.Text = "skinToolStripMenuItem8";
            this.skinToolStripMenuItem8.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem8.ToolTipText = null;
            // 
            // skinToolStripMenuItem9
            // 
            this.skinToolStripMenuItem9.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem9.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem9.Image = null;
            this.skinToolStripMenuItem9.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem9.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem9.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem9.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem9.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem9.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem9.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem9.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem9.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem9.Name = "skinToolStripMenuItem9";
            this.skinToolStripMenuItem9.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem9.Size = new System.Drawing.Size(207, 20);
            this.skinToolStripMenuItem9.Text = "skinToolStripMenuItem9";
            this.skinToolStripMenuItem9.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem9.ToolTipText = null;
            // 
            // skinToolStripMenuItem10
            // 
            this.skinToolStripMenuItem10.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem10.ForeColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem10.Image = null;
            this.skinToolStripMenuItem10.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem10.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem10.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem10.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem10.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem10.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem10.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem10.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem10.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem10.Name = "skinToolStripMenuItem10";
            this.skinToolStripMenuItem10.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.skinToolStripMenuItem10.Size = new System.Drawing.Size(139, 20);
            this.skinToolStripMenuItem10.Text = "skinToolStripMenuItem10";
            this.skinToolStripMenuItem10.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem10.ToolTipText = null;
            // 
            // skinToolStrip1
            // 
            this.skinToolStrip1.GripImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.skinToolStripButton1,
            this.skinToolStripSeparator3,
            this.skinToolStripSplitButton1});
            this.skinToolStrip1.Location = new System.Drawing.Point(0, 24);
            this.skinToolStrip1.Name = "skinToolStrip1";
            this.skinToolStrip1.OverflowImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStrip1.Size = new System.Drawing.Size(476, 25);
            this.skinToolStrip1.SkinRegions = SkinToolStrip1SkinRegions;
            this.skinToolStrip1.TabIndex = 4;
            this.skinToolStrip1.Text = "skinToolStrip1";
            // 
            // skinToolStripButton1
            // 
            this.skinToolStripButton1.ButtonTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.skinToolStripButton1.Image = global::DaldeRix.SkinEditor.Properties.Resources.BringToFront;
            this.skinToolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.skinToolStripButton1.Name = "skinToolStripButton1";
            this.skinToolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.skinToolStripButton1.Text = "skinToolStripButton1";
            // 
            // skinToolStripSeparator3
            // 
            this.skinToolStripSeparator3.Name = "skinToolStripSeparator3";
            this.skinToolStripSeparator3.SeparatorTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // skinToolStripSplitButton1
            // 
            this.skinToolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.skinToolStripSplitButton1.DropDownButtonImage = null;
            this.skinToolStripSplitButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.skinToolStripMenuItem13,
            this.skinToolStripSeparator4,
            this.skinToolStripMenuItem14});
            this.skinToolStripSplitButton1.Image = global::DaldeRix.SkinEditor.Properties.Resources.SendToFront;
            this.skinToolStripSplitButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.skinToolStripSplitButton1.Name = "skinToolStripSplitButton1";
            this.skinToolStripSplitButton1.Size = new System.Drawing.Size(32, 22);
            this.skinToolStripSplitButton1.Text = "skinToolStripSplitButton1";
            // 
            // skinToolStripMenuItem13
            // 
            this.skinToolStripMenuItem13.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem13.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem13.Image = null;
            this.skinToolStripMenuItem13.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem13.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem13.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem13.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem13.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem13.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem13.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem13.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem13.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem13.Name = "skinToolStripMenuItem13";
            this.skinToolStripMenuItem13.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.skinToolStripMenuItem13.Size = new System.Drawing.Size(205, 22);
            this.skinToolStripMenuItem13.Text = "skinToolStripMenuItem13";
            this.skinToolStripMenuItem13.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem13.ToolTipText = null;
            // 
            // skinToolStripSeparator4
            // 
            this.skinToolStripSeparator4.Name = "skinToolStripSeparator4";
            this.skinToolStripSeparator4.SeparatorTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripSeparator4.Size = new System.Drawing.Size(202, 6);
            // 
            // skinToolStripMenuItem14
            // 
            this.skinToolStripMenuItem14.BackgroundPadding = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem14.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.skinToolStripMenuItem14.Image = null;
            this.skinToolStripMenuItem14.ImageTransparentColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem14.ItemActiveColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem14.ItemActiveTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem14.ItemBorderColor = System.Drawing.Color.Black;
            this.skinToolStripMenuItem14.ItemNormalColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem14.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.skinToolStripMenuItem14.ItemPressedColor = System.Drawing.Color.Empty;
            this.skinToolStripMenuItem14.ItemPressedTextColor = System.Drawing.SystemColors.HighlightText;
            this.skinToolStripMenuItem14.Margin = new System.Windows.Forms.Padding(0);
            this.skinToolStripMenuItem14.Name = "skinToolStripMenuItem14";
            this.skinToolStripMenuItem14.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.skinToolStripMenuItem14.Size = new System.Drawing.Size(205, 22);
            this.skinToolStripMenuItem14.Text = "skinToolStripMenuItem14";
            this.skinToolStripMenuItem14.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.skinToolStripMenuItem14.ToolTipText = null;
            // 
            // ExampleOsdForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(476, 266);
            this.Controls.Add(this.skinToolStrip1);
            this.Controls.Add(this.skinMenuStrip1);
            this.Controls.Add(this.skinButton2);
            this.Controls.Add(this.skinPanel2);
            this.Controls.Add(this.skinPanel1);
            this.MainMenuStrip = this.skinMenuStrip1;
            this.Name = "ExampleOsdForm";
            this.Text = "ExampleOsdForm";
            this.skinPanel2.ResumeLayout(false);
            this.skinContextMenuStrip1.ResumeLayout(false);
            this.skinMenuStrip1.ResumeLayout(false);
            this.skinMenuStrip1.PerformLayout();
            this.skinToolStrip1.ResumeLayout(false);
            this.skinToolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
