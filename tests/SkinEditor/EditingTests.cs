/*
 * Drives the skin editor's MainForm inside Run through its own menu items, tree menu, property
 * grid and dialogs, using the statically imported helpers. Get and Call reach private fields and
 * methods by name. The helpers here find components through the form's FormHostManager, and the
 * menu commands act on what Select has made current. Modal dialogs and message boxes are answered
 * by handlers registered before the click that opens them. The title ending in "*" is the tests'
 * sign that the skin has unsaved changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DaldeRix.SkinEditor;
using DaldeRix.SkinEditor.Design;
using Xunit;
using static Tests.SkinEditor.Editor;
using static Tests.SkinEditor.SkinFileTests;

namespace Tests.SkinEditor
{
    /// <summary>
    /// Editing a skin through MainForm's menus, tree menu and property grid.
    /// </summary>
    public class EditingTests
    {
        /// <summary>
        /// Reads MainForm's private FormHostManager field.
        /// </summary>
        static FormHostManager Fhm(MainForm form) { return Get<FormHostManager>(form, "_fhm"); }

        /// <summary>
        /// Asks every form host for a component of that name and returns the first match. First
        /// throws if no host has one.
        /// </summary>
        static ComponentHost Host(MainForm form, string name)
        {
            return Fhm(form).FormHostes.Select(f => f.GetComponentHost(name)).First(c => c != null);
        }

        /// <summary>
        /// Unwraps the component as a Control to read its live properties.
        /// </summary>
        static Control Ctl(MainForm form, string name) { return (Control)Host(form, name).Component; }

        /// <summary>
        /// Makes the component current, as a tree or designer click would, so the following menu
        /// command acts on it.
        /// </summary>
        static void Select(MainForm form, string name) { Fhm(form).Select(Host(form, name)); }

        [Fact]
        public void PropertyChangeIsUndoneAndRedone()
        {
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                Color before = Ctl(form, "controlPanel").BackColor;
                SetInGrid(form, "controlPanel", "BackColor", Color.Red);
                Assert.EndsWith("*", form.Text);
                Click(form, "undoEditMenuItem");
                Assert.Equal(before, Ctl(form, "controlPanel").BackColor);
                // Undoing back to the saved step clears the modified mark again.
                Assert.False(form.Text.EndsWith("*"));
                Click(form, "redoEditMenuItem");
                Assert.Equal(Color.Red, Ctl(form, "controlPanel").BackColor);
                Assert.EndsWith("*", form.Text);

                PropertyGrid grid = Get<PropertyGrid>(form, "propertyGrid");
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                // Declared as null first so the lambda can call itself. It returns the first item
                // labelled BackColor, searching depth-first.
                Func<GridItem, GridItem> find = null;
                find = g => g.Label == "BackColor" ? g : g.GridItems.Cast<GridItem>().Select(find).FirstOrDefault(f => f != null);
                grid.SelectedGridItem = find(root);
                // Resetting the property is also a step on the undo stack; one undo brings red
                // back.
                Get<ToolStripMenuItem>(form, "resetPropertyToolStripMenuItem").PerformClick();
                Assert.Equal(before, Ctl(form, "controlPanel").BackColor);
                Click(form, "undoEditMenuItem");
                Assert.Equal(Color.Red, Ctl(form, "controlPanel").BackColor);
            });
        }

        [Fact]
        public void StepChosenInTheUndoHistory()
        {
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                SetInGrid(form, "controlPanel", "BackColor", Color.Red);
                Click(form, "undoEditMenuItem");
                // A new change after an undo branches the history instead of dropping the undone
                // step.
                SetInGrid(form, "controlPanel", "BackColor", Color.Blue);
                string[] texts = null;
                // Registered before the click that opens the dialog, so it runs inside the modal
                // dialog.
                OnDialog<UndoDialog>(d =>
                {
                    TreeView history = Get<TreeView>(d, "historyTreeView");
                    TreeNode top = history.Nodes[0];
                    texts = new[] { top.Text, top.Nodes[0].Text, top.Nodes[1].Text };
                    history.SelectedNode = top.Nodes[0];
                    Get<Button>(d, "gotoButton").PerformClick();
                    d.DialogResult = DialogResult.OK;
                });
                Click(form, "viewEditMenuItem");
                // The top node is the saved new skin, and both branches hang under it as children.
                // The first child is the red change.
                Assert.Equal(new[] { "New skin (saved)", "Set controlPanel.BackColor", "Set controlPanel.BackColor" }, texts);
                // Going to the first child makes the red branch current.
                Assert.Equal(Color.Red, Ctl(form, "controlPanel").BackColor);
            });
        }

        [Fact]
        public void PropertiesCopiedEditedAndApplied()
        {
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                SetInGrid(form, "playSkinButton", "BackColor", Color.Red);
                SetInGrid(form, "playSkinButton", "Size", new Size(90, 30));
                Click(form, "copyEditMenuItem");
                Select(form, "stopSkinButton");
                OnDialog<PropertyDialog>(d =>
                {
                    CheckedListBox list = Get<CheckedListBox>(d, "propertyListBox");
                    object values = Get<PropertyGrid>(d, "valueGrid").SelectedObject;
                    // Unchecks Size so it is not applied.
                    int size = list.Items.Cast<CopiedProperty>().ToList().FindIndex(p => p.Name == "Size");
                    list.SetItemChecked(size, false);
                    // Sets ForeColor through the value grid's object, so the edited copy carries a
                    // value that playSkinButton never had.
                    TypeDescriptor.GetProperties(values)["ForeColor"].SetValue(values, Color.Blue);
                    d.DialogResult = DialogResult.OK;
                });
                Click(form, "editcopiedEditMenuItem");
                Click(form, "applyEditMenuItem");
                Control stop = Ctl(form, "stopSkinButton");
                // Size stays at 75×23, the default size of a Windows Forms button, because it was
                // left out.
                Assert.Equal(new object[] { Color.Red, Color.Blue, new Size(75, 23) }, new object[] { stop.BackColor, stop.ForeColor, stop.Size });
                Click(form, "undoEditMenuItem");
                // One undo takes back the whole apply.
                Assert.NotEqual(Color.Red, stop.BackColor);
            });
        }

        [Fact]
        public void ComponentAddedCutPastedDeletedAndOriginalRestored()
        {
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                Select(form, "controlPanel");
                // Refreshes which menu items are enabled for the new selection, so the add menu
                // can be used.
                Call(form, "SetEnables");
                Get<ToolStripMenuItem>(form, "addEditMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "SkinButton").PerformClick();
                ComponentHost added = Host(form, "skinButton1");
                // A new component gets a numbered default name and goes into the selected
                // container.
                Assert.Same(Ctl(form, "controlPanel"), ((Control)added.Component).Parent);

                Click(form, "cutEditMenuItem");
                Select(form, "OptionsForm");
                Click(form, "pasteEditMenuItem");
                // Paste moves the same object into the second form and its host.
                Assert.Same(Ctl(form, "OptionsForm"), ((Control)added.Component).Parent);
                Assert.Same(Fhm(form).FormHostes[1], Fhm(form).GetFormHost(added));

                Click(form, "deleteEditMenuItem");
                // Deleting a component added in this session removes its name.
                Assert.False(Fhm(form).FormHostes[1].ExistName("skinButton1"));

                Select(form, "stopSkinButton");
                Click(form, "deleteEditMenuItem");
                // Deleting a component of the skin itself only marks it deleted and hides it, so
                // it can be restored.
                Assert.True(Host(form, "stopSkinButton").IsDeleted);
                Assert.False(Ctl(form, "stopSkinButton").Visible);
                Select(form, "stopSkinButton");
                Get<ToolStripMenuItem>(form, "restoreTreeMenuItem").PerformClick();
                Assert.False(Host(form, "stopSkinButton").IsDeleted);
                Assert.True(Ctl(form, "stopSkinButton").Visible);
            });
        }

        [Fact]
        public void RenameIsRefusedForANameInUse()
        {
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                TreeView tree = Get<TreeView>(form, "treeView");
                Select(form, "stopSkinButton");
                Get<ToolStripMenuItem>(form, "renameTreeMenuItem").PerformClick();
                // The skin's own component does not enter edit mode.
                Assert.Null(Get(tree, "edit_node"));

                Select(form, "controlPanel");
                Call(form, "SetEnables");
                Get<ToolStripMenuItem>(form, "addEditMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "SkinButton").PerformClick();
                TreeNode node = tree.SelectedNode;
                Get<ToolStripMenuItem>(form, "renameTreeMenuItem").PerformClick();
                // The added component does enter edit mode on the selected node.
                Assert.Same(node, Get(tree, "edit_node"));
                string message = null;
                OnMessageBox(t => message = t);
                Get<TextBox>(tree, "edit_text_box").Text = "stopSkinButton";
                // Ending the edit with a name already in use shows the message and keeps the old
                // name.
                node.EndEdit(false);
                Assert.Equal("Component 'stopSkinButton' already exist.", message);
                Assert.Equal("skinButton1", ((ComponentHost)node.Tag).Name);
                Call(form, "SetEnables");
                // Delete is still enabled after a refused rename.
                Assert.True(Get<ToolStripMenuItem>(form, "deleteEditMenuItem").Enabled);

                Get<ToolStripMenuItem>(form, "renameTreeMenuItem").PerformClick();
                Get<TextBox>(tree, "edit_text_box").Text = "recordButton";
                tree.SelectedNode.EndEdit(false);
                // A free name is taken, and it shows in the first form host.
                Assert.True(Fhm(form).FormHostes[0].ExistName("recordButton"));
            });
        }

        [Fact]
        public void BringToFrontAndSendToBack()
        {
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                Control panel = Ctl(form, "controlPanel");
                Select(form, "stopSkinButton");
                Get<ToolStripMenuItem>(form, "tofrontTreeMenuItem").PerformClick();
                // Index 0 of a Controls collection is the front of the z-order.
                Assert.Equal(0, panel.Controls.IndexOf(Ctl(form, "stopSkinButton")));
                Select(form, "stopSkinButton");
                Get<ToolStripMenuItem>(form, "tobackTreeMenuItem").PerformClick();
                // Send to back moves it to the end, so index 1 means the panel holds two controls.
                Assert.Equal(1, panel.Controls.IndexOf(Ctl(form, "stopSkinButton")));
            });
        }

        [Fact]
        public void TestFormShowsTheCurrentSkin()
        {
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                SetInGrid(form, "controlPanel", "BackColor", Color.Red);
                Select(form, "MainForm");
                Click(form, "testformViewMenuItem");
                // The test form is found by its type name among open, visible top-level forms, and
                // it shows the edited colour.
                Form test = Application.OpenForms.Cast<Form>().Single(f => f.GetType().FullName == "SkinApp.MainForm" && f.TopLevel && f.Visible);
                Assert.Equal(Color.Red, test.Controls.Find("controlPanel", true)[0].BackColor);
                Click(form, "closeformsViewMenuItem");
                // Close forms disposes it.
                Assert.True(test.IsDisposed);
            });
        }

        [Fact]
        public void ComponentIsFoundByName()
        {
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                // "okBut" is only a prefix and still finds okButton.
                OnDialog<FindComponentDialog>(d => { Get<TextBox>(d, "nameTextBox").Text = "okBut"; d.DialogResult = DialogResult.OK; });
                Click(form, "findViewMenuItem");
                Assert.Equal("okButton", ((ComponentHost)Get<TreeView>(form, "treeView").SelectedNode.Tag).Name);
                // Finding it also switches to the tab of the form that holds it.
                Assert.Equal("OptionsForm", Get<TabControl>(form, "tabControl").SelectedTab.Text);
            });
        }

        [Fact]
        public void TvScreenshotUnderTheOsdForm()
        {
            string dir = TempDir();
            string tv = Path.Combine(dir, "tv.png");
            using (Bitmap picture = new Bitmap(64, 48))
            {
                // A 64×48 lime picture to load behind the form.
                using (Graphics g = Graphics.FromImage(picture)) g.Clear(Color.Lime);
                picture.Save(tv);
            }
            Run(delegate (MainForm form)
            {
                NewSkin(form, true);
                OnFileDialog(form, "loadTVScreenshotDialog", tv);
                Click(form, "loadTVScreenshotMenuItem");
                PageControl page = Fhm(form).FormHostes[0].PageControl;
                // The picture becomes the background of the page's second control.
                Assert.NotNull(page.Controls[1].BackgroundImage);
                using (Bitmap shot = Fhm(form).FormHostes[0].GetScreenShot(new Size(720, 576)))
                {
                    // At 720×576 the lime screenshot shows through at (100,100).
                    Assert.Equal(Color.Lime.ToArgb(), shot.GetPixel(100, 100).ToArgb());
                    // The centre column, 45 pixels above the bottom edge (y = 531), must be navy.
                    Assert.Equal(Color.Navy.ToArgb(), shot.GetPixel(360, 576 - 40 - 5).ToArgb());
                }
            });
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ScreenshotOfTheChosenFormSavedAsPngAtAChosenSize()
        {
            string dir = TempDir();
            string file = Path.Combine(dir, "shot.png");
            // in a folder of its own: Mono's file dialog can hang on the thumbnails of the pictures in its folder
            string other = TempDir();
            string options = Path.Combine(other, "options.png");
            Size optionsSize = Size.Empty;
            Run(delegate (MainForm form)
            {
                Click(form, "refreshMenuItem");
                NewSkin(form, false);
                // The first screenshot is saved at a custom size of 320×240 to a typed path.
                OnDialog<ScreenshotDialog>(d =>
                {
                    Get<TextBox>(d, "fileTextBox").Text = file;
                    Get<RadioButton>(d, "customRadioButton").Checked = true;
                    Get<NumericUpDown>(d, "widthNumeric").Value = 320;
                    Get<NumericUpDown>(d, "heightNumeric").Value = 240;
                    d.DialogResult = DialogResult.OK;
                });
                Click(form, "savescreenshotFileMenuItem");

                optionsSize = Fhm(form).FormHostes[1].Form.Size;
                // The two forms must differ in size so the second check shows which form was
                // taken.
                Assert.NotEqual(Fhm(form).FormHostes[0].Form.Size, optionsSize);
                OnDialog<ScreenshotDialog>(d =>
                {
                    // Chooses the second form and the first preset size. The saved picture is
                    // expected to have that form's own size.
                    Get<ComboBox>(d, "formComboBox").SelectedIndex = 1;
                    Get<RadioButton>(d, "sizeRadioButton").Checked = true;
                    Get<ComboBox>(d, "sizeComboBox").SelectedIndex = 0;
                    // Answers the file dialog opened by Browse with the path in the other folder.
                    OnFileDialog(d, "saveImageFileDialog", options);
                    Get<Button>(d, "browseButton").PerformClick();
                    Get<Button>(d, "saveButton").PerformClick();
                });
                Click(form, "savescreenshotFileMenuItem");
            });
            using (Image image = Image.FromFile(file))
            {
                // The format is checked by its GUID, so a PNG file name alone would not pass.
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, image.RawFormat.Guid);
                Assert.Equal(new Size(320, 240), image.Size);
            }
            using (Image image = Image.FromFile(options))
                Assert.Equal(optionsSize, image.Size);
            Directory.Delete(dir, true);
            Directory.Delete(other, true);
        }

        [Fact]
        public void ExportedToAFolderAndImportedIntoANewSkin()
        {
            string dir = TempDir();
            string none = TempDir();
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                // A 4×4 background gives exactly one image file on export.
                SetInGrid(form, "controlPanel", "BackgroundImage", new Bitmap(4, 4));
                Select(form, "stopSkinButton");
                // The delete is exported as well and must come back on import.
                Click(form, "deleteEditMenuItem");
                OnFolderDialog(form, dir);
                OnMessageBox(t => { });
                Click(form, "exportToolsMenuItem");
                Assert.True(File.Exists(Path.Combine(dir, "skin.xml")));
                Assert.Single(Directory.GetFiles(Path.Combine(dir, "img")));

                // Starting a new skin with unsaved changes asks this question.
                OnMessageBox(t => Assert.Equal("Do you want to save changes?", t));
                NewSkin(form, false);
                Assert.Null(Ctl(form, "controlPanel").BackgroundImage);
                OnFolderDialog(form, dir);
                OnMessageBox(t => { });
                Click(form, "importToolsMenuItem");
                Assert.Equal(new Size(4, 4), Ctl(form, "controlPanel").BackgroundImage.Size);
                Assert.True(Host(form, "stopSkinButton").IsDeleted);
                // An import counts as an unsaved change.
                Assert.EndsWith("*", form.Text);

                OnFolderDialog(form, none);
                // A folder without skin.xml makes the import throw an IOException.
                Assert.ThrowsAny<IOException>(() => Click(form, "importToolsMenuItem"));
                OnMessageBox(t => Assert.Equal("Do you want to save changes?", t));
                // Closing after the import asks again to save and then disposes the form.
                form.Close();
                Assert.True(form.IsDisposed);
            });
            Directory.Delete(dir, true);
            Directory.Delete(none, true);
        }
    }
}
