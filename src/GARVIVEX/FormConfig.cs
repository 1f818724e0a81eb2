/*
 * Settings dialog: the constructor shows the stored serial port and list size, and buttonOK_Click
 * writes both back, saves them and closes. Closing any other way leaves the stored values
 * unchanged.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;

namespace GARVIVEX
{
    public class FormConfig : Form
    {
        private Label labelCOMPort;
        private ComboBox comboBoxCOMPort;
        private Label labelMaxListviewItems;
        private NumericUpDown numericMaxListviewItems;
        private Button buttonOK;

        private System.ComponentModel.IContainer components = null;

        public FormConfig()
        {
            InitializeComponent();

            comboBoxCOMPort.Items.AddRange(SerialPort.GetPortNames());
            // Sets Text rather than a selected item, so a stored port missing from the found list,
            // such as a device path, still shows and can be typed over.
            comboBoxCOMPort.Text = Properties.Settings.Default.COMPort;
            numericMaxListviewItems.Value = Properties.Settings.Default.MaxListviewItems;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.COMPort = comboBoxCOMPort.Text;
            Properties.Settings.Default.MaxListviewItems = (int)numericMaxListviewItems.Value;
            // Save makes the values outlive the process.
            Properties.Settings.Default.Save();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelCOMPort = new System.Windows.Forms.Label();
            this.comboBoxCOMPort = new System.Windows.Forms.ComboBox();
            this.labelMaxListviewItems = new System.Windows.Forms.Label();
            this.numericMaxListviewItems = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxListviewItems)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCOMPort
            // 
            this.labelCOMPort.AutoSize = true;
            this.labelCOMPort.Location = new System.Drawing.Point(12, 15);
            this.labelCOMPort.Name = "labelCOMPort";
            this.labelCOMPort.Text = "COM port";
            // 
            // comboBoxCOMPort
            // 
            this.comboBoxCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.comboBoxCOMPort.Location = new System.Drawing.Point(130, 12);
            this.comboBoxCOMPort.Name = "comboBoxCOMPort";
            this.comboBoxCOMPort.Size = new System.Drawing.Size(150, 21);
            this.comboBoxCOMPort.TabIndex = 0;
            // 
            // labelMaxListviewItems
            // 
            this.labelMaxListviewItems.AutoSize = true;
            this.labelMaxListviewItems.Location = new System.Drawing.Point(12, 45);
            this.labelMaxListviewItems.Name = "labelMaxListviewItems";
            this.labelMaxListviewItems.Text = "Calls in the list";
            // 
            // numericMaxListviewItems
            // 
            this.numericMaxListviewItems.Location = new System.Drawing.Point(130, 42);
            this.numericMaxListviewItems.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericMaxListviewItems.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericMaxListviewItems.Name = "numericMaxListviewItems";
            this.numericMaxListviewItems.Size = new System.Drawing.Size(150, 20);
            this.numericMaxListviewItems.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(205, 75);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // FormConfig
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 110);
            this.Controls.Add(this.labelCOMPort);
            this.Controls.Add(this.comboBoxCOMPort);
            this.Controls.Add(this.labelMaxListviewItems);
            this.Controls.Add(this.numericMaxListviewItems);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GARVIVEX Settings";
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxListviewItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
