// Stand-in for a skinnable application, the kind of program the skin editor (001_DaldeRixSkinEditor) opens:
// a small WinForms program built on DaldeRix.Skins. Its main GUI form has skin controls; GetOtherForms gives one
// more GUI form (options) and one OSD form (channel banner). Started as `SkinApp.exe [skin file]`, it applies the
// skin (a file name alone is looked up in Skins/ beside the program).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DaldeRix.Skins;

[assembly: AssemblyMainSkinForm(typeof(SkinApp.MainForm))]
[assembly: SkinVersion("GUI", 1, 0)]
[assembly: SkinVersion("OSD", 1, 2)]

namespace SkinApp
{
    public class MainForm : SkinForm
    {
        private SkinMenuStrip skinMenuStrip1;
        private SkinToolStripMenuItem fileMenuItem;
        private SkinToolStripMenuItem optionsMenuItem;
        private SkinToolStripSeparator skinToolStripSeparator1;
        private SkinToolStripMenuItem exitMenuItem;
        private SkinToolStrip skinToolStrip1;
        private SkinToolStripButton playButton;
        private SkinPanel videoPanel;
        private SkinPanel controlPanel;
        private SkinButton playSkinButton;
        private SkinButton stopSkinButton;
        private SkinContextMenuStrip videoContextMenu;
        private SkinToolStripMenuItem fullScreenMenuItem;

        public MainForm()
        {
            skinMenuStrip1 = new SkinMenuStrip();
            fileMenuItem = new SkinToolStripMenuItem();
            optionsMenuItem = new SkinToolStripMenuItem();
            skinToolStripSeparator1 = new SkinToolStripSeparator();
            exitMenuItem = new SkinToolStripMenuItem();
            skinToolStrip1 = new SkinToolStrip();
            playButton = new SkinToolStripButton();
            videoPanel = new SkinPanel();
            controlPanel = new SkinPanel();
            playSkinButton = new SkinButton();
            stopSkinButton = new SkinButton();
            videoContextMenu = new SkinContextMenuStrip();
            fullScreenMenuItem = new SkinToolStripMenuItem();

            fileMenuItem.Name = "fileMenuItem";
            fileMenuItem.Text = "File";
            optionsMenuItem.Name = "optionsMenuItem";
            optionsMenuItem.Text = "Options...";
            optionsMenuItem.Click += delegate { if (!EditMode) new OptionsForm().ShowDialog(this); };
            skinToolStripSeparator1.Name = "skinToolStripSeparator1";
            exitMenuItem.Name = "exitMenuItem";
            exitMenuItem.Text = "Exit";
            exitMenuItem.Click += delegate { if (!EditMode) Close(); };
            fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { optionsMenuItem, skinToolStripSeparator1, exitMenuItem });
            skinMenuStrip1.Name = "skinMenuStrip1";
            skinMenuStrip1.Items.Add(fileMenuItem);
            playButton.Name = "playButton";
            playButton.Text = "Play";
            skinToolStrip1.Name = "skinToolStrip1";
            skinToolStrip1.Items.Add(playButton);
            videoPanel.Name = "videoPanel";
            videoPanel.BackColor = Color.Black;
            videoPanel.Location = new Point(0, 49);
            videoPanel.Size = new Size(400, 200);
            videoPanel.ContextMenuStrip = videoContextMenu;
            fullScreenMenuItem.Name = "fullScreenMenuItem";
            fullScreenMenuItem.Text = "Full screen";
            videoContextMenu.Name = "videoContextMenu";
            videoContextMenu.Items.Add(fullScreenMenuItem);
            playSkinButton.Name = "playSkinButton";
            playSkinButton.Text = "Play";
            playSkinButton.Location = new Point(10, 8);
            playSkinButton.Size = new Size(75, 23);
            stopSkinButton.Name = "stopSkinButton";
            stopSkinButton.Text = "Stop";
            stopSkinButton.Location = new Point(95, 8);
            stopSkinButton.Size = new Size(75, 23);
            controlPanel.Name = "controlPanel";
            controlPanel.BackColor = Color.FromArgb(255, 255, 192);
            controlPanel.Location = new Point(0, 249);
            controlPanel.Size = new Size(400, 40);
            controlPanel.SkinRegions = new SkinRegionCollection(400, 40);
            controlPanel.Controls.Add(playSkinButton);
            controlPanel.Controls.Add(stopSkinButton);
            ClientSize = new Size(400, 289);
            Controls.Add(controlPanel);
            Controls.Add(videoPanel);
            Controls.Add(skinToolStrip1);
            Controls.Add(skinMenuStrip1);
            MainMenuStrip = skinMenuStrip1;
            Name = "MainForm";
            Text = "SkinApp";
        }

        public override SkinForm[] GetOtherForms()
        {
            return new SkinForm[] { new OptionsForm(), new ChannelOsdForm() };
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            MainForm form = new MainForm();
            if (args.Length > 0)
            {
                string file = Path.IsPathRooted(args[0]) ? args[0] : Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Skins"), args[0]);
                SkinInfo info;
                SkinObjectCollection.LoadFrom(file, out info, false).ApplyTo(form);
            }
            Application.Run(form);
        }
    }

    public class OptionsForm : SkinForm
    {
        public OptionsForm()
        {
            SkinButton okButton = new SkinButton();
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(105, 70);
            CheckBox autoStartCheckBox = new CheckBox();
            autoStartCheckBox.Name = "autoStartCheckBox";
            autoStartCheckBox.Text = "Start with the system";
            autoStartCheckBox.Location = new Point(10, 20);
            autoStartCheckBox.Size = new Size(200, 24);
            ClientSize = new Size(200, 100);
            Controls.Add(okButton);
            Controls.Add(autoStartCheckBox);
            AcceptButton = okButton;
            Name = "OptionsForm";
            Text = "Options";
        }
    }

    /// <summary>
    /// The banner shown over the video on a channel change.
    /// </summary>
    public class ChannelOsdForm : OSDForm
    {
        public ChannelOsdForm()
        {
            SkinPanel bannerPanel = new SkinPanel();
            bannerPanel.Name = "bannerPanel";
            bannerPanel.BackColor = Color.Navy;
            bannerPanel.Dock = DockStyle.Fill;
            bannerPanel.SkinRegions = new SkinRegionCollection(360, 60);
            SkinButton channelButton = new SkinButton();
            channelButton.Name = "channelButton";
            channelButton.Text = "1 Channel";
            channelButton.ForeColor = Color.White;
            channelButton.Location = new Point(10, 15);
            channelButton.Size = new Size(120, 30);
            bannerPanel.Controls.Add(channelButton);
            ClientSize = new Size(360, 60);
            Controls.Add(bannerPanel);
            Name = "ChannelOsdForm";
            Text = "Channel";
        }
    }
}
