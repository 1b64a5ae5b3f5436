/*
 * Drives the skin editor's UI from xUnit tests. Every Run body is queued onto one background STA
 * thread, which creates MainForm through the program's private factory, shows it, runs the body
 * and then disposes every open form. Modal dialogs block that same thread, so answers must be
 * registered beforehand with OnDialog. OnDialog's WinForms timer ticks inside the dialog's own
 * message loop and finds the dialog among Application.OpenForms. Get, Set and Call reach private
 * fields and methods through reflection, and the file-dialog and message-box helpers use them to
 * fill in and press Mono's dialog controls. WindowTitles asks the X server for window titles so
 * tests can see other processes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DaldeRix.SkinEditor;

namespace Tests.SkinEditor
{
    /// <summary>
    /// Runs WinForms test bodies on one STA thread, starts MainForm as Program.Main does, and answers its modal dialogs.
    /// </summary>
    static class Editor
    {
        /// <summary>
        /// Work items for the UI thread. The single consumer runs them in order, so Run calls from
        /// parallel tests are serialized and never touch WinForms at the same time.
        /// </summary>
        static readonly BlockingCollection<Action> g_Queue = new BlockingCollection<Action>();

        /// <summary>
        /// Runs once, on first use of Editor. WinForms forms and common dialogs need a
        /// single-threaded apartment. The thread is a background thread so the test run can exit
        /// while it waits on an empty queue.
        /// </summary>
        static Editor()
        {
            // GetConsumingEnumerable blocks while the queue is empty and is never completed, so
            // this loop lasts for the process's lifetime. An exception escaping an action would
            // end it, which is why Run's action catches the body's exceptions.
            Thread thread = new Thread(delegate () { foreach (Action action in g_Queue.GetConsumingEnumerable()) action(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Blocks the calling test thread until the queued action finishes or 60 seconds pass. It
        /// then rethrows any body exception, wrapped so the original stays as InnerException.
        /// </summary>
        public static void Run(Action<MainForm> body)
        {
            Exception error = null;
            // Signalled in the action's finally, so the wait ends whether the body passed or
            // threw.
            ManualResetEvent done = new ManualResetEvent(false);
            g_Queue.Add(delegate
            {
                MainForm form = null;
                try
                {
                    // Builds the form the way the program's entry point does, through its
                    // non-public static CreateMainForm; Invoke gets null because the method is
                    // static.
                    form = (MainForm)typeof(MainForm).Assembly.GetType("DaldeRix.SkinEditor.Program")
                        .GetMethod("CreateMainForm", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                    form.Show();
                    // Lets the form's load and first layout messages run before the body inspects
                    // it.
                    Application.DoEvents();
                    body(form);
                }
                catch (Exception ex) { error = ex; }
                finally
                {
                    // Clears the form's _needSave field before Close, so closing does not depend
                    // on unsaved edits the body left behind.
                    if (form != null) { Set(form, "_needSave", false); form.Close(); form.Dispose(); }
                    // Copies the sequence first, because disposing a form removes it from
                    // Application.OpenForms while it is being enumerated. This also clears dialogs
                    // the body left open, so the next Run starts with none.
                    foreach (Form open in new List<Form>(OpenForms())) open.Dispose();
                    done.Set();
                }
            });
            // A timeout usually means the thread is stuck in an unanswered modal loop. The message
            // lists each open form's type, title and either its message-box text or its first
            // control's text. The queued action is not cancelled, so later Run calls wait behind
            // it.
            if (!done.WaitOne(TimeSpan.FromSeconds(60))) throw new TimeoutException("UI test did not finish; open: "
                + string.Join(", ", new List<Form>(OpenForms()).ConvertAll(f => f.GetType().Name + " '" + f.Text + "' " + (f.GetType().Name == "MessageBoxForm" ? Get(f, "msgbox_text") : f.Controls.Count > 0 ? f.Controls[0].Text : ""))));
            if (error != null) throw new Exception("UI test failed", error);
        }

        /// <summary>
        /// Yields lazily from the live collection, so callers that dispose forms must copy the
        /// result first.
        /// </summary>
        static IEnumerable<Form> OpenForms()
        {
            foreach (Form f in Application.OpenForms) yield return f;
        }

        /// <summary>
        /// The next modal form that matches is answered by act (which sets its DialogResult or closes it).
        /// </summary>
        public static void OnDialog(Func<Form, bool> match, Action<Form> act)
        {
            // Must be called on the UI thread, inside a Run body, before the action that opens the
            // dialog. A WinForms timer's Tick runs in whatever message loop is pumping, including
            // a modal ShowDialog loop, so the handler sees the dialog while it is up.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 20;
            timer.Tick += delegate
            {
                foreach (Form f in OpenForms())
                {
                    // Only visible modal forms count, so the main form and dialogs not yet shown
                    // are skipped. The first match in OpenForms order wins.
                    if (f.Visible && f.Modal && match(f))
                    {
                        // The timer is stopped before act, so one registration answers exactly one
                        // dialog, even if act pumps messages or opens another dialog.
                        timer.Stop();
                        timer.Dispose();
                        act(f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        public static void OnDialog<T>(Action<T> act) where T : Form
        {
            // Matches with is, so forms derived from T are answered too.
            OnDialog(delegate (Form f) { return f is T; }, delegate (Form f) { act((T)f); });
        }

        public static object Get(object o, string name)
        {
            // Walks up the base types because a private field declared on a base class is not
            // returned by GetField on a derived type. The field nearest the runtime type wins.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null) return field.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static T Get<T>(object o, string name) { return (T)Get(o, name); }

        public static void Set(object o, string name, object value)
        {
            // Unlike Get, this looks only at non-public fields declared on the runtime type. Any
            // other name yields a null FieldInfo, so SetValue throws NullReferenceException.
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
        }

        public static object Call(object o, string name, params object[] args)
        {
            try
            {
                // Takes the first method with the name and argument count whose first parameter
                // accepts args[0]. Only the first argument is checked, and a null first argument
                // matches any overload of that arity. For example, Call(form, "SaveSkin", path)
                // needs a one-parameter SaveSkin that accepts a string. Exceptions thrown inside
                // the method are rethrown unwrapped with their original stack, so tests can assert
                // on them directly.
                foreach (MethodInfo m in o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    if (m.Name == name && m.GetParameters().Length == args.Length
                        && (args.Length == 0 || args[0] == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])))
                        return m.Invoke(o, args);
            }
            catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            // Reached only when no method matched.
            throw new MissingMethodException(o.GetType().Name, name);
        }

        /// <summary>
        /// Clicks a menu item of MainForm after its menu's enabled states are set, as opening the menu does.
        /// </summary>
        public static void Click(MainForm form, string item)
        {
            // Refreshes the menu items' enabled states first. PerformClick does nothing on a
            // disabled item, so this throws instead of passing silently.
            Call(form, "SetEnables");
            ToolStripMenuItem menuItem = Get<ToolStripMenuItem>(form, item);
            if (!menuItem.Enabled) throw new InvalidOperationException(item + " is disabled");
            menuItem.PerformClick();
            // PerformClick returns only after any modal dialog it opened has closed, so the
            // dialog's answer must already be registered. DoEvents then pumps what the click
            // queued.
            Application.DoEvents();
        }

        /// <summary>
        /// New skin through File > New and the form choice.
        /// </summary>
        public static void NewSkin(MainForm form, bool osd)
        {
            // Registered before the click because the choice dialog is modal. IsOSD selects which
            // set of forms the new skin hosts.
            OnDialog<ChooseFormDialog>(delegate (ChooseFormDialog d) { d.IsOSD = osd; d.DialogResult = DialogResult.OK; });
            Click(form, "newFileMenuItem");
        }

        /// <summary>
        /// Answers the next showing of the form's file dialog (Mono's own dialog form) with the path.
        /// </summary>
        public static void OnFileDialog(Form form, string dialog, string path)
        {
            // The dialog parameter is the name of the form's private FileDialog field.
            FileDialog fileDialog = Get<FileDialog>(form, dialog);
            // Mono's dialog starts in the folder it used last, which a fresh machine may not have.
            fileDialog.InitialDirectory = Path.GetDirectoryName(path);
            // Mono's FileDialog keeps its own Form in a private field named form. Matching that
            // exact instance leaves other modal forms alone.
            OnDialog(f => f == Get(fileDialog, "form"), f =>
            {
                // Typing the full path into the name box and pressing the open/save button lets
                // the dialog close itself as it does for a user.
                Get<ComboBox>(fileDialog, "fileNameComboBox").Text = path;
                Get<Button>(fileDialog, "openSaveButton").PerformClick();
            });
        }

        /// <summary>
        /// Answers the next showing of MainForm's folder dialog with the folder.
        /// </summary>
        public static void OnFolderDialog(MainForm form, string dir)
        {
            FolderBrowserDialog folderDialog = Get<FolderBrowserDialog>(form, "folderBrowserDialog");
            // Writes selectedPath directly and sets DialogResult, skipping the folder tree.
            OnDialog(f => f == Get(folderDialog, "form"), f => { Set(folderDialog, "selectedPath", dir); f.DialogResult = DialogResult.OK; });
        }

        /// <summary>
        /// Closes the next message box and gives its text.
        /// </summary>
        public static void OnMessageBox(Action<string> text)
        {
            // Matched by type name rather than by type.
            OnDialog(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                text((string)Get(f, "msgbox_text"));
                // Presses OK, or No on a yes/no question, so a question is declined. First throws
                // if the box has neither button.
                f.Controls.OfType<Button>().First(b => b.Text == "OK" || b.Text == "No").PerformClick();
            });
        }

        public static string TempDir()
        {
            // A GUID name keeps folders of parallel tests apart; callers delete them.
            string dir = Path.Combine(Path.GetTempPath(), "skintest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The test assembly's folder, where the tests expect SkinEditor.exe and its Skins folder.
        /// </summary>
        public static string AppFolder { get { return Path.GetDirectoryName(typeof(Editor).Assembly.Location); } }

        /// <summary>
        /// These Xlib imports need an X display. WindowTitles uses them to read titles of windows
        /// owned by any process.
        /// </summary>
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] static extern int XQueryTree(IntPtr display, IntPtr w, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count);
        [DllImport("libX11.so.6")] static extern int XFetchName(IntPtr display, IntPtr w, out IntPtr name);
        [DllImport("libX11.so.6")] static extern int XFree(IntPtr data);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// The titles of the top-level windows on the display (of every process).
        /// </summary>
        public static List<string> WindowTitles()
        {
            List<string> titles = new List<string>();
            // A null name opens the display named by the DISPLAY environment variable.
            IntPtr display = XOpenDisplay(null);
            try
            {
                IntPtr root, parent, children;
                uint count;
                // Fills children with an Xlib-allocated array of the root's direct child window
                // ids, count entries long.
                XQueryTree(display, XDefaultRootWindow(display), out root, out parent, out children, out count);
                for (int i = 0; i < count; i++)
                {
                    IntPtr name;
                    // Window ids are pointer-sized, so entry i sits at offset i * IntPtr.Size. A
                    // window without a name returns zero or a null pointer and is skipped.
                    if (XFetchName(display, Marshal.ReadIntPtr(children, i * IntPtr.Size), out name) != 0 && name != IntPtr.Zero)
                    {
                        titles.Add(Marshal.PtrToStringAnsi(name));
                        // The Xlib string is copied into a managed string before it is freed.
                        XFree(name);
                    }
                }
                if (children != IntPtr.Zero) XFree(children);
            }
            finally { XCloseDisplay(display); }
            return titles;
        }
    }
}
