/*
 * Exercises the skin editor end to end through its real menus and dialogs. Each test runs inside
 * Editor.Run on the UI thread, registers answers for the dialogs a click will open, clicks the
 * menu item, and then checks private state, the hosted components and the files written. Saved
 * skins are read back with SkinObjectCollection.LoadFrom to check what reached disk. Temporary
 * folders are created before Run and deleted after it returns, on the test thread. One test
 * instead starts the editor as a separate mono process and finds its window by its X11 title.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using DaldeRix.SkinEditor;
using DaldeRix.SkinEditor.Design;
using DaldeRix.Skins;
using Xunit;
using static Tests.SkinEditor.Editor;

namespace Tests.SkinEditor
{
    /// <summary>
    /// The editor's start with the skinnable application, new, save, open and the skin information.
    /// </summary>
    public class SkinFileTests
    {
        /// <summary>
        /// Sets a property through the property grid, as the user does.
        /// </summary>
        internal static void SetInGrid(MainForm form, string component, string property, object value)
        {
            // Selects the component's host on every form host that has one, so the last match ends
            // up shown in the property grid.
            FormHostManager fhm = Get<FormHostManager>(form, "_fhm");
            foreach (FormHost formHost in fhm.FormHostes)
                if (formHost.GetComponentHost(component) != null)
                    fhm.Select(formHost.GetComponentHost(component));
            PropertyGrid grid = Get<PropertyGrid>(form, "propertyGrid");
            // Sets the value through the property's TypeDescriptor on the grid's selected object,
            // the same descriptor the grid edits. An unknown property name gives a null descriptor
            // and throws.
            TypeDescriptor.GetProperties(grid.SelectedObject)[property].SetValue(grid.SelectedObject, value);
        }

        [Fact]
        public void StartOpensTheSkinnableApplication()
        {
            Run(delegate (MainForm form)
            {
                SkinAppInfo app = Get<SkinAppInfo>(form, "_appInfo");
                // Started without a skinnable application argument, the editor has loaded SkinApp.
                Assert.Equal("SkinApp", app.Assembly.GetName().Name);
                // Both GUI forms and the OSD form are listed, in this order.
                Assert.Equal(new[] { "MainForm", "OptionsForm", "ChannelOsdForm" }, Array.ConvertAll(app.AllForms, f => f.GetType().Name));
                Assert.Contains("SkinApp.exe", form.Text);
                Assert.True(Get<ToolStripMenuItem>(form, "newFileMenuItem").Enabled);
            });
        }

        [Fact]
        public void NewGuiAndOsdSkinsHostTheChosenForms()
        {
            Run(delegate (MainForm form)
            {
                TabControl tabs = Get<TabControl>(form, "tabControl");
                NewSkin(form, false);
                // A GUI skin hosts only the two GUI forms, one tab each.
                Assert.Equal(new[] { "MainForm", "OptionsForm" }, new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text });
                TreeView tree = Get<TreeView>(form, "treeView");
                // The tree has one root node per hosted form, and the first form's node is
                // selected.
                Assert.Equal(2, tree.Nodes.Count);
                Assert.Equal("MainForm", ((ComponentHost)tree.SelectedNode.Tag).Name);
                // The save filter follows the skin mode. Compare the OSD filter below.
                Assert.Equal("GUI Skins (*.xskin)|*.xskin", Get<SaveFileDialog>(form, "saveasFileDialog").Filter);

                // Switching to OSD replaces the tabs rather than adding one, and hosts the default
                // skin definition.
                NewSkin(form, true);
                Assert.Equal("ChannelOsdForm", tabs.TabPages[0].Text);
                Assert.Equal(1, tabs.TabCount);
                Assert.Same(SkinDefinition.Default, Get<FormHostManager>(form, "_fhm").Definition);
                Assert.Contains("channelButton", Get<ComboBox>(form, "comboBox").Items.Cast<ComponentHost>().Select(c => c.Name));
            });
        }

        [Fact]
        public void SavedSkinOpensWithItsValuesAndInformation()
        {
            string dir = TempDir();
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                SetInGrid(form, "controlPanel", "BackColor", Color.Red);
                SetInGrid(form, "okButton", "Size", new Size(90, 30));
                // The trailing asterisk marks unsaved changes.
                Assert.EndsWith("*", form.Text);
                string file = Path.Combine(dir, "red.xskin");
                // The new skin has no file yet, so Save shows the save-as dialog, whose answer is
                // registered first.
                OnFileDialog(form, "saveasFileDialog", file);
                Click(form, "saveFileMenuItem");
                Assert.False(form.Text.EndsWith("*"));
                SkinInfo read;
                SkinObjectCollection skins = SkinObjectCollection.LoadFrom(file, out read, false);
                // Only edited values are written. controlPanel's BackColor is stored, and no other
                // object carries a BackColor.
                Assert.Equal(new[] { "controlPanel" }, skins.Where(o => o.Values.ContainsKey("BackColor")).Select(o => o.Name));

                // Starting a fresh skin before opening shows that the checked values come from the
                // file.
                NewSkin(form, false);
                OnFileDialog(form, "openSkinFileDialog", file);
                Click(form, "openFileMenuItem");
                FormHost[] hosts = Get<FormHostManager>(form, "_fhm").FormHostes;
                // hosts[0] is MainForm and hosts[1] is OptionsForm, in the order the tabs showed.
                Assert.Equal(Color.Red, ((Control)hosts[0].GetComponentHost("controlPanel").Component).BackColor);
                Assert.Equal(new Size(90, 30), ((Control)hosts[1].GetComponentHost("okButton").Component).Size);
                // Values the skin never changed keep the form's own settings after the open.
                Assert.Equal(Color.Black, ((Control)hosts[0].GetComponentHost("videoPanel").Component).BackColor);
                Assert.False(((Control)hosts[0].GetComponentHost("videoContextMenu").Component).Visible);
                SkinInfo info = Get<SkinInfo>(form, "_skinInfo");
                Assert.Equal("GUI", info.Mode);
                Assert.Equal(1, info.MajorVersion);
                Assert.StartsWith("SkinApp,", info.ApplicationVersion);
                // The saved skin carries a 256 by 196 screenshot.
                Assert.Equal(new Size(256, 196), info.ScreenShot.Size);
                Assert.Equal("SkinEditor (" + file + ")", form.Text.Trim());
                SetInGrid(form, "controlPanel", "BackColor", Color.Blue);
                // playSkinButton's BackColor is expected to follow controlPanel's, showing the
                // reopened form still reacts to grid edits.
                Assert.Equal(Color.Blue, ((Control)hosts[0].GetComponentHost("playSkinButton").Component).BackColor);
            });
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SavedWithNoSkinAndClosableAfterAFailedSave()
        {
            string dir = TempDir();
            // A second folder, deleted mid-test so that a later save has nowhere to write.
            string gone = TempDir();
            Run(delegate (MainForm form)
            {
                // Saving before any New still writes a GUI skin, with no objects.
                string empty = Path.Combine(dir, "empty.xskin");
                OnFileDialog(form, "saveasFileDialog", empty);
                Click(form, "saveFileMenuItem");
                SkinInfo info;
                Assert.Empty(SkinObjectCollection.LoadFrom(empty, out info, false));
                Assert.Equal("GUI", info.Mode);

                NewSkin(form, false);
                OnFileDialog(form, "saveasFileDialog", Path.Combine(gone, "lost.xskin"));
                Click(form, "saveasFileMenuItem");
                // After Save As has bound the skin to this path, removing its folder makes the
                // next Save fail. The IOException comes back out through PerformClick.
                Directory.Delete(gone, true);
                Assert.ThrowsAny<IOException>(() => Click(form, "saveFileMenuItem"));
                // Closing still works after the failed save; Run's teardown later disposes the
                // form again without harm.
                form.Close();
                Assert.True(form.IsDisposed);
            });
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OsdSkinIsSavedUnderItsDefinitionName()
        {
            string dir = TempDir();
            Run(delegate (MainForm form)
            {
                NewSkin(form, true);
                // The OSD filter includes the definition name in the extension.
                Assert.Equal("OSD Skins (*.default.xsosd)|*.default.xsosd", Get<SaveFileDialog>(form, "saveasFileDialog").Filter);
                string file = Path.Combine(dir, "banner.default.xsosd");
                // Only the base name is given. The saved file gets the definition name and
                // extension appended, as the expected file shows.
                OnFileDialog(form, "saveasFileDialog", Path.Combine(dir, "banner"));
                Click(form, "saveasFileMenuItem");
                SkinInfo info;
                SkinObjectCollection.LoadFrom(file, out info, true);
                // An OSD skin records its mode, definition and version 1.2.
                Assert.Equal(new object[] { "OSD", "Default", 1, 2 }, new object[] { info.Mode, info.Definition, info.MajorVersion, info.MinorVersion });

                NewSkin(form, false);
                OnFileDialog(form, "openSkinFileDialog", file);
                Click(form, "openFileMenuItem");
                // Opening an OSD file restores its definition even when a GUI skin was open.
                Assert.Same(SkinDefinition.Default, Get<FormHostManager>(form, "_fhm").Definition);
                Assert.Contains("Default", form.Text);
            });
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SkinInformationIsEditedAndKept()
        {
            string dir = TempDir();
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                OnDialog<InfoDialog>(d => { Get<TextBox>(d, "nameTextBox").Text = "Night"; Get<TextBox>(d, "authorTextBox").Text = "Ann"; d.DialogResult = DialogResult.OK; });
                Click(form, "infoFileMenuItem");
                Assert.EndsWith("*", form.Text);
                // Cancel discards the typed name, so "Night" should remain.
                OnDialog<InfoDialog>(d => { Get<TextBox>(d, "nameTextBox").Text = "Day"; d.DialogResult = DialogResult.Cancel; });
                Click(form, "infoFileMenuItem");
                string file = Path.Combine(dir, "night.xskin");
                // Call reaches the private save and open routines directly, with no file dialogs
                // to answer.
                Call(form, "SaveSkin", file);
                Call(form, "OpenSkin", file);
                SkinInfo info = Get<SkinInfo>(form, "_skinInfo");
                Assert.Equal(new[] { "Night", "Ann" }, new[] { info.Name, info.Author });
            });
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Starts the editor with the argument and waits for its window with the title.
        /// </summary>
        static bool StartsWithTitle(string argument, string title)
        {
            // Runs SkinEditor.exe under mono with the quoted argument. Titles are polled every 100
            // ms, up to 300 times (about 30 seconds), or until the process exits. The finally
            // kills and reaps the process so it never outlives the test.
            Process editor = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppFolder, "SkinEditor.exe") + "\" \"" + argument + "\"") { UseShellExecute = false });
            try
            {
                for (int i = 0; i < 300 && !editor.HasExited; i++)
                {
                    if (WindowTitles().Exists(t => t.Contains(title)))
                        return true;
                    Thread.Sleep(100);
                }
                return false;
            }
            finally
            {
                if (!editor.HasExited) editor.Kill();
                editor.WaitForExit();
            }
        }

        [Fact]
        public void SkinFileOnTheCommandLineOpens()
        {
            string dir = TempDir();
            // Named after the unique temp folder, so no other skin in Skins can have this name.
            string name = Path.GetFileName(dir) + ".xskin";
            string file = Path.Combine(dir, "cmd.xskin");
            Run(delegate (MainForm form)
            {
                NewSkin(form, false);
                Call(form, "SaveSkin", file + ".saved");
            });
            // saved under other names, so that no window of this process has them in its title
            File.Copy(file + ".saved", file);
            Directory.CreateDirectory(Path.Combine(AppFolder, "Skins"));
            // The copy in Skins beside the executable is the one a bare name should find.
            File.Copy(file + ".saved", Path.Combine(AppFolder, "Skins", name));
            try
            {
                // A bare name is looked up under Skins and shown with that relative path in the
                // title.
                Assert.True(StartsWithTitle(name, "SkinEditor (Skins/" + name + ")"), "a name alone is not opened from Skins/");
                Assert.True(StartsWithTitle(file, "SkinEditor (" + file + ")"), "a full path is not opened");
            }
            finally
            {
                File.Delete(Path.Combine(AppFolder, "Skins", name));
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ApplicationThatIsNotSkinnableIsRefused()
        {
            // Starts with the executable signature but is not a valid program image.
            string notNet = Path.Combine(TempDir(), "native.exe");
            File.WriteAllText(notNet, "MZ not a .NET program");
            Run(delegate (MainForm form)
            {
                string shown = null;
                // The editor reports the refusal in a dialog titled with the exception type's full
                // name, and its first control holds the message.
                OnDialog(f => f.Text == typeof(SkinApplicationException).FullName, f => { shown = f.Controls[0].Text; f.Close(); });
                // SkinEditor.exe is a .NET program but has no main SkinForm.
                OnFileDialog(form, "openApplicationDialog", Path.Combine(AppFolder, "SkinEditor.exe"));
                Click(form, "openappFileMenuItem");
                Assert.Contains("dose not have the main SkinForm", shown);
                // A refused application leaves the previously loaded one in place.
                Assert.Equal("SkinApp", Get<SkinAppInfo>(form, "_appInfo").Assembly.GetName().Name);

                OnDialog(f => f.Text == typeof(SkinApplicationException).FullName, f => { shown = f.Controls[0].Text; f.Close(); });
                OnFileDialog(form, "openApplicationDialog", notNet);
                Click(form, "openappFileMenuItem");
                Assert.Contains("BadImageFormatException", shown);
                // After both refusals the editor can still close.
                Assert.True(Get<bool>(form, "_canClose"));
            });
            Directory.Delete(Path.GetDirectoryName(notNet), true);
        }
    }
}
