/*
 * Edits application skins. It loads a target application's forms, builds one FormHost per form
 * through a shared FormHostManager (_fhm), shows each host in its own tab, and registers the tree,
 * combo box and property grid with that manager as services. The editor's state lives in _mode,
 * which SetEnables reads to enable or disable menu items, and in _needSave and _lastSaveNode,
 * which the manager's NeedSave event and the undo tree's Done event update to drive the title's
 * dirty mark. An application must be opened first, because NewSkin, OpenSkin and SaveSkin read
 * forms and assembly data from _appInfo. Slow operations run between BeginLongAction and
 * EndLongAction, and OnFormClosing refuses to close the window in between.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using DaldeRix.Skins;
using DaldeRix.SkinEditor.Design;
using DaldeRix.SkinEditor.Properties;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Globalization;

namespace DaldeRix.SkinEditor {

    public partial class MainForm : Form {
        #region Fields

        /// <summary>
        /// Written to SkinInfo.Mode. OpenSkin compares the file's mode to SKINMODE_OSD without
        /// regard to case, so a file with "osd" still opens in OSD mode.
        /// </summary>
        internal static string SKINMODE_GUI = "GUI";
        internal static string SKINMODE_OSD = "OSD";

        /// <summary>
        /// Pixel size passed to FormHost.GetScreenShot when a skin is saved; the picture ends up in
        /// SkinInfo.ScreenShot.
        /// </summary>
        private const int SCREENSHOT_WIDTH = 256;
        private const int SCREENSHOT_HEIGHT = 196;

        /// <summary>
        /// Set only by OpenApplication(SkinAppInfo); NewSkin, OpenSkin, ChooseForms and SaveSkin
        /// read forms and assembly names from it.
        /// </summary>
        private SkinAppInfo _appInfo;
        /// <summary>
        /// False between BeginLongAction and EndLongAction; OnFormClosing cancels every close
        /// request while it is false.
        /// </summary>
        private bool _canClose;
        private FormHostManager _fhm;
        /// <summary>
        /// Path shown in the title: the application file after an open or a new skin, the skin file
        /// after an open or a save.
        /// </summary>
        private string _lastOpenedFile;
        /// <summary>
        /// When false, ChooseForms skips its dialog and always returns only the application's main
        /// form, in GUI mode.
        /// </summary>
        private bool _multyMode;
        /// <summary>
        /// True while OSD forms are edited. It selects the save filter, the definition handling,
        /// the title suffix and the SkinInfo.Mode value.
        /// </summary>
        private bool _isOSDMode;
        /// <summary>
        /// Dirty flag. The NeedSave and Done events set it; new, open and save clear it.
        /// </summary>
        private bool _needSave;
        /// <summary>
        /// Undo node that was current at the last save or load; SetFormTitle records it and
        /// UndoTree_Done compares against it.
        /// </summary>
        private UndoNode _lastSaveNode;
        /// <summary>
        /// Target of a plain Save. When it is null or empty, Save falls back to the Save As dialog.
        /// </summary>
        private string _skinFileName;
        private SkinInfo _skinInfo;
        /// <summary>
        /// Kept so the next loaded TV image can dispose this one.
        /// </summary>
        private Image _tvScreenshot;

        /// <summary>
        /// These dialogs are created on first use and reused afterwards, so their state carries
        /// over between openings.
        /// </summary>
        private AboutBox _aboutBox;
        private ChooseFormDialog _chooseFormDialog;
        private FindComponentDialog _findComponetDialog;
        private InfoDialog _infoDialog;
        private PropertyDialog _propertyDialog;
        private UndoDialog _undoDialog;
        private ScreenshotDialog _screenshotDialog;

        /// <summary>
        /// Read by SetEnables to decide which file, edit, view and tools items are available.
        /// </summary>
        private ModeType _mode;
        /// <summary>
        /// False while a tree label is being edited or the property grid has focus. This keeps the
        /// Delete shortcut of both delete menu items from deleting a component while the user is
        /// typing.
        /// </summary>
        private bool _canDelete;

        /// <summary>
        /// Set by the code that creates this form; OnLoad opens it as the application before
        /// reading the command line.
        /// </summary>
        private SkinAppInfo _defaultSkinAppInfo;

        #endregion

        #region Constructor

        /// <summary>
        /// The culture is fixed to en-GB on this thread, so numbers and dates are formatted and
        /// parsed the same way on every machine.
        /// </summary>
        public MainForm() {
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");

            _canClose = true;
            _fhm = new FormHostManager();
            // The manager's events feed selection, dirty state, undo progress and definition
            // changes back into this form.
            _fhm.SelectedChanged += new SelectedChangedEventHandler(FormHostManager_SelectedChanged);
            _fhm.NeedSave += new EventHandler(FormHostManager_NeedSave);
            _fhm.UndoTree.Done += new DoneEventHandler(UndoTree_Done);
            _fhm.DefinitionChanged += new EventHandler(FormHostManager_DefinitionChanged);
            _canDelete = true;
            _mode = ModeType.None;

            // Applies to every tool strip and is set before InitializeComponent creates them.
            ToolStripManager.RenderMode = ToolStripManagerRenderMode.System;

            InitializeComponent();
            // The controls are registered only after InitializeComponent, because these fields are
            // null before it runs.
            _fhm.AddService(typeof(TreeView), treeView);
            _fhm.AddService(typeof(ComboBox), comboBox);
            _fhm.AddService(typeof(PropertyGrid), propertyGrid);


            // With _mode None, every item that needs an opened application or skin starts
            // disabled.
            SetEnables();
        }

        #endregion

        #region Properties

        public bool MultyMode {
            get { return _multyMode; }
            set { _multyMode = value; }
        }

        #endregion

        #region Internal properties

        internal SkinAppInfo DefaultSkinAppInfo {
            get { return _defaultSkinAppInfo; }
            set { _defaultSkinAppInfo = value; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds fresh hosts for the forms ChooseForms returns, and returns quietly when the user
        /// cancels that dialog. When CreateFormHosts throws, the long action ends, the exception is
        /// shown and none of the later steps run.
        /// </summary>
        private void NewSkin() {
            SkinForm[] selectedForms = ChooseForms();
            if (selectedForms == null) return;
            BeginLongAction();

            // The null second argument means no saved skin collection is applied; OpenSkin passes
            // the loaded one here.
            _fhm.Clear();
            FormHost[] formHostes = null;
            try {
                formHostes = _fhm.CreateFormHosts(selectedForms, null);
            }
            catch(Exception ex) {
                EndLongAction();
                ShowException(ex);
                return;
            }

            // With no skin file yet, the title shows the application's file.
            _lastOpenedFile = _appInfo.FileName;

            _skinInfo = new SkinInfo();
            // Uses the _isOSDMode value that ChooseForms has just decided.
            SetSkinInfoMode();

            propertyGrid.SelectedObject = null;
            tabControl.TabPages.Clear();
            treeView.Nodes.Clear();

            // EditForms reads tab 0 afterwards, so at least one host is needed.
            EditForms(formHostes);

            // A null name makes the first Save open the Save As dialog.
            _skinFileName = null;
            _mode = ModeType.NewSkin;
            SelectDefaultDefinition();
            // The OSD filter includes _fhm.Definition, so the definition must be chosen before
            // SetSaveExt runs.
            SetSaveExt();
            SetEnables();

            // Clearing the history means the creation itself cannot be undone; the top node is
            // labelled for the undo dialog.
            _fhm.UndoTree.Clear();
            _fhm.UndoTree.TopNode.Comment = "New skin";
            _fhm.UpdateTreeView();

            // Must come before SetFormTitle, which records the current undo node as the clean
            // state only when _needSave is false.
            _needSave = false;
            SetFormTitle();
            EndLongAction();
        }

        /// <summary>
        /// Reports a SkinApplicationException from Create in the exception window. A null result
        /// gets the generic error message instead.
        /// </summary>
        private void OpenApplication(string filename) {
            BeginLongAction();
            SkinAppInfo appInfo;
            try {
                appInfo = SkinAppInfo.Create(filename);
            }
            catch (SkinApplicationException ex) {
                EndLongAction();
                ShowException(ex);
                return;
            }

            if (appInfo != null) {
                OpenApplication(appInfo);
            }
            else {
                ShowApplicationErrorDialog();
            }
            EndLongAction();
        }

        /// <summary>
        /// Replaces the current application. It clears the hosts, closes the previous application's
        /// main form, resets the tree, grid and tabs, and drops the skin file name. A null argument
        /// does nothing.
        /// </summary>
        private void OpenApplication(SkinAppInfo appInfo) {
            if (appInfo != null) {
                _fhm.Clear();

                if (_appInfo != null) {
                    _appInfo.MainForm.Close();
                }
                _appInfo = null;
                treeView.Nodes.Clear();
                propertyGrid.SelectedObject = null;
                _skinFileName = null;
                tabControl.TabPages.Clear();

                // In this mode New, Open and Save are enabled, but the items that need an edited
                // skin are not.
                _mode = ModeType.OpenedApplication;
                SetEnables();

                _appInfo = appInfo;
                _lastOpenedFile = _appInfo.FileName;

                _skinInfo = new SkinInfo();

                // An application with no skin is not dirty; SetFormTitle also records the current
                // undo node.
                _needSave = false;
                SetFormTitle();
            }
        }

        /// <summary>
        /// Loads the skin collection and SkinInfo from the file and keeps only the application
        /// forms that match the file's mode. It then builds hosts with the loaded skins applied, so
        /// _appInfo must already be set.
        /// </summary>
        private void OpenSkin(string filename) {
            FormHost[] formHostes = null;
            BeginLongAction();
            try {
                SkinObjectCollection skins;
                try {
                    skins = SkinObjectCollection.LoadFrom(filename, out _skinInfo, false);

                    // set isOSD mode
                    _isOSDMode = string.Compare(_skinInfo.Mode, SKINMODE_OSD, true) == 0;

                    // create selected form List
                    List<SkinForm> selectedFormList = new List<SkinForm>();
                    // && binds tighter than ||, so the test reads (OSD mode and OSDForm) or (GUI
                    // mode and not OSDForm).
                    foreach (SkinForm skinForm in _appInfo.AllForms) {
                        // if gui look only for gui
                        // if osd look only for osd
                        if (_isOSDMode && skinForm is OSDForm || (!_isOSDMode && !(skinForm is OSDForm)))
                            selectedFormList.Add(skinForm);
                    }
                    // The definition changes further down; FormHostManager_DefinitionChanged runs
                    // SetSaveExt again whenever the manager raises that event.
                    SetSaveExt();

                    _fhm.Clear();

                    formHostes = _fhm.CreateFormHosts(selectedFormList.ToArray(), skins);
                }
                catch (Exception ex) {
                    EndLongAction();
                    DialogResult result = MessageBox.Show("Thrown exception.\nDo you want to see this exception?", "SkinEditor", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                    if (result == DialogResult.Yes) {
                        ShowException(ex);
                    }
                    return;
                }
            }
            finally {
                // Runs after both success and failure, and removes the old UI before EditForms
                // rebuilds it.
                propertyGrid.SelectedObject = null;
                tabControl.TabPages.Clear();
                treeView.Nodes.Clear();
            }

            EditForms(formHostes);

            _skinFileName = filename;
            _lastOpenedFile = filename;
            _mode = ModeType.OpenedSkin;

            // definition select
            if (_isOSDMode) {
                // OSD skins take their definition by name from the file, and an unknown name that
                // resolves to Undefined is replaced by Default. GUI skins always use Undefined.
                SkinDefinition skinDefinition = SkinDefinition.GetByName(_skinInfo.Definition);
                if (skinDefinition == SkinDefinition.Undefined)
                    skinDefinition = SkinDefinition.Default;
                _fhm.ChangeDefinition(skinDefinition);
            }
            else {
                _fhm.ChangeDefinition(SkinDefinition.Undefined);
            }

            SetEnables();

            _fhm.UndoTree.Clear();
            // The history restarts at the opened file, so undo cannot go back to the previous
            // skin.
            _fhm.UndoTree.TopNode.Comment = "Open '" + _skinFileName + "'";
            _fhm.UpdateTreeView();

            _needSave = false;
            SetFormTitle();
            EndLongAction();
        }

        /// <summary>
        /// Fills SkinInfo with the application's and this editor's assembly full names, the current
        /// definition, the mode, and the version from the application's SkinVersionAttribute for
        /// that mode. It then writes the collection with that info.
        /// </summary>
        private void SaveSkin(string filename) {
            BeginLongAction();
            // A failed save ends the long action too; the error goes on to the caller, so a close
            // that asked for the save stops.
            try {
                SkinObjectCollection skins = _fhm.GetSkins();
                _skinInfo.ApplicationVersion = _appInfo.Assembly.FullName;
                _skinInfo.InterfaceVersion = Assembly.GetExecutingAssembly().FullName;
                _skinInfo.Definition = _fhm.Definition.Name;

                SetSkinInfoMode();

                // The version is looked up by the mode string, so GUI and OSD skins can each carry
                // their own version.
                SkinVersion skinVersion = SkinVersionAttribute.GetVersion(_appInfo.Assembly, _skinInfo.Mode);
                _skinInfo.MajorVersion = skinVersion.MajorVersion;
                _skinInfo.MinorVersion = skinVersion.MinorVersion;

                // The screenshot is always taken from the first tab; with no tab there is none.
                CreateScreenShot();

                skins.Save(filename, _skinInfo);
                // After a Save As, later plain Saves go to the new name.
                _skinFileName = filename;

                _lastOpenedFile = filename;
                // Cleared before SetFormTitle so the current undo node becomes _lastSaveNode.
                _needSave = false;
                SetFormTitle();
            }
            finally {
                EndLongAction();
            }
        }

        /// <summary>
        /// Pastes the form host's cut component under the selected node. A component that is not in
        /// this host but whose name is already used here is refused with a message. For example,
        /// cutting Button1 on one form and pasting it onto another form that has its own Button1 is
        /// refused, while moving it within its own form is allowed.
        /// </summary>
        private void Paste() {
            ComponentHost selectedHost = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedHost);

            if (!formHost.ContainsComponentHost(formHost.CutComponent) &&
                 formHost.GetComponentHost(formHost.CutComponent.Name) != null) {

                string message = "Component '"
                      + formHost.CutComponent.Name + "' is already exist on '"
                      + selectedHost.Name + "'";
                MessageBox.Show(message);
            }
            else {
                formHost.PasteTo(selectedHost);
            }
        }

        /// <summary>
        /// SetEnables runs after Undo or Redo because the undo state has changed.
        /// </summary>
        private void Redo() {
            _fhm.UndoTree.Redo();
            SetEnables();
        }

        private void Undo() {
            _fhm.UndoTree.Undo();
            SetEnables();
        }

        /// <summary>
        /// CreateDirectory returns the folder, creating it if it does not exist. A non-empty folder
        /// needs confirmation and is then emptied. Subfolders are deleted recursively, and the
        /// first one that fails shows its message and stops the export. A failed file deletion
        /// throws out of this method. Answering No returns without exporting.
        /// </summary>
        private void ExportToFolder() {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK) {
                DirectoryInfo info = Directory.CreateDirectory(folderBrowserDialog.SelectedPath);

                DirectoryInfo[] childDirs = info.GetDirectories();
                FileInfo[] childFiles = info.GetFiles();

                if ((childDirs != null && childDirs.Length > 0) || (childFiles != null && childFiles.Length > 0)) {
                    DialogResult result = MessageBox.Show("Folder is not empty. All files will be deleted.\nDo you sure?", "SkinEditor",
                         MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes) {
                        if (childDirs != null) {
                            foreach (DirectoryInfo child in childDirs) {
                                try {
                                    child.Delete(true);
                                }
                                catch (Exception ex) {
                                    MessageBox.Show(ex.Message, "SkinEditor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                            }
                        }
                        if (childFiles != null) {
                            foreach (FileInfo child in childFiles) {
                                child.Delete();
                            }
                        }
                    }
                    else {
                        return;
                    }
                }

                BeginLongAction();
                // The finally block ends the wait cursor and the close lock even if the export
                // throws; the success message appears only when the export completes.
                try {
                    _fhm.ExportToFolder(info);
                }
                finally {
                    EndLongAction();
                }
                MessageBox.Show("Export to folder '" + info.FullName + "' complite.", "SkinEditor");
            }
        }

        /// <summary>
        /// Unlike the export, the import does not check or clear the folder. CreateDirectory
        /// creates the chosen path if it is missing.
        /// </summary>
        private void ImportFromFolder() {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK) {
                DirectoryInfo info = Directory.CreateDirectory(folderBrowserDialog.SelectedPath);
                BeginLongAction();
                try {
                    _fhm.ImportFromFolder(info);
                }
                finally {
                    EndLongAction();
                }
                MessageBox.Show("Import from folder '" + info.FullName + "' complite.", "SkinEditor");
            }
        }

        private void ShowAboutBox() {
            if (_aboutBox == null) {
                _aboutBox = new AboutBox();
            }

            _aboutBox.ShowDialog();
        }

        private void ShowApplicationErrorDialog() {
            MessageBox.Show("ApplicationError", "SkinEditor");
        }

        /// <summary>
        /// Edits the copied properties of the current tab's host. Only OK writes the result back,
        /// so Cancel keeps the previous set.
        /// </summary>
        private void ShowEditCopiedProperties() {
            if (_propertyDialog == null)
                _propertyDialog = new PropertyDialog();

            FormHost formHost = GetCurrentFormHost();
            _propertyDialog.Properies = formHost.CopiedProperties;
            if (_propertyDialog.ShowDialog() == DialogResult.OK) {
                formHost.CopiedProperties = _propertyDialog.Properies;
            }
        }

        /// <summary>
        /// Walks the InnerException chain, adding each exception's type, message and stack trace.
        /// For an outer and an inner exception the text is "Outer: msg", its stack, a blank line,
        /// then the same for the inner one. ShowDialog does not dispose the form, so Dispose is
        /// called here.
        /// </summary>
        public static void ShowException(Exception exception) {
            Form form = new Form();
            form.Text = exception.GetType().FullName;

            TextBox textBox = new TextBox();
            textBox.Dock = DockStyle.Fill;
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Parent = form;

            string text = "";
            Exception buff_ex = exception;
            while (buff_ex != null) {
                text += buff_ex.GetType().Name + ": " + buff_ex.Message + "\r\n";
                text += "StackTrace:\r\n" + buff_ex.StackTrace + "\r\n\r\n";
                buff_ex = buff_ex.InnerException;
            }

            textBox.Text = text;

            form.ShowDialog();
            form.Dispose();
        }
        
        /// <summary>
        /// Created once with the manager. A component chosen with OK is selected through the
        /// manager rather than through the tree.
        /// </summary>
        private void ShowFindComponent() {
            if (_findComponetDialog == null)
                _findComponetDialog = new FindComponentDialog(_fhm);

            if (_findComponetDialog.ShowDialog() == DialogResult.OK) {
                if (_findComponetDialog.SelectedComponent != null) {
                    _fhm.Select(_findComponetDialog.SelectedComponent);
                }
            }
        }

        /// <summary>
        /// OK replaces _skinInfo, marks the skin dirty and applies the definition by its name.
        /// _lastSaveNode stays unchanged because _needSave is true.
        /// </summary>
        private void ShowInfoDialog() {
            if (_infoDialog == null)
                _infoDialog = new InfoDialog();

            _infoDialog.SkinInfo = _skinInfo;
            if (_infoDialog.ShowDialog() == DialogResult.OK) {
                _skinInfo = _infoDialog.SkinInfo;
                _needSave = true;
                _fhm.ChangeDefinition(SkinDefinition.GetByName(_skinInfo.Definition));
                SetFormTitle();
            }
        }

        /// <summary>
        /// Yes always goes through Save As, even when a file name is known, and cancelling that
        /// dialog becomes Cancel. No means discard the changes. An exception from SaveSkin goes on
        /// to the caller.
        /// </summary>
        private DialogResult ShowNeedSaveDialog() {
            DialogResult result = MessageBox.Show("Do you want to save changes?",
                 "SkinEditor",
                 MessageBoxButtons.YesNoCancel,
                 MessageBoxIcon.Question,
                 MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes) {
                if (saveasFileDialog.ShowDialog() == DialogResult.OK) {
                    _skinFileName = saveasFileDialog.FileName;
                    SaveSkin(_skinFileName);
                }
                else {
                    return DialogResult.Cancel;
                }
            }
            return result;
        }

        /// <summary>
        /// Only Cancel stops here; both Yes (after saving) and No go on to create the new skin.
        /// </summary>
        private void ShowNewSkin() {
            if (_needSave) {
                DialogResult result = ShowNeedSaveDialog();
                if (result == DialogResult.Cancel) {
                    return;
                }
            }
            NewSkin();
        }

        private void ShowOpenApplication() {
            if (_needSave) {
                DialogResult result = ShowNeedSaveDialog();
                if (result == DialogResult.Cancel) {
                    return;
                }
            }

            if (openApplicationDialog.ShowDialog() == DialogResult.OK) {
                OpenApplication(openApplicationDialog.FileName);
            }
        }

        private void ShowOpenSkin() {
            if (_needSave) {
                DialogResult result = ShowNeedSaveDialog();
                if (result == DialogResult.Cancel) {
                    return;
                }
            }
            if (openSkinFileDialog.ShowDialog() == DialogResult.OK) {
                OpenSkin(openSkinFileDialog.FileName);
            }
        }

        /// <summary>
        /// The dialog gets the current _lastSaveNode each time, because every save or load changes
        /// it.
        /// </summary>
        private void ShowUndoDialog() {
            if (_undoDialog == null)
                _undoDialog = new UndoDialog(_fhm);

            _undoDialog.LastSaveNode = _lastSaveNode;
            _undoDialog.ShowDialog();
        }

        /// <summary>
        /// The name is reset only after a successful save, so the next Save As dialog starts empty.
        /// </summary>
        private void ShowSaveDialog() {
            if (saveasFileDialog.ShowDialog() == DialogResult.OK) {
                SaveSkin(saveasFileDialog.FileName);
                saveasFileDialog.FileName = "";
            }
        }

        /// <summary>
        /// Created once with the manager; the host comes from the selected tab's Tag.
        /// </summary>
        private void ShowSaveScreenshotDialog() {
            if (_screenshotDialog == null) {
                _screenshotDialog = new ScreenshotDialog();
                _screenshotDialog.Manager = _fhm;
            }
            _screenshotDialog.SelectedFormHost = (FormHost)tabControl.SelectedTab.Tag;
            _screenshotDialog.ShowDialog();
        }

        /// <summary>
        /// One Image is shared by all tabs. It becomes the background of the second child of each
        /// page's first control, wherever that child exists. Only the selected tab is refreshed
        /// here; the others repaint when they are shown.
        /// </summary>
        private void ShowLoadTVScreenshotDialog() {
            if (loadTVScreenshotDialog.ShowDialog() == DialogResult.OK) {
                Image image = Image.FromFile(loadTVScreenshotDialog.FileName);
                foreach (TabPage tabPage in tabControl.TabPages) {
                    if (tabPage.Controls.Count > 0 && tabPage.Controls[0].Controls.Count >= 2) {
                        tabPage.Controls[0].Controls[1].BackgroundImage = image;
                    }
                }
                // The image loaded before is in no tab now; disposing it releases its file.
                if (_tvScreenshot != null) _tvScreenshot.Dispose();
                _tvScreenshot = image;
                if (tabControl.SelectedTab != null) {
                    tabControl.SelectedTab.Refresh();
                }
            }
        }

        /// <summary>
        /// The tab's Tag holds the FormHost, which the rest of the form reads back through
        /// SelectedTab.Tag or TabPages[i].Tag. The PageControl is placed in the tab before Added()
        /// is called.
        /// </summary>
        private void AddEditForms(FormHost formHost) {
            TabPage tabPage = new TabPage(formHost.FormName);
            tabPage.Tag = formHost;
            tabPage.BackColor = Color.White;
            tabPage.UseVisualStyleBackColor = false;
            tabControl.TabPages.Add(tabPage);

            PageControl pageControl = formHost.PageControl;
            pageControl.Parent = tabPage;
            pageControl.Added();
        }

        private void BeginLongAction() {
            this.Cursor = Cursors.WaitCursor;
            _canClose = false;
        }

        /// <summary>
        /// With multi mode off, or an application with one form, the result is always the main form
        /// in GUI mode. Otherwise the dialog picks GUI or OSD and GetForms returns the forms of
        /// that kind. Returns null when the dialog is cancelled.
        /// </summary>
        private SkinForm[] ChooseForms() {
            if (!_multyMode) {
                _isOSDMode = false;
                return new SkinForm[] { _appInfo.MainForm };
            }
            if (_appInfo.AllForms.Length == 1) {
                _isOSDMode = false;
                return new SkinForm[] { _appInfo.MainForm };
            }
            if (_chooseFormDialog == null)
                _chooseFormDialog = new ChooseFormDialog();

            DialogResult result = _chooseFormDialog.ShowDialog();
            if (result == DialogResult.Cancel) return null;

            _isOSDMode = _chooseFormDialog.IsOSD;
            return _appInfo.GetForms(_isOSDMode);
        }

        private void CreateScreenShot() {
            // An application opened with no skin made has no tab.
            if (tabControl.TabCount == 0) return;
            // The shot is always taken from the first tab's host, at 256x196 pixels.
            FormHost formHost = (FormHost)tabControl.TabPages[0].Tag;
            _skinInfo.ScreenShot = formHost.GetScreenShot(new Size(SCREENSHOT_WIDTH, SCREENSHOT_HEIGHT));
        }

        /// <summary>
        /// Adds one tab per host in order, then selects the component that the first tab's host has
        /// selected; an empty array leaves no TabPages[0] to read.
        /// </summary>
        private void EditForms(FormHost[] formHostes) {
            tabControl.TabPages.Clear();
            foreach (FormHost formHost in formHostes) {
                AddEditForms(formHost);
            }
            FormHost selectedFormHost = (FormHost)tabControl.TabPages[0].Tag;
            _fhm.Select(selectedFormHost.SelectedComponentHost);
        }

        private void EndLongAction() {
            _canClose = true;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Null when there is no tab or no selected tab.
        /// </summary>
        private FormHost GetCurrentFormHost() {
            if (tabControl.TabCount <= 0 || tabControl.SelectedTab == null) {
                return null;
            }
            return (FormHost)tabControl.SelectedTab.Tag;
        }

        private ComponentHost GetSelectedTreeComponent() {
            ComponentHost selectedComponent = null;
            if (treeView.SelectedNode != null) {
                // Each tree node's Tag holds its ComponentHost.
                selectedComponent = (ComponentHost)treeView.SelectedNode.Tag;
            }
            return selectedComponent;
        }

        /// <summary>
        /// A new OSD skin starts with the Default definition and a GUI skin with Undefined.
        /// </summary>
        private void SelectDefaultDefinition() {
            if (_isOSDMode) {
                _fhm.ChangeDefinition(SkinDefinition.Default);
            }
            else {
                _fhm.ChangeDefinition(SkinDefinition.Undefined);
            }
        }

        /// <summary>
        /// Recomputes every file, edit, view and tools item from _mode, the undo state, the
        /// selected tree node and that node's form host. Each top-level menu calls it when its
        /// drop-down opens, so the items are fresh whenever they are shown.
        /// </summary>
        private void SetEnables() {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost selectedFormHost = _fhm.GetFormHost(selectedComponent);

            openappFileMenuItem.Enabled = true;
            newFileMenuItem.Enabled = (_mode != ModeType.None);
            openFileMenuItem.Enabled = (_mode != ModeType.None);
            saveFileMenuItem.Enabled = (_mode != ModeType.None);
            saveasFileMenuItem.Enabled = (_mode != ModeType.None);
            savescreenshotFileMenuItem.Enabled = _mode == ModeType.NewSkin || _mode == ModeType.OpenedSkin;
            infoFileMenuItem.Enabled = _mode == ModeType.NewSkin || _mode == ModeType.OpenedSkin;

            bool skinMode = _mode == ModeType.NewSkin || _mode == ModeType.OpenedSkin;

            // editMenuItem
            undoEditMenuItem.Enabled = skinMode && _fhm.UndoTree.CanUndo;
            redoEditMenuItem.Enabled = skinMode && _fhm.UndoTree.CanRedo;
            viewEditMenuItem.Enabled = skinMode;

            copyEditMenuItem.Enabled = selectedComponent != null && selectedComponent.CanCopyProperties;
            // Apply also needs a property set that the host has copied before.
            applyEditMenuItem.Enabled = selectedComponent != null && selectedComponent.CanApplyProperties
                 && selectedFormHost.CopiedProperties != null;
            editcopiedEditMenuItem.Enabled = selectedFormHost != null && selectedFormHost.CopiedProperties != null;

            if (selectedComponent != null) {
                // The Add Component submenu is rebuilt from the manager on each call, and each new
                // item gets addMenuItem_Click.
                ToolStripMenuItem[] addItems = _fhm.CreateAddItems(selectedComponent);
                addEditMenuItem.DropDownItems.Clear();
                foreach (ToolStripMenuItem addItem in addItems) {
                    addItem.Click += new EventHandler(addMenuItem_Click);
                    addEditMenuItem.DropDownItems.Add(addItem);
                }
                addEditMenuItem.Enabled = true;
            }
            else {
                addEditMenuItem.Enabled = false;
            }
            cutEditMenuItem.Enabled = selectedComponent != null && selectedComponent.CanCut;
            cancelcutEditMenuItem.Enabled = selectedFormHost != null && selectedFormHost.CutComponent != null;
            // Paste needs a cut component on the same host and the selected component's consent
            // through CanPaste.
            pasteEditMenuItem.Enabled = selectedComponent != null &&
                 selectedFormHost.CutComponent != null &&
                 selectedComponent.CanPaste(selectedFormHost.CutComponent);
            // _canDelete keeps Delete disabled during label or property editing, whatever the
            // component allows.
            deleteEditMenuItem.Enabled = _canDelete && selectedComponent != null && selectedComponent.CanDelete;

            closeformsViewMenuItem.Enabled = _mode == ModeType.NewSkin || _mode == ModeType.OpenedSkin;
            findViewMenuItem.Enabled = _mode == ModeType.NewSkin || _mode == ModeType.OpenedSkin;
            // Depends only on a selected tab, not on _mode.
            testformViewMenuItem.Enabled = tabControl.TabCount > 0 && tabControl.SelectedTab != null;

            exportToolsMenuItem.Enabled = _mode == ModeType.NewSkin || _mode == ModeType.OpenedSkin;
            importToolsMenuItem.Enabled = _mode == ModeType.NewSkin || _mode == ModeType.OpenedSkin;
        }

        /// <summary>
        /// For example, with assembly name SkinEditor, file C:\s\a.xsosd, OSD mode and a dirty
        /// skin, the title is "SkinEditor (C:\s\a.xsosd)", then a space and the definition name,
        /// then " *". Without a file name there is neither a path nor a star.
        /// </summary>
        private void SetFormTitle() {
            string title = Assembly.GetExecutingAssembly().GetName().Name + ' ';
            if (_lastOpenedFile != null && _lastOpenedFile != "") {
                title += "(" + _lastOpenedFile + ")";
            }
            if (_isOSDMode) {
                title += ' ' + _fhm.Definition.Name;
            }
            if (_lastOpenedFile != null && _lastOpenedFile != "" && _needSave) {
                title += " *";
            }
            this.Text = title;

            // Remember the undo node that matches the saved or freshly loaded state. UndoTree_Done
            // compares against it, so undoing back to this node clears the dirty mark again.
            // Callers must reset _needSave before calling this method, or the node is not
            // recorded.
            if (!_needSave) {
                _lastSaveNode = _fhm.UndoTree.CurrentNode;
            }
        }

        /// <summary>
        /// In OSD mode the pattern is *.xsosd for Undefined, or *.&lt;lower-case definition
        /// name&gt;.xsosd. A definition named Wide gives "OSD Skins (*.wide.xsosd)|*.wide.xsosd",
        /// which the save dialog handles because it supports multi-dotted extensions.
        /// </summary>
        private void SetSaveExt() {
            if (_isOSDMode) {
                string ext = "*";
                if (_fhm.Definition != SkinDefinition.Undefined) {
                    ext += "." + _fhm.Definition.Name.ToLower();
                }
                ext += ".xsosd";
                string desc = "OSD Skins (" + ext + ")";

                saveasFileDialog.Filter = desc + "|" + ext;
            }
            else {
                saveasFileDialog.Filter = "GUI Skins (*.xskin)|*.xskin";
            }
        }

        /// <summary>
        /// Does nothing when there is no SkinInfo.
        /// </summary>
        private void SetSkinInfoMode() {
            if (_skinInfo != null) {
                if (_isOSDMode) {
                    _skinInfo.Mode = MainForm.SKINMODE_OSD;
                }
                else {
                    _skinInfo.Mode = MainForm.SKINMODE_GUI;
                }
            }
        }

        /// <summary>
        /// Disables both delete items at once, because they are otherwise recomputed only when a
        /// menu opens.
        /// </summary>
        private void StartCantDelete() {
            _canDelete = false;
            deleteEditMenuItem.Enabled = false;
            deleteTreeMenuItem.Enabled = false;
        }

        /// <summary>
        /// Restores both items from the selected component's CanDelete. With no component selected
        /// they stay disabled until SetEnables or the tree menu's Opening recomputes them.
        /// </summary>
        private void StopCantDelete() {
            _canDelete = true;
            ComponentHost component = GetSelectedTreeComponent();
            if (component != null && component.Component != null) {
                deleteEditMenuItem.Enabled = component.CanDelete;
                deleteTreeMenuItem.Enabled = component.CanDelete;
            }
        }

        /// <summary>
        /// Closes every test form shown before, then shows the one for the selected tab.
        /// </summary>
        private void TestCurrentForm() {
            _fhm.CloseAllTestForm();

            FormHost formHost = (FormHost)tabControl.SelectedTab.Tag;
            formHost.ShowTestForm();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// During a long action the close is always cancelled. A dirty skin asks first, and Cancel,
        /// or a cancelled Save As, keeps the window open. The test forms are closed in every case,
        /// even when the close is cancelled.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            if (!_canClose) {
                e.Cancel = true;
            }
            else if (_needSave) {
                DialogResult result = ShowNeedSaveDialog();
                if (result == DialogResult.Cancel) {
                    e.Cancel = true;
                }
            }
            _fhm.CloseAllTestForm();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Opens DefaultSkinAppInfo if it is set; an exception there ends OnLoad silently and skips
        /// the command line. Then the argument after one containing "skineditor.exe" is taken as a
        /// skin file. "SkinEditor.exe C:\s\a.xskin" opens that path, and "SkinEditor.exe a.xsosd"
        /// opens "Skins/a.xsosd" relative to the current directory.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            if (DefaultSkinAppInfo != null) {
                BeginLongAction();
                try {
                    OpenApplication(DefaultSkinAppInfo);
                }
                catch {
                    return;
                }
                finally {
                    EndLongAction();
                }
            }
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 0; i < args.Length; i++) {
                string arg = args[i].ToLower();
                // SkinEditor.exe {SkinFile} open
                if (arg.Contains("skineditor.exe")) {
                    i++;
                    if (i >= args.Length) {
                        break;
                    }
                    string skinfilename = args[i];
                    // Any \ or / in the argument counts as a full path.
                    string[] skinfilenames = skinfilename.Split('\\', '/');
                    bool isFullpath = false;
                    if (skinfilenames.Length > 1) {
                        isFullpath = true;
                    }
                    string skinfile = skinfilenames[skinfilenames.Length - 1];
                    string[] exts = skinfile.Split('.');
                    // Compared on the original, not lower-cased, argument, so "A.XSKIN" is not
                    // opened; any other extension stops the scan.
                    if (exts[exts.Length - 1] == "xskin" || exts[exts.Length - 1] == "xsosd") {
                        if (isFullpath) {
                            OpenSkin(skinfilename);
                            return;
                        }
                        OpenSkin("Skins/" + skinfile);
                        return;
                    }
                    break;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The OSD save filter contains the definition name, so it must follow definition changes.
        /// </summary>
        private void FormHostManager_DefinitionChanged(object sender, EventArgs e) {
            SetSaveExt();
        }

        /// <summary>
        /// Marks the skin dirty, then updates the title and the menu items.
        /// </summary>
        private void FormHostManager_NeedSave(object sender, EventArgs e) {
            _needSave = true;
            SetFormTitle();
            SetEnables();
        }

        /// <summary>
        /// Switches to the tab whose host contains the newly selected component. The tab's handler
        /// is detached during the switch so that it does not call _fhm.Select again and re-enter
        /// the selection. Nothing happens when that tab is already selected.
        /// </summary>
        private void FormHostManager_SelectedChanged(object sender, SelectedChangedEventArgs e) {
            foreach (TabPage tabPage in tabControl.TabPages) {
                FormHost formHost = (FormHost)tabPage.Tag;
                if (formHost.ContainsComponentHost(e.ComponentHost)) {
                    if (tabControl.SelectedTab == tabPage) {
                        break;
                    }
                    tabControl.SelectedIndexChanged -= new EventHandler(tabControl_SelectedIndexChanged);
                    tabControl.SelectedTab = tabPage;
                    tabControl.SelectedIndexChanged += new EventHandler(tabControl_SelectedIndexChanged);
                    break;
                }
            }
        }
        
        /// <summary>
        /// The skin is dirty exactly when the current node differs from the last saved one. Saved
        /// at node N, one action moves to a new node and the skin is dirty; an undo back to N makes
        /// it clean again.
        /// </summary>
        private void UndoTree_Done(object sender, DoneEventArgs e) {
            if (_fhm.UndoTree.CurrentNode == _lastSaveNode) {
                _needSave = false;
                SetFormTitle();
            }
            else {
                _needSave = true;
                SetFormTitle();
            }
        }

        /// <summary>
        /// Shows the full type name of the component picked in the combo box, or clears the text
        /// box when none is picked.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e) {
            if (comboBox.SelectedItem != null) {
                ComponentHost ch = (ComponentHost)comboBox.SelectedItem;
                FormHost formHost = _fhm.GetFormHost(ch);

                typeTextBox.Text = ch.Type.FullName;
            }
            else {
                typeTextBox.Text = "";
            }
        }

        /// <summary>
        /// On a tab switch, selects the host's remembered component through the manager, focuses
        /// the first child of the page's control and refreshes the host. ActiveControl is saved and
        /// restored so that keyboard focus stays where the user had it.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e) {
            Control control = this.ActiveControl;
            TabPage selectedTabPage = tabControl.SelectedTab;
            if (selectedTabPage != null) {
                FormHost formHost = (FormHost)selectedTabPage.Tag;
                if (formHost != null && formHost.SelectedComponentHost != null) {
                    _fhm.Select(formHost.SelectedComponentHost);
                    selectedTabPage.Controls[0].Controls[0].Focus();
                    formHost.Refresh();
                }
            }
            this.ActiveControl = control;
        }

        /// <summary>
        /// Right-clicking a node also selects it, so the context menu acts on the clicked node.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e) {
            treeView.SelectedNode = e.Node;
        }

        /// <summary>
        /// The clicked item's Tag is read as the type to create. The new child goes under the
        /// selected component at (0,0) with a size of 50x50.
        /// </summary>
        private void addMenuItem_Click(object sender, EventArgs e) {
            Type componetType = (Type)((ToolStripMenuItem)sender).Tag;
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            Control component = (Control)selectedComponent.Component;
            Point childLocation = new Point(0, 0);
            formHost.AddComponent(selectedComponent, componetType, childLocation, new Size(50, 50));
        }

        /// <summary>
        /// e.Label is null when the edit ends with no new text. A name used by another component is
        /// refused, and so is an empty name; otherwise the host renames the component. Every branch
        /// calls StopCantDelete to end the lock that BeforeLabelEdit started.
        /// </summary>
        private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e) {
            ComponentHost component = (ComponentHost)e.Node.Tag;
            FormHost formHost = _fhm.GetFormHost(component);
            if (formHost.ExistName(e.Label) && component.Name != e.Label) {
                MessageBox.Show("Component '" + e.Label + "' already exist.", "SkinEditor");
                e.CancelEdit = true;
                StopCantDelete();
            }
            else if (e.Label == "") {
                e.CancelEdit = true;
                StopCantDelete();
            }
            else {
                if (e.Label != null) {
                    formHost.Rename(component, e.Label);
                }
                StopCantDelete();
            }
        }

        /// <summary>
        /// Cancels editing for components that cannot be renamed; otherwise locks Delete so the key
        /// edits the label text.
        /// </summary>
        private void treeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e) {
            ComponentHost component = (ComponentHost)e.Node.Tag;
            e.CancelEdit = !component.CanRename;
            if (component.CanRename) {
                StartCantDelete();
            }
        }

        #region Menu items events

        #region FileMenuItem events

        private void fileMenuItem_DropDownOpening(object sender, EventArgs e) {
            SetEnables();
        }

        private void openappFileMenuItem_Click(object sender, EventArgs e) {
            ShowOpenApplication();
        }

        private void newFileMenuItem_Click(object sender, EventArgs e) {
            ShowNewSkin();
        }

        private void openFileMenuItem_Click(object sender, EventArgs e) {
            ShowOpenSkin();
        }

        /// <summary>
        /// Without a known file name, Save acts as Save As.
        /// </summary>
        private void saveFileMenuItem_Click(object sender, EventArgs e) {
            if (_skinFileName == null || _skinFileName == String.Empty) {
                ShowSaveDialog();
            }
            else {
                SaveSkin(_skinFileName);
            }
        }

        private void saveasFileMenuItem_Click(object sender, EventArgs e) {
            ShowSaveDialog();
        }

        private void savescreenshotFileMenuItem_Click(object sender, EventArgs e) {
            ShowSaveScreenshotDialog();
        }

        private void infoFileMenuItem_Click(object sender, EventArgs e) {
            ShowInfoDialog();
        }

        #endregion

        #region EditMenuItem events

        private void editMenuItem_DropDownOpening(object sender, EventArgs e) {
            SetEnables();
        }

        private void undoEditMenuItem_Click(object sender, EventArgs e) {
            Undo();
        }

        private void redoEditMenuItem_Click(object sender, EventArgs e) {
            Redo();
        }

        private void viewEditMenuItem_Click(object sender, EventArgs e) {
            ShowUndoDialog();
        }

        private void copyEditMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.CopyProperties(selectedComponent);
        }

        private void applyEditMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.ApplyProperties(selectedComponent);
        }

        private void editcopiedEditMenuItem_Click(object sender, EventArgs e) {
            ShowEditCopiedProperties();
        }

        private void cutEditMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.Cut(selectedComponent);
        }

        private void cancelcutEditMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            // Passing null to Cut clears the host's cut component.
            formHost.Cut(null);
        }

        private void pasteEditMenuItem_Click(object sender, EventArgs e) {
            Paste();
        }

        private void deleteEditMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.Delete(selectedComponent);
        }

        #endregion

        #region ViewMenuItem events

        private void viewMenuItem_DropDownOpening(object sender, EventArgs e) {
            SetEnables();
        }

        private void testformViewMenuItem_Click(object sender, EventArgs e) {
            TestCurrentForm();
        }

        private void closeformsViewMenuItem_Click(object sender, EventArgs e) {
            _fhm.CloseAllTestForm();
        }

        private void findViewMenuItem_Click(object sender, EventArgs e) {
            ShowFindComponent();
        }

        private void definitionItem_CheckedChanged(object sender, EventArgs e) {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            SkinDefinition newDefinition = (SkinDefinition)menuItem.Tag;
        }

        /// <summary>
        /// Refreshes only the selected tab's host, and does nothing when no tab is selected.
        /// </summary>
        private void refreshMenuItem_Click(object sender, EventArgs e) {
            if (tabControl.SelectedTab == null) return;
            FormHost formHost = (FormHost)tabControl.SelectedTab.Tag;
            formHost.Refresh();
        }

        private void loadTVScreenshotMenuItem_Click(object sender, EventArgs e) {
            ShowLoadTVScreenshotDialog();
        }

        #endregion

        #region ToolsMenuItem events

        private void toolsMenuItem_DropDownOpening(object sender, EventArgs e) {
            SetEnables();
        }

        private void exportToolsMenuItem_Click(object sender, EventArgs e) {
            ExportToFolder();
        }

        private void importToolsMenuItem_Click(object sender, EventArgs e) {
            ImportFromFolder();
        }

        #endregion

        #region HelpMenuItem events

        private void abouteHelpMenuItem_Click(object sender, EventArgs e) {
            ShowAboutBox();
        }

        #endregion

        #endregion

        #region TreeContextMenu events

        /// <summary>
        /// Applies the same rules as SetEnables, plus bring to front, send to back, rename and
        /// restore. Paste passes the cut component, possibly null, to CanPaste without checking it
        /// here.
        /// </summary>
        private void treeContextMenu_Opening(object sender, CancelEventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost selectedFormHost = _fhm.GetFormHost(selectedComponent);

            tofrontTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanBringToFront;
            tobackTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanSendToBack;
            copypropTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanCopyProperties;
            applypropTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanApplyProperties
                 && selectedFormHost.CopiedProperties != null;
            renameTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanRename;

            if (selectedComponent != null) {
                ToolStripMenuItem[] addItems = _fhm.CreateAddItems(selectedComponent);
                addTreeMenuItem.DropDownItems.Clear();
                foreach (ToolStripMenuItem addItem in addItems) {
                    addItem.Click += new EventHandler(addMenuItem_Click);
                    addTreeMenuItem.DropDownItems.Add(addItem);
                }
                addTreeMenuItem.Enabled = true;
            }
            else {
                addTreeMenuItem.Enabled = false;
            }


            cutTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanCut;
            pasteTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanPaste(selectedFormHost.CutComponent);
            deleteTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanDelete;
            restoreTreeMenuItem.Enabled = selectedComponent != null && selectedComponent.CanRestore;
        }

        private void tofrontTreeMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost selectedFormHost = _fhm.GetFormHost(selectedComponent);
            selectedFormHost.BringToFront(selectedComponent);
        }

        private void tobackTreeMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost selectedFormHost = _fhm.GetFormHost(selectedComponent);
            selectedFormHost.SendToBack(selectedComponent);
        }

        private void copypropTreeMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.CopyProperties(selectedComponent);
        }

        private void applypropTreeMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.ApplyProperties(selectedComponent);
        }

        /// <summary>
        /// BeginEdit raises BeforeLabelEdit, which still cancels for components that cannot be
        /// renamed.
        /// </summary>
        private void renameTreeMenuItem_Click(object sender, EventArgs e) {
            treeView.SelectedNode.BeginEdit();
        }

        private void cutTreeMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.Cut(selectedComponent);
        }

        private void pasteTreeMenuItem_Click(object sender, EventArgs e) {
            Paste();
        }

        private void deleteTreeMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.Delete(selectedComponent);
        }

        private void restoreTreeMenuItem_Click(object sender, EventArgs e) {
            ComponentHost selectedComponent = GetSelectedTreeComponent();
            FormHost formHost = _fhm.GetFormHost(selectedComponent);
            formHost.Restore(selectedComponent);
        }

        #endregion

        #region PropertyContextMenu events

        /// <summary>
        /// Reset is enabled only for a grid item that has a descriptor and a parent, and whose
        /// descriptor can reset the value on the parent item's value.
        /// </summary>
        private void propertyContextMenu_Opening(object sender, CancelEventArgs e) {
            GridItem selectedItem = propertyGrid.SelectedGridItem;
            if (selectedItem == null || selectedItem.PropertyDescriptor == null || selectedItem.Parent == null) {
                resetPropertyToolStripMenuItem.Enabled = false;
                return;
            }
            PropertyDescriptor pd = propertyGrid.SelectedGridItem.PropertyDescriptor;
            object parent = propertyGrid.SelectedGridItem.Parent.Value;
            resetPropertyToolStripMenuItem.Enabled = pd.CanResetValue(parent);
        }

        private void resetPropertyToolStripMenuItem_Click(object sender, EventArgs e) {
            _fhm.ResetSelectedProperty();
        }

        /// <summary>
        /// While the grid has focus, Delete edits grid text instead of removing the selected
        /// component.
        /// </summary>
        private void propertyGrid_Enter(object sender, EventArgs e) {
            StartCantDelete();
        }

        private void propertyGrid_Leave(object sender, EventArgs e) {
            StopCantDelete();
        }

        #endregion

        #endregion


        /// <summary>
        /// Disposes the container that owns the context menus InitializeComponent created with it.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// The editor's mode: None at start, OpenedApplication with no skin, OpenedSkin after
        /// loading a skin file, NewSkin after New skin.
        /// </summary>
        private enum ModeType {
            None,
            OpenedApplication,
            OpenedSkin,
            NewSkin
        }
    }

}
