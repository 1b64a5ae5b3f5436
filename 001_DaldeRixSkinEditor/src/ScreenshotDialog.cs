/*
 * Dialog that lets the user pick one of the manager's form hosts, an output size and a file, then
 * writes a screenshot of that host to disk. Manager must be set before the dialog loads, because
 * RefreshView reads the manager's host list; the Manager setter, the Load handler and the Browse
 * handler all call that same refresh. The size list holds a "True size" entry at index 0 followed
 * by the presets, so any index i above 0 maps to _sizes[i - 1]. The image is written only while
 * the dialog closes with OK, and Save stays disabled until a file has been chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using DaldeRix.SkinEditor.Design;

namespace DaldeRix.SkinEditor
{
    public class ScreenshotDialog : Form
    {
        FormHostManager _fhm;
        FormHost _selectedFormHost;

        private IContainer components;
        private GroupBox groupBox1;
        private RadioButton customRadioButton;
        private RadioButton sizeRadioButton;
        private ComboBox sizeComboBox;
        private Label label2;
        private NumericUpDown heightNumeric;
        private NumericUpDown widthNumeric;
        private Label label1;
        private Label label3;
        private ComboBox formComboBox;
        private Label label4;
        private TextBox fileTextBox;
        private Button browseButton;
        private Button saveButton;
        private Button cancelButton;
        private SaveFileDialog saveImageFileDialog;
        private Panel sizePanel;

        /// <summary>
        /// Presets listed after the "True size" entry; for example, combo index 2 selects
        /// _sizes[1], which is 512 x 384.
        /// </summary>
        Size[] _sizes = new Size[]
        {
            new Size(256, 196),
            new Size(512, 384),
            new Size(640, 480),
            new Size(800, 600),
            new Size(1024, 768)
        };

        public ScreenshotDialog()
        {
            _fhm = null;
            InitializeComponent();
        }

        public FormHostManager Manager
        {
            get { return _fhm; }
            set
            {
                _fhm = value;
                RefreshView();
            }
        }

        /// <summary>
        /// The getter reads the combo box, not the stored field; the stored value is what
        /// RefreshView tries to reselect after it rebuilds the list.
        /// </summary>
        public FormHost SelectedFormHost
        {
            get { return GetSelectedFormHost(); }
            set 
            {
                _selectedFormHost = value;
                formComboBox.SelectedItem = _selectedFormHost;
            }
        }

        private FormHost GetSelectedFormHost()
        {
            return formComboBox.SelectedItem as FormHost;
        }

        /// <summary>
        /// Index 0 returns the selected host's own form size, and index 3 returns _sizes[2], which
        /// is 640 x 480. The custom branch reads the numeric boxes, which are limited to 16 through
        /// 4098.
        /// </summary>
        private Size GetSelectedSize()
        {
            if (sizeRadioButton.Checked)
            {
                // No preset chosen gives Size.Empty.
                if (sizeComboBox.SelectedIndex < 0)
                    return Size.Empty;

                if (sizeComboBox.SelectedIndex == 0)
                    return GetSelectedFormHost().Form.Size;
                return _sizes[sizeComboBox.SelectedIndex - 1];
            }
            return new Size((int) widthNumeric.Value, (int) heightNumeric.Value);
        }

        /// <summary>
        /// Only the controls that belong to the checked radio button stay enabled.
        /// </summary>
        private void RefreshEnables()
        {
            sizeComboBox.Enabled = sizeRadioButton.Checked;
            sizePanel.Enabled = customRadioButton.Checked;
        }

        private void RefreshView()
        {
            // The form list is rebuilt on every call; if the remembered host is not among the
            // manager's hosts, the first entry is selected instead.
            formComboBox.Items.Clear();
            formComboBox.Items.AddRange(_fhm.FormHostes);
            formComboBox.SelectedItem = _selectedFormHost;
            if (formComboBox.SelectedItem == null)
                formComboBox.SelectedIndex = 0;

            // The size list is rebuilt only when its count differs from the preset count plus one,
            // so later refreshes keep the user's choice. On a rebuild, a previous index of 0 or
            // one out of range falls back to index 1, the first preset.
            if (sizeComboBox.Items.Count != _sizes.Length + 1)
            {
                int index = sizeComboBox.SelectedIndex;
                sizeComboBox.Items.Clear();
                sizeComboBox.Items.Add("True size");
                foreach (Size size in _sizes)
                    sizeComboBox.Items.Add(string.Format("{0} x {1}", size.Width, size.Height));
                if (index > 0 && index < sizeComboBox.Items.Count)
                    sizeComboBox.SelectedIndex = index;
                else
                    sizeComboBox.SelectedIndex = 1;
            }

            saveButton.Enabled = fileTextBox.Text != "";
        }

        private void ScreenshotDialog_Load(object sender, EventArgs e)
        {
            RefreshView();
        }

        private void sizeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RefreshEnables();
        }

        private void customRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RefreshEnables();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            if (saveImageFileDialog.ShowDialog() == DialogResult.OK)
            {
                fileTextBox.Text = saveImageFileDialog.FileName;
                // Kept, so the refresh selects the form the user chose again.
                _selectedFormHost = GetSelectedFormHost();
                RefreshView();
            }
        }

        /// <summary>
        /// Saving happens here because the Save button only sets DialogResult to OK, which closes
        /// the modal dialog and raises this event.
        /// </summary>
        private void ScreenshotDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                string filename = fileTextBox.Text;
                Bitmap bmp = GetSelectedFormHost().GetScreenShot(GetSelectedSize());

                ImageFormat format;
                // The match ignores case; any other ending is written as BMP.
                if (filename.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) || filename.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase))
                    format = ImageFormat.Jpeg;
                else if (filename.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                    format = ImageFormat.Png;
                else
                    format = ImageFormat.Bmp;
                // The format depends only on the file ending, not on the filter shown in the save
                // dialog.
                bmp.Save(filename, format);
                bmp.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Starts with the size radio button checked and the custom panel disabled, matching what
        /// RefreshEnables produces; Save and Cancel carry the dialog results that the closing
        /// handler reads.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.sizePanel = new Panel();
            this.label1 = new Label();
            this.label2 = new Label();
            this.widthNumeric = new NumericUpDown();
            this.heightNumeric = new NumericUpDown();
            this.customRadioButton = new RadioButton();
            this.sizeRadioButton = new RadioButton();
            this.sizeComboBox = new ComboBox();
            this.label3 = new Label();
            this.formComboBox = new ComboBox();
            this.label4 = new Label();
            this.fileTextBox = new TextBox();
            this.browseButton = new Button();
            this.saveButton = new Button();
            this.cancelButton = new Button();
            this.saveImageFileDialog = new SaveFileDialog();
            this.groupBox1.SuspendLayout();
            this.sizePanel.SuspendLayout();
            ((ISupportInitialize)(this.widthNumeric)).BeginInit();
            ((ISupportInitialize)(this.heightNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.sizePanel);
            this.groupBox1.Controls.Add(this.customRadioButton);
            this.groupBox1.Controls.Add(this.sizeRadioButton);
            this.groupBox1.Controls.Add(this.sizeComboBox);
            this.groupBox1.Location = new Point(12, 42);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(370, 145);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Size";
            // 
            // sizePanel
            // 
            this.sizePanel.Controls.Add(this.label1);
            this.sizePanel.Controls.Add(this.label2);
            this.sizePanel.Controls.Add(this.widthNumeric);
            this.sizePanel.Controls.Add(this.heightNumeric);
            this.sizePanel.Enabled = false;
            this.sizePanel.Location = new Point(6, 79);
            this.sizePanel.Name = "sizePanel";
            this.sizePanel.Size = new Size(358, 63);
            this.sizePanel.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new Size(44, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "Width";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 34);
            this.label2.Name = "label2";
            this.label2.Size = new Size(49, 17);
            this.label2.TabIndex = 4;
            this.label2.Text = "Height";
            // 
            // widthNumeric
            // 
            this.widthNumeric.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.widthNumeric.Location = new Point(58, 3);
            this.widthNumeric.Maximum = new decimal(new int[] { 4098, 0, 0, 0 });
            this.widthNumeric.Minimum = new decimal(new int[] { 16, 0, 0, 0 });
            this.widthNumeric.Name = "widthNumeric";
            this.widthNumeric.Size = new Size(297, 23);
            this.widthNumeric.TabIndex = 3;
            this.widthNumeric.Value = new decimal(new int[] { 256, 0, 0, 0 });
            // 
            // heightNumeric
            // 
            this.heightNumeric.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.heightNumeric.Location = new Point(58, 32);
            this.heightNumeric.Maximum = new decimal(new int[] { 4098, 0, 0, 0 });
            this.heightNumeric.Minimum = new decimal(new int[] { 16, 0, 0, 0 });
            this.heightNumeric.Name = "heightNumeric";
            this.heightNumeric.Size = new Size(297, 23);
            this.heightNumeric.TabIndex = 5;
            this.heightNumeric.Value = new decimal(new int[] { 192, 0, 0, 0 });
            // 
            // customRadioButton
            // 
            this.customRadioButton.AutoSize = true;
            this.customRadioButton.Location = new Point(6, 52);
            this.customRadioButton.Name = "customRadioButton";
            this.customRadioButton.Size = new Size(73, 21);
            this.customRadioButton.TabIndex = 0;
            this.customRadioButton.Text = "Custom";
            this.customRadioButton.UseVisualStyleBackColor = true;
            this.customRadioButton.CheckedChanged += new EventHandler(this.customRadioButton_CheckedChanged);
            // 
            // sizeRadioButton
            // 
            this.sizeRadioButton.AutoSize = true;
            this.sizeRadioButton.Checked = true;
            this.sizeRadioButton.Location = new Point(6, 27);
            this.sizeRadioButton.Name = "sizeRadioButton";
            this.sizeRadioButton.Size = new Size(14, 13);
            this.sizeRadioButton.TabIndex = 0;
            this.sizeRadioButton.TabStop = true;
            this.sizeRadioButton.UseVisualStyleBackColor = true;
            this.sizeRadioButton.CheckedChanged += new EventHandler(this.sizeRadioButton_CheckedChanged);
            // 
            // sizeComboBox
            // 
            this.sizeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sizeComboBox.FormattingEnabled = true;
            this.sizeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.sizeComboBox.Location = new Point(26, 22);
            this.sizeComboBox.Name = "sizeComboBox";
            this.sizeComboBox.Size = new Size(338, 24);
            this.sizeComboBox.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 200);
            this.label3.Name = "label3";
            this.label3.Size = new Size(30, 17);
            this.label3.TabIndex = 3;
            this.label3.Text = "File";
            // 
            // formComboBox
            // 
            this.formComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.formComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.formComboBox.FormattingEnabled = true;
            this.formComboBox.Location = new Point(58, 12);
            this.formComboBox.Name = "formComboBox";
            this.formComboBox.Size = new Size(324, 24);
            this.formComboBox.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 15);
            this.label4.Name = "label4";
            this.label4.Size = new Size(40, 17);
            this.label4.TabIndex = 0;
            this.label4.Text = "Form";
            // 
            // fileTextBox
            // 
            this.fileTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fileTextBox.Location = new Point(48, 197);
            this.fileTextBox.Name = "fileTextBox";
            this.fileTextBox.ReadOnly = true;
            this.fileTextBox.Size = new Size(253, 23);
            this.fileTextBox.TabIndex = 4;
            // 
            // browseButton
            // 
            this.browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.browseButton.Location = new Point(307, 193);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new Size(75, 30);
            this.browseButton.TabIndex = 5;
            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = AnchorStyles.Bottom;
            this.saveButton.DialogResult = DialogResult.OK;
            this.saveButton.Location = new Point(91, 236);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new Size(100, 30);
            this.saveButton.TabIndex = 6;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(197, 236);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(100, 30);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // saveImageFileDialog
            // 
            this.saveImageFileDialog.Filter = "Images (*.bmp, *.jpg, *.png) | *.bmp;*.jpg;*.png";
            // 
            // ScreenshotDialog
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(394, 278);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.fileTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.formComboBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox1);
            this.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScreenshotDialog";
            this.ShowInTaskbar = false;
            this.Text = "Screenshot";
            this.FormClosing += new FormClosingEventHandler(this.ScreenshotDialog_FormClosing);
            this.Load += new EventHandler(this.ScreenshotDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.sizePanel.ResumeLayout(false);
            this.sizePanel.PerformLayout();
            ((ISupportInitialize)(this.widthNumeric)).EndInit();
            ((ISupportInitialize)(this.heightNumeric)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
