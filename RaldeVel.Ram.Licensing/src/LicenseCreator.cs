/*
 * Lets a user edit license data, view its plain and cipher text, load a stored cipher file and
 * save the current cipher text to a file. All license data lives in LicenseCalculator, which is
 * reached through the type, so the boxes only display it. Each edit handler writes items with
 * SetLicenseItem and then rereads the plain and cipher text. Setting a box's Text in code raises
 * its TextChanged handler when the text differs, so the constructor and the load handler push data
 * back through those same handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RaldeVel.Ram.Licensing;
using System.IO;
using System.Globalization;

namespace RaldeVel.Ram.Licensing
{
    public class LicenseCreator : UserControl
    {
        private Label userNameLabel;
        private Label eMailLabel;
        private RichTextBox licensePlainRichTextBox;
        private TextBox userNameTextBox;
        private TextBox eMailTextBox;
        private TextBox guidTextBox;
        private Label guidLabel;
        private TextBox hardwareCodeTextBox;
        private Label hardwareCodeLabel;
        private Button fileNameButton;
        private Button loadLicenseButton;
        private Label licensePlainRichLabel;
        private Label licenseCipherRichLabel;
        private RichTextBox licenseCipherRichTextBox;
        private TextBox fileNameTextBox;
        private Label fileNameLbel;
        /// <summary>
        /// Date categories shown by this control; the LicenseCategories setter copies them into
        /// LicenseCalculator and builds one picker per item.
        /// </summary>
        private LicenseItemCollection licenseCategories;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Besides the layout, this subscribes the e-mail, GUID and hardware-code TextChanged
        /// handlers and both Click handlers, so any code that sets those boxes afterwards runs the
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.userNameLabel = new System.Windows.Forms.Label();
            this.eMailLabel = new System.Windows.Forms.Label();
            this.licensePlainRichTextBox = new System.Windows.Forms.RichTextBox();
            this.userNameTextBox = new System.Windows.Forms.TextBox();
            this.eMailTextBox = new System.Windows.Forms.TextBox();
            this.guidTextBox = new System.Windows.Forms.TextBox();
            this.guidLabel = new System.Windows.Forms.Label();
            this.hardwareCodeTextBox = new System.Windows.Forms.TextBox();
            this.hardwareCodeLabel = new System.Windows.Forms.Label();
            this.fileNameButton = new System.Windows.Forms.Button();
            this.loadLicenseButton = new System.Windows.Forms.Button();
            this.licensePlainRichLabel = new System.Windows.Forms.Label();
            this.licenseCipherRichLabel = new System.Windows.Forms.Label();
            this.licenseCipherRichTextBox = new System.Windows.Forms.RichTextBox();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.fileNameLbel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // userNameLabel
            // 
            this.userNameLabel.AutoSize = true;
            this.userNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userNameLabel.Location = new System.Drawing.Point(20, 22);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new System.Drawing.Size(65, 13);
            this.userNameLabel.TabIndex = 0;
            this.userNameLabel.Text = "UserName";
            // 
            // eMailLabel
            // 
            this.eMailLabel.AutoSize = true;
            this.eMailLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.eMailLabel.Location = new System.Drawing.Point(20, 51);
            this.eMailLabel.Name = "eMailLabel";
            this.eMailLabel.Size = new System.Drawing.Size(37, 13);
            this.eMailLabel.TabIndex = 1;
            this.eMailLabel.Text = "eMail";
            // 
            // licensePlainRichTextBox
            // 
            this.licensePlainRichTextBox.Location = new System.Drawing.Point(171, 148);
            this.licensePlainRichTextBox.Name = "licensePlainRichTextBox";
            this.licensePlainRichTextBox.ReadOnly = true;
            this.licensePlainRichTextBox.Size = new System.Drawing.Size(567, 117);
            this.licensePlainRichTextBox.TabIndex = 2;
            this.licensePlainRichTextBox.Text = "";
            // 
            // userNameTextBox
            // 
            this.userNameTextBox.Enabled = false;
            this.userNameTextBox.Location = new System.Drawing.Point(171, 18);
            this.userNameTextBox.Name = "userNameTextBox";
            this.userNameTextBox.Size = new System.Drawing.Size(197, 20);
            this.userNameTextBox.TabIndex = 3;
            // 
            // eMailTextBox
            // 
            this.eMailTextBox.Location = new System.Drawing.Point(171, 47);
            this.eMailTextBox.Name = "eMailTextBox";
            this.eMailTextBox.Size = new System.Drawing.Size(197, 20);
            this.eMailTextBox.TabIndex = 4;
            this.eMailTextBox.TextChanged += new System.EventHandler(this.eMailTextBox_TextChanged);
            // 
            // guidTextBox
            // 
            this.guidTextBox.Location = new System.Drawing.Point(171, 77);
            this.guidTextBox.Name = "guidTextBox";
            this.guidTextBox.Size = new System.Drawing.Size(567, 20);
            this.guidTextBox.TabIndex = 6;
            this.guidTextBox.TextChanged += new System.EventHandler(this.guidTextBox_TextChanged);
            // 
            // guidLabel
            // 
            this.guidLabel.AutoSize = true;
            this.guidLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.guidLabel.Location = new System.Drawing.Point(20, 81);
            this.guidLabel.Name = "guidLabel";
            this.guidLabel.Size = new System.Drawing.Size(33, 13);
            this.guidLabel.TabIndex = 5;
            this.guidLabel.Text = "Guid";
            // 
            // hardwareCodeTextBox
            // 
            this.hardwareCodeTextBox.Location = new System.Drawing.Point(171, 110);
            this.hardwareCodeTextBox.Name = "hardwareCodeTextBox";
            this.hardwareCodeTextBox.Size = new System.Drawing.Size(567, 20);
            this.hardwareCodeTextBox.TabIndex = 8;
            this.hardwareCodeTextBox.TextChanged += new System.EventHandler(this.hardwareCodeTextBox_TextChanged);
            // 
            // hardwareCodeLabel
            // 
            this.hardwareCodeLabel.AutoSize = true;
            this.hardwareCodeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hardwareCodeLabel.Location = new System.Drawing.Point(20, 114);
            this.hardwareCodeLabel.Name = "hardwareCodeLabel";
            this.hardwareCodeLabel.Size = new System.Drawing.Size(83, 13);
            this.hardwareCodeLabel.TabIndex = 7;
            this.hardwareCodeLabel.Text = "HardwarCode";
            // 
            // fileNameButton
            // 
            this.fileNameButton.Location = new System.Drawing.Point(612, 480);
            this.fileNameButton.Name = "fileNameButton";
            this.fileNameButton.Size = new System.Drawing.Size(126, 23);
            this.fileNameButton.TabIndex = 9;
            this.fileNameButton.Text = "Lizenz speichern ";
            this.fileNameButton.UseVisualStyleBackColor = true;
            this.fileNameButton.Click += new System.EventHandler(this.fileNameButton_Click);
            // 
            // loadLicenseButton
            // 
            this.loadLicenseButton.Location = new System.Drawing.Point(612, 18);
            this.loadLicenseButton.Name = "loadLicenseButton";
            this.loadLicenseButton.Size = new System.Drawing.Size(126, 23);
            this.loadLicenseButton.TabIndex = 10;
            this.loadLicenseButton.Text = "alte Lizenz laden";
            this.loadLicenseButton.UseVisualStyleBackColor = true;
            this.loadLicenseButton.Click += new System.EventHandler(this.loadLicenseButton_Click);
            // 
            // licensePlainRichLabel
            // 
            this.licensePlainRichLabel.AutoSize = true;
            this.licensePlainRichLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licensePlainRichLabel.Location = new System.Drawing.Point(20, 148);
            this.licensePlainRichLabel.Name = "licensePlainRichLabel";
            this.licensePlainRichLabel.Size = new System.Drawing.Size(98, 13);
            this.licensePlainRichLabel.TabIndex = 11;
            this.licensePlainRichLabel.Text = "Lizenz (Klartext)";
            // 
            // licenseCipherRichLabel
            // 
            this.licenseCipherRichLabel.AutoSize = true;
            this.licenseCipherRichLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licenseCipherRichLabel.Location = new System.Drawing.Point(20, 275);
            this.licenseCipherRichLabel.Name = "licenseCipherRichLabel";
            this.licenseCipherRichLabel.Size = new System.Drawing.Size(130, 13);
            this.licenseCipherRichLabel.TabIndex = 13;
            this.licenseCipherRichLabel.Text = "Lizenz (Verschlüsselt)";
            // 
            // licenseCipherRichTextBox
            // 
            this.licenseCipherRichTextBox.Location = new System.Drawing.Point(171, 275);
            this.licenseCipherRichTextBox.Name = "licenseCipherRichTextBox";
            this.licenseCipherRichTextBox.ReadOnly = true;
            this.licenseCipherRichTextBox.Size = new System.Drawing.Size(567, 134);
            this.licenseCipherRichTextBox.TabIndex = 12;
            this.licenseCipherRichTextBox.Text = "";
            // 
            // fileNameTextBox
            // 
            this.fileNameTextBox.Location = new System.Drawing.Point(171, 431);
            this.fileNameTextBox.Name = "fileNameTextBox";
            this.fileNameTextBox.Size = new System.Drawing.Size(567, 20);
            this.fileNameTextBox.TabIndex = 15;
            // 
            // fileNameLbel
            // 
            this.fileNameLbel.AutoSize = true;
            this.fileNameLbel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileNameLbel.Location = new System.Drawing.Point(20, 435);
            this.fileNameLbel.Name = "fileNameLbel";
            this.fileNameLbel.Size = new System.Drawing.Size(67, 13);
            this.fileNameLbel.TabIndex = 14;
            this.fileNameLbel.Text = "Dateiname";
            // 
            // LicenseCreator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fileNameTextBox);
            this.Controls.Add(this.fileNameLbel);
            this.Controls.Add(this.licenseCipherRichLabel);
            this.Controls.Add(this.licenseCipherRichTextBox);
            this.Controls.Add(this.licensePlainRichLabel);
            this.Controls.Add(this.loadLicenseButton);
            this.Controls.Add(this.fileNameButton);
            this.Controls.Add(this.hardwareCodeTextBox);
            this.Controls.Add(this.hardwareCodeLabel);
            this.Controls.Add(this.guidTextBox);
            this.Controls.Add(this.guidLabel);
            this.Controls.Add(this.eMailTextBox);
            this.Controls.Add(this.userNameTextBox);
            this.Controls.Add(this.licensePlainRichTextBox);
            this.Controls.Add(this.eMailLabel);
            this.Controls.Add(this.userNameLabel);
            this.Name = "LicenseCreator";
            this.Size = new System.Drawing.Size(763, 609);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public LicenseCreator()
        {
            PCAndUserProperties pcip = new PCAndUserProperties();

            licenseCategories = new LicenseItemCollection();

            LicenseCalculator.CreateLicense();

            InitializeComponent();
 
            userNameTextBox.Text = LicenseCalculator.GetLicenseItem("UserName");
            eMailTextBox.Text = LicenseCalculator.GetLicenseItem("UserMail");
            guidTextBox.Text = LicenseCalculator.GetLicenseItem("UserGUID");
            // This text reaches hardwareCodeTextBox_TextChanged, which copies its fields into the
            // items only when it splits into exactly nine '|' parts.
            hardwareCodeTextBox.Text = LicenseCalculator.GetHardwareCode();

            // The file name pattern is UserName_UserMail_ApplicationName_GUID.LIC with the GUID's
            // hyphens dropped, so GUID "12ab-34cd" ends in "_12ab34cd.LIC"; the handlers below
            // repeat this expression.
            fileNameTextBox.Text = LicenseCalculator.GetLicenseItem("UserName") + "_" + LicenseCalculator.GetLicenseItem("UserMail") + "_" + LicenseCalculator.GetLicenseItem("ApplicationName") + "_" + LicenseCalculator.GetLicenseItem("UserGUID").Replace("-", "") + ".LIC";
        }

        /// <summary>
        /// RefreshProperties.All makes a property grid re-query every property after this one is
        /// set.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public LicenseItemCollection LicenseCategories
        {
            get { return licenseCategories; }
            set 
            {
                licenseCategories = value;
                LicenseCalculator.ClearLicense();
                Int32 i = 0;
                foreach(LicenseItem li in licenseCategories)
                {
                    LicenseCalculator.AddLicense(li.Name, li.Value);
                    Label lb = new Label();
                    lb.AutoSize = true;
                    // Rows start at y = 480 and step down 25 pixels each: the first category sits
                    // at 480, the second at 505 and the third at 530, with the label at x = 20 and
                    // the picker at x = 171.
                    lb.Location = new Point(20, 480+i);
                    lb.Name = li.Name+"Label";
                    lb.Size = new Size(57, 13);
                    lb.TabIndex = 0;
                    lb.Text = li.Name;
                    this.Controls.Add(lb);

                    DateTimePicker dtp = new DateTimePicker();
                    dtp.Format = DateTimePickerFormat.Custom;
                    dtp.Location = new Point(171, 480+i);
                    // The name is the item name plus "DateTimePicker"; the load and ValueChanged
                    // handlers strip that suffix to get the item key back, so the name is the only
                    // link between a picker and its item.
                    dtp.Name = li.Name+"DateTimePicker";
                    dtp.Size = new Size(183, 20);
                    dtp.CustomFormat = "dd.MM.yyyy - HH:mm:ss";
                
                    // Value is set before ValueChanged is subscribed, so filling the picker does
                    // not write back into LicenseCalculator.
                    dtp.Value = li.Value;
                    dtp.ValueChanged += new EventHandler(dateTimePicker_ValueChanged);
                    
                    this.Controls.Add(dtp);
                    RecalcLayout();

                    i+=25;
                }

                LicenseCalculator.CreateLicense();
                licensePlainRichTextBox.Text = LicenseCalculator.GetPlainText();
                licenseCipherRichTextBox.Text = LicenseCalculator.GetCipherText();
            }
        }

        /// <summary>
        /// Only requests a repaint; no control is moved.
        /// </summary>
        private void RecalcLayout()
        {
            this.Invalidate();
        }

        /// <summary>
        /// These three settings pass straight through to LicenseCalculator and are not stored here.
        /// </summary>
        public string PassPhrase
        {
            get { return LicenseCalculator.PassPhrase; }
            set { LicenseCalculator.PassPhrase = value; }
        }
        public string SaltValue
        {
            get { return LicenseCalculator.SaltValue; }
            set { LicenseCalculator.SaltValue = value; }
        }
        public string InitVector
        {
            get { return LicenseCalculator.InitVector; }
            set { LicenseCalculator.InitVector = value; }
        }

        /// <summary>
        /// Shows the file's raw text as cipher text, has LicenseCalculator convert it to plain
        /// text, and then feeds the resulting items into the pickers and boxes.
        /// </summary>
        private void loadLicenseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.Filter = "License File (*.lic)|*.lic|Alle Dateien (*.*)|*.*";
            fd.Multiselect = false;
            if (fd.ShowDialog() == DialogResult.OK)
            { 
                if(File.Exists(fd.FileName))
                {
                    StreamReader sr = new StreamReader(fd.FileName);
                    String plain = sr.ReadToEnd();
                    licenseCipherRichTextBox.Text = plain;
                    sr.Close();

                    LicenseCalculator.ConvertCipherTextToPlainText(plain);

                    foreach (Control c in this.Controls)
                    {
                        if (c is DateTimePicker)
                        {
                            // Parsing uses the invariant culture, which matches the format
                            // dateTimePicker_ValueChanged writes; setting Value here also raises
                            // that handler, and it stores the item again.
                            String cn = c.Name.Replace("DateTimePicker", "");
                            (c as DateTimePicker).Value = DateTime.Parse(LicenseCalculator.GetLicenseItem(cn), DateTimeFormatInfo.InvariantInfo);
                        }
                    }

                    userNameTextBox.Text = LicenseCalculator.GetLicenseItem("UserName");
                    eMailTextBox.Text = LicenseCalculator.GetLicenseItem("UserMail");
                    guidTextBox.Text = LicenseCalculator.GetLicenseItem("UserGUID");
                    // The nine items are joined with '|' in the same order that
                    // hardwareCodeTextBox_TextChanged splits them, so the handler sees nine parts
                    // and sets them back. If any item itself contains '|', the split gives more
                    // than nine parts and the handler leaves the items unchanged.
                    hardwareCodeTextBox.Text = LicenseCalculator.GetLicenseItem("ApplicationName") + "|" + LicenseCalculator.GetLicenseItem("ProgramBuild") + "|" + LicenseCalculator.GetLicenseItem("MACAdresse") + "|" + LicenseCalculator.GetLicenseItem("WindowsVersion") + "|" + LicenseCalculator.GetLicenseItem("DomainName") + "|" + LicenseCalculator.GetLicenseItem("ComputerName") + "|" + LicenseCalculator.GetLicenseItem("UserName") + "|" + LicenseCalculator.GetLicenseItem("IPAdresse") + "|" + LicenseCalculator.GetLicenseItem("HDDSerial");
                    fileNameTextBox.Text = LicenseCalculator.GetLicenseItem("UserName") + "_" + LicenseCalculator.GetLicenseItem("UserMail") + "_" + LicenseCalculator.GetLicenseItem("ApplicationName") + "_" + LicenseCalculator.GetLicenseItem("UserGUID").Replace("-", "") + ".LIC";
                }
            }
        }

        /// <summary>
        /// Writes the current cipher text to fileNameTextBox's name inside the chosen folder. An
        /// empty name or folder ends the handler without a message, and answering No to the
        /// overwrite prompt leaves the existing file as it is.
        /// </summary>
        private void fileNameButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dd = new FolderBrowserDialog();
            if (dd.ShowDialog() == DialogResult.OK)
            {
                if(fileNameTextBox.Text != "")
                {
                    if(dd.SelectedPath != "")
                    {
                        String filePath = Path.Combine(dd.SelectedPath, fileNameTextBox.Text);
                        if (File.Exists(filePath))
                        {
                            if (MessageBox.Show("Datei " + filePath + " existiert! Überschreiben?", "Fehlermeldung Datei speichern", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                                return;
                        }
                        StreamWriter sw = new StreamWriter(filePath);
                        sw.Write(LicenseCalculator.GetCipherText());
                        sw.Close();
                    }
                }
            }
        }

        /// <summary>
        /// The e-mail is part of both the license and the file name, so each keystroke refreshes
        /// both views and the file name.
        /// </summary>
        private void eMailTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            LicenseCalculator.SetLicenseItem("UserMail", tb.Text);
            licensePlainRichTextBox.Text = LicenseCalculator.GetPlainText();
            licenseCipherRichTextBox.Text = LicenseCalculator.GetCipherText();
            fileNameTextBox.Text = LicenseCalculator.GetLicenseItem("UserName") + "_" + LicenseCalculator.GetLicenseItem("UserMail") + "_" + LicenseCalculator.GetLicenseItem("ApplicationName") + "_" + LicenseCalculator.GetLicenseItem("UserGUID").Replace("-", "") + ".LIC";
        }

        private void guidTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            LicenseCalculator.SetLicenseItem("UserGUID", tb.Text);
            licensePlainRichTextBox.Text = LicenseCalculator.GetPlainText();
            licenseCipherRichTextBox.Text = LicenseCalculator.GetCipherText();
            fileNameTextBox.Text = LicenseCalculator.GetLicenseItem("UserName") + "_" + LicenseCalculator.GetLicenseItem("UserMail") + "_" + LicenseCalculator.GetLicenseItem("ApplicationName") + "_" + LicenseCalculator.GetLicenseItem("UserGUID").Replace("-", "") + ".LIC";

        }

        /// <summary>
        /// The hardware code is nine '|'-separated fields in a fixed order; "A|B" splits into two
        /// parts and sets nothing, but the views are still refreshed. Index 6 is the user name,
        /// which is mirrored into the disabled userNameTextBox.
        /// </summary>
        private void hardwareCodeTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            String[] hc = tb.Text.Split(new Char[] { '|' });
            if (hc.Length == 9)
            {
                LicenseCalculator.SetLicenseItem("ApplicationName", hc[0]);
                LicenseCalculator.SetLicenseItem("ProgramBuild", hc[1]);
                LicenseCalculator.SetLicenseItem("MACAdresse", hc[2]);
                LicenseCalculator.SetLicenseItem("WindowsVersion", hc[3]);
                LicenseCalculator.SetLicenseItem("DomainName", hc[4]);
                LicenseCalculator.SetLicenseItem("ComputerName", hc[5]);
                LicenseCalculator.SetLicenseItem("UserName", hc[6]);
                LicenseCalculator.SetLicenseItem("IPAdresse", hc[7]);
                LicenseCalculator.SetLicenseItem("HDDSerial", hc[8]);
                userNameTextBox.Text = hc[6];

            }
            licensePlainRichTextBox.Text = LicenseCalculator.GetPlainText();
            licenseCipherRichTextBox.Text = LicenseCalculator.GetCipherText();
            fileNameTextBox.Text = LicenseCalculator.GetLicenseItem("UserName") + "_" + LicenseCalculator.GetLicenseItem("UserMail") + "_" + LicenseCalculator.GetLicenseItem("ApplicationName") + "_" + LicenseCalculator.GetLicenseItem("UserGUID").Replace("-", "") + ".LIC";
        }

        /// <summary>
        /// Stores the picker's value under its item key as invariant-culture text, which is the
        /// form the load handler parses back; the file name is not rebuilt because it uses no date
        /// item.
        /// </summary>
        private void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            DateTimePicker dt = sender as DateTimePicker;
            String cn = dt.Name.Replace("DateTimePicker", "");
            LicenseCalculator.SetLicenseItem(cn, dt.Value.ToString(DateTimeFormatInfo.InvariantInfo));
            licensePlainRichTextBox.Text = LicenseCalculator.GetPlainText();
            licenseCipherRichTextBox.Text = LicenseCalculator.GetCipherText();
        }
    }
}
