namespace DaldeRix.SkinEditor {
    partial class MainForm {
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.rightPanel = new System.Windows.Forms.Panel();
            this.treePanel = new System.Windows.Forms.Panel();
            this.treeView = new DaldeRix.Skins.SkinTreeView();
            this.treeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tofrontTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tobackTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.copypropTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applypropTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.renameTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.addTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cutTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.propertyPanel = new System.Windows.Forms.Panel();
            this.typeTextBox = new System.Windows.Forms.TextBox();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.propertyContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.resetPropertyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openappFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.newFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveasFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savescreenshotFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.infoFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.copyEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editcopiedEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.addEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cutEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelcutEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testformViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeformsViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.findViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.loadTVScreenshotMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.abouteHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.memoryStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.openApplicationDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveasFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.openSkinFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.loadTVScreenshotDialog = new System.Windows.Forms.OpenFileDialog();
            this.rightPanel.SuspendLayout();
            this.treePanel.SuspendLayout();
            this.treeContextMenu.SuspendLayout();
            this.propertyPanel.SuspendLayout();
            this.propertyContextMenu.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.treePanel);
            this.rightPanel.Controls.Add(this.splitter2);
            this.rightPanel.Controls.Add(this.propertyPanel);
            this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightPanel.Location = new System.Drawing.Point(481, 28);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(300, 415);
            this.rightPanel.TabIndex = 0;
            // 
            // treePanel
            // 
            this.treePanel.Controls.Add(this.treeView);
            this.treePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treePanel.Location = new System.Drawing.Point(0, 0);
            this.treePanel.Name = "treePanel";
            this.treePanel.Size = new System.Drawing.Size(300, 85);
            this.treePanel.TabIndex = 2;
            // 
            // treeView
            // 
            this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView.ContextMenuStrip = this.treeContextMenu;
            this.treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.treeView.FullRowBackground = true;
            this.treeView.FullRowSelect = true;
            this.treeView.LabelEdit = true;
            this.treeView.Location = new System.Drawing.Point(0, 2);
            this.treeView.MinusImage = global::DaldeRix.SkinEditor.Properties.Resources.minus;
            this.treeView.MultiSelect = DaldeRix.Skins.TreeViewMultiSelect.NoMulti;
            this.treeView.Name = "treeView";
            this.treeView.PlusImage = global::DaldeRix.SkinEditor.Properties.Resources.pluse;
            this.treeView.Size = new System.Drawing.Size(297, 82);
            this.treeView.StyleMode = DaldeRix.Skins.TreeStyleMode.Simple;
            this.treeView.TabIndex = 0;
            this.treeView.UnselnodeBorderColor = System.Drawing.Color.Black;
            this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            this.treeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_BeforeLabelEdit);
            // 
            // treeContextMenu
            // 
            this.treeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tofrontTreeMenuItem,
            this.tobackTreeMenuItem,
            this.toolStripSeparator5,
            this.copypropTreeMenuItem,
            this.applypropTreeMenuItem,
            this.toolStripSeparator6,
            this.renameTreeMenuItem,
            this.toolStripSeparator7,
            this.addTreeMenuItem,
            this.cutTreeMenuItem,
            this.pasteTreeMenuItem,
            this.deleteTreeMenuItem,
            this.restoreTreeMenuItem});
            this.treeContextMenu.Name = "treeContextMenu";
            this.treeContextMenu.Size = new System.Drawing.Size(189, 262);
            this.treeContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.treeContextMenu_Opening);
            // 
            // tofrontTreeMenuItem
            // 
            this.tofrontTreeMenuItem.Image = global::DaldeRix.SkinEditor.Properties.Resources.BringToFront;
            this.tofrontTreeMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.tofrontTreeMenuItem.Name = "tofrontTreeMenuItem";
            this.tofrontTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.tofrontTreeMenuItem.Text = "Bring to Front";
            this.tofrontTreeMenuItem.Click += new System.EventHandler(this.tofrontTreeMenuItem_Click);
            // 
            // tobackTreeMenuItem
            // 
            this.tobackTreeMenuItem.Image = global::DaldeRix.SkinEditor.Properties.Resources.SendToFront;
            this.tobackTreeMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.tobackTreeMenuItem.Name = "tobackTreeMenuItem";
            this.tobackTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.tobackTreeMenuItem.Text = "Send to Back";
            this.tobackTreeMenuItem.Click += new System.EventHandler(this.tobackTreeMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(185, 6);
            // 
            // copypropTreeMenuItem
            // 
            this.copypropTreeMenuItem.Name = "copypropTreeMenuItem";
            this.copypropTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.copypropTreeMenuItem.Text = "Copy Properties";
            this.copypropTreeMenuItem.Click += new System.EventHandler(this.copypropTreeMenuItem_Click);
            // 
            // applypropTreeMenuItem
            // 
            this.applypropTreeMenuItem.Name = "applypropTreeMenuItem";
            this.applypropTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.applypropTreeMenuItem.Text = "Apply Properties";
            this.applypropTreeMenuItem.Click += new System.EventHandler(this.applypropTreeMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(185, 6);
            // 
            // renameTreeMenuItem
            // 
            this.renameTreeMenuItem.Name = "renameTreeMenuItem";
            this.renameTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.renameTreeMenuItem.Text = "Rename";
            this.renameTreeMenuItem.Click += new System.EventHandler(this.renameTreeMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(185, 6);
            // 
            // addTreeMenuItem
            // 
            this.addTreeMenuItem.Name = "addTreeMenuItem";
            this.addTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.addTreeMenuItem.Text = "Add Component";
            // 
            // cutTreeMenuItem
            // 
            this.cutTreeMenuItem.Image = global::DaldeRix.SkinEditor.Properties.Resources.Cut;
            this.cutTreeMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.cutTreeMenuItem.Name = "cutTreeMenuItem";
            this.cutTreeMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.cutTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.cutTreeMenuItem.Text = "Cut";
            this.cutTreeMenuItem.Click += new System.EventHandler(this.cutTreeMenuItem_Click);
            // 
            // pasteTreeMenuItem
            // 
            this.pasteTreeMenuItem.Image = global::DaldeRix.SkinEditor.Properties.Resources.Paste;
            this.pasteTreeMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.pasteTreeMenuItem.Name = "pasteTreeMenuItem";
            this.pasteTreeMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.pasteTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.pasteTreeMenuItem.Text = "Paste";
            this.pasteTreeMenuItem.Click += new System.EventHandler(this.pasteTreeMenuItem_Click);
            // 
            // deleteTreeMenuItem
            // 
            this.deleteTreeMenuItem.Image = global::DaldeRix.SkinEditor.Properties.Resources.Delete;
            this.deleteTreeMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.deleteTreeMenuItem.Name = "deleteTreeMenuItem";
            this.deleteTreeMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.deleteTreeMenuItem.Text = "Delete";
            this.deleteTreeMenuItem.Click += new System.EventHandler(this.deleteTreeMenuItem_Click);
            // 
            // restoreTreeMenuItem
            // 
            this.restoreTreeMenuItem.Name = "restoreTreeMenuItem";
            this.restoreTreeMenuItem.Size = new System.Drawing.Size(188, 24);
            this.restoreTreeMenuItem.Text = "Restore";
            this.restoreTreeMenuItem.Click += new System.EventHandler(this.restoreTreeMenuItem_Click);
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter2.Location = new System.Drawing.Point(0, 85);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(300, 5);
            this.splitter2.TabIndex = 1;
            this.splitter2.TabStop = false;
            // 
            // propertyPanel
            // 
            this.propertyPanel.Controls.Add(this.typeTextBox);
            this.propertyPanel.Controls.Add(this.propertyGrid);
            this.propertyPanel.Controls.Add(this.comboBox);
            this.propertyPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.propertyPanel.Location = new System.Drawing.Point(0, 90);
            this.propertyPanel.Name = "propertyPanel";
            this.propertyPanel.Size = new System.Drawing.Size(300, 325);
            this.propertyPanel.TabIndex = 0;
            // 
            // typeTextBox
            // 
            this.typeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.typeTextBox.Location = new System.Drawing.Point(0, 30);
            this.typeTextBox.Name = "typeTextBox";
            this.typeTextBox.ReadOnly = true;
            this.typeTextBox.Size = new System.Drawing.Size(298, 22);
            this.typeTextBox.TabIndex = 2;
            this.typeTextBox.TabStop = false;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid.ContextMenuStrip = this.propertyContextMenu;
            this.propertyGrid.Location = new System.Drawing.Point(0, 59);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.propertyGrid.Size = new System.Drawing.Size(297, 263);
            this.propertyGrid.TabIndex = 1;
            this.propertyGrid.Leave += new System.EventHandler(this.propertyGrid_Leave);
            this.propertyGrid.Enter += new System.EventHandler(this.propertyGrid_Enter);
            // 
            // propertyContextMenu
            // 
            this.propertyContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetPropertyToolStripMenuItem});
            this.propertyContextMenu.Name = "propertyContextMenu";
            this.propertyContextMenu.Size = new System.Drawing.Size(115, 28);
            this.propertyContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.propertyContextMenu_Opening);
            // 
            // resetPropertyToolStripMenuItem
            // 
            this.resetPropertyToolStripMenuItem.Name = "resetPropertyToolStripMenuItem";
            this.resetPropertyToolStripMenuItem.Size = new System.Drawing.Size(114, 24);
            this.resetPropertyToolStripMenuItem.Text = "Reset";
            this.resetPropertyToolStripMenuItem.Click += new System.EventHandler(this.resetPropertyToolStripMenuItem_Click);
            // 
            // comboBox
            // 
            this.comboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox.FormattingEnabled = true;
            this.comboBox.Location = new System.Drawing.Point(0, 0);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(297, 24);
            this.comboBox.TabIndex = 0;
            this.comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(476, 28);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(5, 415);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.editMenuItem,
            this.viewMenuItem,
            this.toolsMenuItem,
            this.helpMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(781, 28);
            this.menuStrip.TabIndex = 3;
            this.menuStrip.Text = "menuStrip1";
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openappFileMenuItem,
            this.toolStripSeparator1,
            this.newFileMenuItem,
            this.openFileMenuItem,
            this.saveFileMenuItem,
            this.saveasFileMenuItem,
            this.savescreenshotFileMenuItem,
            this.toolStripSeparator2,
            this.infoFileMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Size = new System.Drawing.Size(44, 24);
            this.fileMenuItem.Text = "File";
            this.fileMenuItem.DropDownOpening += new System.EventHandler(this.fileMenuItem_DropDownOpening);
            // 
            // openappFileMenuItem
            // 
            this.openappFileMenuItem.Name = "openappFileMenuItem";
            this.openappFileMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openappFileMenuItem.Size = new System.Drawing.Size(246, 24);
            this.openappFileMenuItem.Text = "Open application";
            this.openappFileMenuItem.Click += new System.EventHandler(this.openappFileMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(243, 6);
            // 
            // newFileMenuItem
            // 
            this.newFileMenuItem.Name = "newFileMenuItem";
            this.newFileMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newFileMenuItem.Size = new System.Drawing.Size(246, 24);
            this.newFileMenuItem.Text = "New skin";
            this.newFileMenuItem.Click += new System.EventHandler(this.newFileMenuItem_Click);
            // 
            // openFileMenuItem
            // 
            this.openFileMenuItem.Name = "openFileMenuItem";
            this.openFileMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
                        | System.Windows.Forms.Keys.O)));
            this.openFileMenuItem.Size = new System.Drawing.Size(246, 24);
            this.openFileMenuItem.Text = "Open skin";
            this.openFileMenuItem.Click += new System.EventHandler(this.openFileMenuItem_Click);
            // 
            // saveFileMenuItem
            // 
            this.saveFileMenuItem.Name = "saveFileMenuItem";
            this.saveFileMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveFileMenuItem.Size = new System.Drawing.Size(246, 24);
            this.saveFileMenuItem.Text = "Save";
            this.saveFileMenuItem.Click += new System.EventHandler(this.saveFileMenuItem_Click);
            // 
            // saveasFileMenuItem
            // 
            this.saveasFileMenuItem.Name = "saveasFileMenuItem";
            this.saveasFileMenuItem.Size = new System.Drawing.Size(246, 24);
            this.saveasFileMenuItem.Text = "Save as";
            this.saveasFileMenuItem.Click += new System.EventHandler(this.saveasFileMenuItem_Click);
            // 
            // savescreenshotFileMenuItem
            // 
            this.savescreenshotFileMenuItem.Name = "savescreenshotFileMenuItem";
            this.savescreenshotFileMenuItem.Size = new System.Drawing.Size(246, 24);
            this.savescreenshotFileMenuItem.Text = "Save screenshot";
            this.savescreenshotFileMenuItem.Click += new System.EventHandler(this.savescreenshotFileMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(243, 6);
            // 
            // infoFileMenuItem
            // 
            this.infoFileMenuItem.Name = "infoFileMenuItem";
            this.infoFileMenuItem.Size = new System.Drawing.Size(246, 24);
            this.infoFileMenuItem.Text = "Skin information";
            this.infoFileMenuItem.Click += new System.EventHandler(this.infoFileMenuItem_Click);
            // 
            // editMenuItem
            // 
            this.editMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoEditMenuItem,
            this.redoEditMenuItem,
            this.viewEditMenuItem,
            this.toolStripSeparator3,
            this.copyEditMenuItem,
            this.applyEditMenuItem,
            this.editcopiedEditMenuItem,
            this.toolStripSeparator8,
            this.addEditMenuItem,
            this.cutEditMenuItem,
            this.cancelcutEditMenuItem,
            this.pasteEditMenuItem,
            this.deleteEditMenuItem});
            this.editMenuItem.Name = "editMenuItem";
            this.editMenuItem.Size = new System.Drawing.Size(47, 24);
            this.editMenuItem.Text = "Edit";
            this.editMenuItem.DropDownOpening += new System.EventHandler(this.editMenuItem_DropDownOpening);
            // 
            // undoEditMenuItem
            // 
            this.undoEditMenuItem.Name = "undoEditMenuItem";
            this.undoEditMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.undoEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.undoEditMenuItem.Text = "Undo";
            this.undoEditMenuItem.Click += new System.EventHandler(this.undoEditMenuItem_Click);
            // 
            // redoEditMenuItem
            // 
            this.redoEditMenuItem.Name = "redoEditMenuItem";
            this.redoEditMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
            this.redoEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.redoEditMenuItem.Text = "Redo";
            this.redoEditMenuItem.Click += new System.EventHandler(this.redoEditMenuItem_Click);
            // 
            // viewEditMenuItem
            // 
            this.viewEditMenuItem.Name = "viewEditMenuItem";
            this.viewEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.viewEditMenuItem.Text = "View actions";
            this.viewEditMenuItem.Click += new System.EventHandler(this.viewEditMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(224, 6);
            // 
            // copyEditMenuItem
            // 
            this.copyEditMenuItem.Name = "copyEditMenuItem";
            this.copyEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.copyEditMenuItem.Text = "Copy Properties";
            this.copyEditMenuItem.Click += new System.EventHandler(this.copyEditMenuItem_Click);
            // 
            // applyEditMenuItem
            // 
            this.applyEditMenuItem.Name = "applyEditMenuItem";
            this.applyEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.applyEditMenuItem.Text = "Apply Properties";
            this.applyEditMenuItem.Click += new System.EventHandler(this.applyEditMenuItem_Click);
            // 
            // editcopiedEditMenuItem
            // 
            this.editcopiedEditMenuItem.Name = "editcopiedEditMenuItem";
            this.editcopiedEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.editcopiedEditMenuItem.Text = "Edit Copied Properties";
            this.editcopiedEditMenuItem.Click += new System.EventHandler(this.editcopiedEditMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(224, 6);
            // 
            // addEditMenuItem
            // 
            this.addEditMenuItem.Name = "addEditMenuItem";
            this.addEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.addEditMenuItem.Text = "Add Component";
            // 
            // cutEditMenuItem
            // 
            this.cutEditMenuItem.Image = global::DaldeRix.SkinEditor.Properties.Resources.Cut;
            this.cutEditMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.cutEditMenuItem.Name = "cutEditMenuItem";
            this.cutEditMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.cutEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.cutEditMenuItem.Text = "Cut";
            this.cutEditMenuItem.Click += new System.EventHandler(this.cutEditMenuItem_Click);
            // 
            // cancelcutEditMenuItem
            // 
            this.cancelcutEditMenuItem.Name = "cancelcutEditMenuItem";
            this.cancelcutEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.cancelcutEditMenuItem.Text = "Cancel Cut";
            this.cancelcutEditMenuItem.Click += new System.EventHandler(this.cancelcutEditMenuItem_Click);
            // 
            // pasteEditMenuItem
            // 
            this.pasteEditMenuItem.Image = global::DaldeRix.SkinEditor.Properties.Resources.Paste;
            this.pasteEditMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.pasteEditMenuItem.Name = "pasteEditMenuItem";
            this.pasteEditMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.pasteEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.pasteEditMenuItem.Text = "Paste";
            this.pasteEditMenuItem.Click += new System.EventHandler(this.pasteEditMenuItem_Click);
            // 
            // deleteEditMenuItem
            // 
            this.deleteEditMenuItem.Image = global::DaldeRix.SkinEditor.Properties.Resources.Delete;
            this.deleteEditMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.deleteEditMenuItem.Name = "deleteEditMenuItem";
            this.deleteEditMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteEditMenuItem.Size = new System.Drawing.Size(227, 24);
            this.deleteEditMenuItem.Text = "Delete";
            this.deleteEditMenuItem.Click += new System.EventHandler(this.deleteEditMenuItem_Click);
            // 
            // viewMenuItem
            // 
            this.viewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.testformViewMenuItem,
            this.closeformsViewMenuItem,
            this.toolStripSeparator4,
            this.findViewMenuItem,
            this.toolStripSeparator9,
            this.loadTVScreenshotMenuItem,
            this.refreshMenuItem});
            this.viewMenuItem.Name = "viewMenuItem";
            this.viewMenuItem.Size = new System.Drawing.Size(53, 24);
            this.viewMenuItem.Text = "View";
            this.viewMenuItem.DropDownOpening += new System.EventHandler(this.viewMenuItem_DropDownOpening);
            // 
            // testformViewMenuItem
            // 
            this.testformViewMenuItem.Name = "testformViewMenuItem";
            this.testformViewMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.testformViewMenuItem.Size = new System.Drawing.Size(275, 24);
            this.testformViewMenuItem.Text = "Test Form";
            this.testformViewMenuItem.Click += new System.EventHandler(this.testformViewMenuItem_Click);
            // 
            // closeformsViewMenuItem
            // 
            this.closeformsViewMenuItem.Name = "closeformsViewMenuItem";
            this.closeformsViewMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.F5)));
            this.closeformsViewMenuItem.Size = new System.Drawing.Size(275, 24);
            this.closeformsViewMenuItem.Text = "Close All Test Forms";
            this.closeformsViewMenuItem.Click += new System.EventHandler(this.closeformsViewMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(272, 6);
            // 
            // findViewMenuItem
            // 
            this.findViewMenuItem.Name = "findViewMenuItem";
            this.findViewMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.findViewMenuItem.Size = new System.Drawing.Size(275, 24);
            this.findViewMenuItem.Text = "Finde Component";
            this.findViewMenuItem.Click += new System.EventHandler(this.findViewMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(272, 6);
            // 
            // loadTVScreenshotMenuItem
            // 
            this.loadTVScreenshotMenuItem.Name = "loadTVScreenshotMenuItem";
            this.loadTVScreenshotMenuItem.Size = new System.Drawing.Size(275, 24);
            this.loadTVScreenshotMenuItem.Text = "Load TV Screenshot...";
            this.loadTVScreenshotMenuItem.Click += new System.EventHandler(this.loadTVScreenshotMenuItem_Click);
            // 
            // refreshMenuItem
            // 
            this.refreshMenuItem.Name = "refreshMenuItem";
            this.refreshMenuItem.Size = new System.Drawing.Size(275, 24);
            this.refreshMenuItem.Text = "Refresh";
            this.refreshMenuItem.Click += new System.EventHandler(this.refreshMenuItem_Click);
            // 
            // toolsMenuItem
            // 
            this.toolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportToolsMenuItem,
            this.importToolsMenuItem});
            this.toolsMenuItem.Name = "toolsMenuItem";
            this.toolsMenuItem.Size = new System.Drawing.Size(57, 24);
            this.toolsMenuItem.Text = "Tools";
            this.toolsMenuItem.DropDownOpening += new System.EventHandler(this.toolsMenuItem_DropDownOpening);
            // 
            // exportToolsMenuItem
            // 
            this.exportToolsMenuItem.Name = "exportToolsMenuItem";
            this.exportToolsMenuItem.Size = new System.Drawing.Size(205, 24);
            this.exportToolsMenuItem.Text = "Export to Folder";
            this.exportToolsMenuItem.Click += new System.EventHandler(this.exportToolsMenuItem_Click);
            // 
            // importToolsMenuItem
            // 
            this.importToolsMenuItem.Name = "importToolsMenuItem";
            this.importToolsMenuItem.Size = new System.Drawing.Size(205, 24);
            this.importToolsMenuItem.Text = "Import from Folder";
            this.importToolsMenuItem.Click += new System.EventHandler(this.importToolsMenuItem_Click);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.abouteHelpMenuItem});
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.Size = new System.Drawing.Size(53, 24);
            this.helpMenuItem.Text = "Help";
            // 
            // abouteHelpMenuItem
            // 
            this.abouteHelpMenuItem.Name = "abouteHelpMenuItem";
            this.abouteHelpMenuItem.Size = new System.Drawing.Size(198, 24);
            this.abouteHelpMenuItem.Text = "Aboute SkinEditor";
            this.abouteHelpMenuItem.Click += new System.EventHandler(this.abouteHelpMenuItem_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1,
            this.memoryStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 443);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip.Size = new System.Drawing.Size(781, 22);
            this.statusStrip.TabIndex = 4;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(150, 16);
            this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.toolStripProgressBar1.Value = 20;
            this.toolStripProgressBar1.Visible = false;
            // 
            // memoryStatusLabel
            // 
            this.memoryStatusLabel.Name = "memoryStatusLabel";
            this.memoryStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // openApplicationDialog
            // 
            this.openApplicationDialog.Filter = "Application (*.exe)|*.exe";
            // 
            // saveasFileDialog
            // 
            this.saveasFileDialog.SupportMultiDottedExtensions = true;
            // 
            // tabControl
            // 
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 28);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(476, 415);
            this.tabControl.TabIndex = 5;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // openSkinFileDialog
            // 
            this.openSkinFileDialog.Filter = "Skins|*.xskin;*.xsgui;*.xsosd|GUI Skins (*.xskin)|*.xskin|OSD Skins (*.xsosd)|*.xsosd";
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // loadTVScreenshotDialog
            // 
            this.loadTVScreenshotDialog.Filter = "BMP|*.bmp|JPEG|*.jpg|PNG|*.png";
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(781, 465);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.rightPanel);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.statusStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "SkinEditor";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.rightPanel.ResumeLayout(false);
            this.treePanel.ResumeLayout(false);
            this.treeContextMenu.ResumeLayout(false);
            this.propertyPanel.ResumeLayout(false);
            this.propertyPanel.PerformLayout();
            this.propertyContextMenu.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel rightPanel;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        private System.Windows.Forms.Panel treePanel;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Panel propertyPanel;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.Windows.Forms.ComboBox comboBox;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripMenuItem openappFileMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem newFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveasFileMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem infoFileMenuItem;
        private System.Windows.Forms.OpenFileDialog openApplicationDialog;
        private System.Windows.Forms.SaveFileDialog saveasFileDialog;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.ToolStripMenuItem editMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoEditMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoEditMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewEditMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem cutEditMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteEditMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteEditMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem abouteHelpMenuItem;
        private System.Windows.Forms.TextBox typeTextBox;
        private System.Windows.Forms.ToolStripMenuItem viewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testformViewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeformsViewMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem findViewMenuItem;
        private System.Windows.Forms.ContextMenuStrip treeContextMenu;
        private System.Windows.Forms.ToolStripMenuItem tofrontTreeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tobackTreeMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem cutTreeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteTreeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteTreeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addTreeMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem copypropTreeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applypropTreeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addEditMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem copyEditMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyEditMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editcopiedEditMenuItem;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.OpenFileDialog openSkinFileDialog;
        private System.Windows.Forms.ToolStripStatusLabel memoryStatusLabel;
        private System.Windows.Forms.ToolStripMenuItem cancelcutEditMenuItem;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.ToolStripMenuItem restoreTreeMenuItem;
        private DaldeRix.Skins.SkinTreeView treeView;
        private System.Windows.Forms.ToolStripMenuItem renameTreeMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem savescreenshotFileMenuItem;
        private System.Windows.Forms.ContextMenuStrip propertyContextMenu;
        private System.Windows.Forms.ToolStripMenuItem resetPropertyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem refreshMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadTVScreenshotMenuItem;
        private System.Windows.Forms.OpenFileDialog loadTVScreenshotDialog;
    }
}
