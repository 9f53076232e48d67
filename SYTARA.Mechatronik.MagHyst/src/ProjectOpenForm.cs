using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary> Settings form class for <c>Windows.Forms</c>. </summary>
    /// <remarks>This object is a default GUI element for MagYst setting forms.</remarks>
    public class ProjectOpenForm : Form
    {
        /// <summary>
        /// This field is static, so the project table is shared by every instance and by
        /// subclasses. It is passed to ReadProjects again on each load.
        /// </summary>
        private static Dictionary<short, DataRow> DBProjectsArray = new Dictionary<short, DataRow>();

        public delegate void SendMessage(object obj, EventArgs e);
        public event SendMessage OnProjectChange;

        /// <summary> Local user settings. </summary>
        public UserSettingsStorage userSettings;

        /// <summary>
        /// Only ProjectSelectForm assigns this, and this class never writes it.
        /// </summary>
        public int selectedProjectID;

        /// <summary> Local texts (system strings). </summary>
        public myString LocalText = new myString();

        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> Main forms OK button. </summary>
        private Button projectOK;
        
        /// <summary> Main forms Cancel button. </summary>
        private Button projectCancel;

        /// <summary> Dropdown menu for project selection. </summary>
        private ComboBox projectComboBox;

        /// <summary> Text field for changing project. </summary>
        private TextBox textBox1;        

        /// <summary> Access method for visability of dropdown menu. </summary>
        public ComboBox ProjectComboBox
        {
            // The debugger steps over this getter.
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return this.projectComboBox;
            }
        }

        /// <summary> Access method for text visability. </summary>
        public TextBox TextBox1
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return this.textBox1;
            }
        }

        /// <summary> Creates the Form and assigns Default Button elements. </summary> 
        public ProjectOpenForm()
        {
            MainForm instance = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            
            if(instance != null)
            {
                this.OnProjectChange += new SendMessage(instance.ProjectChange);
            }

            userSettings = instance.userSettings;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.CancelButton = projectCancel;

            translate();
        }

        /// <summary> Sets the texts according to the current language. </summary>
        private void translate()
        {
            this.Text = LocalText.getLocalString("String195");

            textBox1.Text = LocalText.getLocalString("String196");

            projectOK.Text = LocalText.getLocalString("String197");
            projectCancel.Text = LocalText.getLocalString("String198");
        }

        /// <summary> Event handler for form settings after loading. </summary>
        private void ProjectForm_Load(object sender, System.EventArgs e)
        {
            // Settings are reloaded before the list is filled so the preselection uses the current
            // stored id.
            userSettings.LoadData();
            DataBase.ReadProjects(DBProjectsArray, true);

            foreach (KeyValuePair<short, DataRow> item in DBProjectsArray)
            {
                // Keys are compared as text against the stored "ProjectID". When no key matches,
                // nothing is selected and OK keeps the old id.
                if (item.Key.ToString() == userSettings["ProjectID"].ToString())
                {
                    // Add returns the new item's index, so the item is added and preselected in
                    // one step.
                    projectComboBox.SelectedIndex = projectComboBox.Items.Add(new ComboBoxItem(item.Value["projectName"].ToString(), item.Key, item.Value["created_at"].ToString()));
                }
                else
                {
                    projectComboBox.Items.Add(new ComboBoxItem(item.Value["projectName"].ToString(), item.Key, item.Value["created_at"].ToString()));
                }
            }
        }

        /// <summary> Event handler for pressing any keyboard button on the form. </summary>
        private void ProjectForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //Escape press - close the window
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        /// <summary> Event handler for pressing OK button on the project form. </summary>
        /// <remarks>This method saves the edited settings and updates all variable and observer objects.</remarks>
        public virtual void projectOK_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when the list is empty or nothing was chosen, and then the
            // stored id stays unchanged.
            if (projectComboBox.SelectedItem != null)
            {
                // HiddenValue is the project key widened from short to int. It is stored as a
                // number here, while the add form stores a string.
                userSettings.Add("ProjectID", ((ComboBoxItem)projectComboBox.SelectedItem).HiddenValue);
            }           

            userSettings.Save();

            if (this.OnProjectChange != null)
                this.OnProjectChange(this, e);

            // Setting OK lets a ShowDialog caller tell a confirmed choice from Escape or Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #region Windows Form Designer generated code
        /// <summary> Form Clean-up. </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> Required method for Designer support - do not modify the contents of this method with the code editor. </summary>
        private void InitializeComponent()
        {
            this.projectOK = new Button();
            this.projectCancel = new Button();
            this.projectComboBox = new ComboBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // projectOK
            // 
            this.projectOK.Location = new System.Drawing.Point(155, 104);
            this.projectOK.Name = "projectOK";
            this.projectOK.Size = new System.Drawing.Size(75, 23);
            this.projectOK.TabIndex = 0;
            this.projectOK.Text = "OK";
            this.projectOK.UseVisualStyleBackColor = true;
            this.projectOK.Click += new System.EventHandler(this.projectOK_Click);
            // 
            // projectCancel
            // 
            this.projectCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.projectCancel.Location = new System.Drawing.Point(236, 104);
            this.projectCancel.Name = "projectCancel";
            this.projectCancel.Size = new System.Drawing.Size(75, 23);
            this.projectCancel.TabIndex = 1;
            this.projectCancel.Text = "Cancel";
            this.projectCancel.UseVisualStyleBackColor = true;
            // 
            // projectComboBox
            // 
            this.projectComboBox.FormattingEnabled = true;
            this.projectComboBox.Location = new System.Drawing.Point(12, 68);
            this.projectComboBox.Name = "projectComboBox";
            this.projectComboBox.Size = new System.Drawing.Size(299, 21);
            this.projectComboBox.TabIndex = 2;
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(12, 13);
            this.textBox1.MaximumSize = new System.Drawing.Size(299, 49);
            this.textBox1.MinimumSize = new System.Drawing.Size(299, 49);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(299, 49);
            this.textBox1.TabIndex = 4;
            this.textBox1.Text = "Please select the project to open from the dropdown list and click OK to load the" +
                " project.";
            // 
            // ProjectOpenForm
            // 
            this.AcceptButton = this.projectOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.projectCancel;
            this.ClientSize = new System.Drawing.Size(321, 139);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.projectComboBox);
            this.Controls.Add(this.projectCancel);
            this.Controls.Add(this.projectOK);
            this.MaximumSize = new System.Drawing.Size(337, 178);
            this.MinimumSize = new System.Drawing.Size(337, 178);
            this.Name = "ProjectOpenForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Open Project";
            this.Load += new System.EventHandler(this.ProjectForm_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ProjectForm_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary> Collection items for combobox. Has a display text and a hidden value. </summary>
    public class ComboBoxItem
    {
        private string displayValue;
        /// <summary>
        /// This holds the project key from the table, which is a short.
        /// </summary>
        private int hiddenValue;
        private string dateValue;

        public ComboBoxItem(string display, int hidden, string date)
        {
            displayValue = display;
            hiddenValue = hidden;
            dateValue = date;
        }

        public int HiddenValue
        {
            get { return hiddenValue; }
        }

        public string DateValue
        {
            get { return dateValue; }
        }

        /// <summary>
        /// The combo box shows this text. For example, name "Coil A" with date text "X" shows as
        /// "Coil A (X)".
        /// </summary>
        public override string ToString() { return displayValue + " (" + dateValue + ")"; }
    }
}
