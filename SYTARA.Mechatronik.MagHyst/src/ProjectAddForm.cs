using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.ComponentModel;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary> Settings form class for <c>Windows.Forms</c>. </summary>
    /// <remarks>This object is a default GUI element for MagYst setting forms.</remarks>
    public class ProjectAddForm : Form
    {
        public delegate void SendMessage(object obj, EventArgs e);
        public event SendMessage OnProjectChange;

        /// <summary> Local user settings. </summary>
        public UserSettingsStorage userSettings;

        /// <summary> Local texts (system strings). </summary>
        myString LocalText = new myString();

        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> Main forms OK button. </summary>
        private Button projectOK;
        
        /// <summary> Main forms Cancel button. </summary>
        private Button projectCancel;

        /// <summary> Text field for changing project. </summary>
        private TextBox textBox1;
        private TextBox addProjectTextBox;

        /// <summary> Creates the Form and assigns Default Button elements. </summary> 
        public ProjectAddForm()
        {
            // The MainForm from the object factory supplies both the project-change listener and
            // the shared user settings.
            MainForm instance = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            if(instance != null)
            {
                // After this subscription, ProjectChange on the main form runs on every OK press,
                // even when the name is empty.
                this.OnProjectChange += new SendMessage(instance.ProjectChange);
            }

            userSettings = instance.userSettings;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.CancelButton = projectCancel;

            // This must follow InitializeComponent because it overwrites the designer's default
            // texts.
            translate();
        }

        /// <summary> Sets the texts according to the current language. </summary>
        private void translate()
        {
            this.Text = LocalText.getLocalString("String200");

            textBox1.Text = LocalText.getLocalString("String199");

            projectOK.Text = LocalText.getLocalString("String197");
            projectCancel.Text = LocalText.getLocalString("String198");
        }

        /// <summary> Event handler for form settings after loading. </summary>
        private void ProjectForm_Load(object sender, System.EventArgs e)
        {
            // A typed project name is capped at 100 characters.
            addProjectTextBox.MaxLength = 100;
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
        private void projectOK_Click(object sender, EventArgs e)
        {
            if (addProjectTextBox.Text.Length > 0)
            {
                // Only a non-empty name creates a project. The new id from DataBase.AddProject is
                // stored as text under "ProjectID", so an empty box keeps the previous project.
                userSettings.Add("ProjectID", DataBase.AddProject(addProjectTextBox.Text).ToString());
            }            

            // Settings are saved whether or not a project was added, and before listeners are
            // notified, so they run after the id is stored.
            userSettings.Save();

            if (this.OnProjectChange != null)
                this.OnProjectChange(this, e);

            // DialogResult is left unset here, so ShowDialog reports Cancel after OK as well.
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
            this.projectOK = new System.Windows.Forms.Button();
            this.projectCancel = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.addProjectTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // projectOK
            // 
            this.projectOK.Location = new System.Drawing.Point(155, 104);
            this.projectOK.Name = "projectOK";
            this.projectOK.Size = new System.Drawing.Size(75, 23);
            this.projectOK.TabIndex = 1;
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
            this.projectCancel.TabIndex = 2;
            this.projectCancel.Text = "Cancel";
            this.projectCancel.UseVisualStyleBackColor = true;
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
            // addProjectTextBox
            // 
            this.addProjectTextBox.Location = new System.Drawing.Point(12, 68);
            this.addProjectTextBox.Name = "addProjectTextBox";
            this.addProjectTextBox.Size = new System.Drawing.Size(297, 20);
            this.addProjectTextBox.TabIndex = 0;
            // 
            // ProjectAddForm
            // 
            this.AcceptButton = this.projectOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.projectCancel;
            this.ClientSize = new System.Drawing.Size(321, 139);
            this.Controls.Add(this.addProjectTextBox);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.projectCancel);
            this.Controls.Add(this.projectOK);
            this.MaximumSize = new System.Drawing.Size(337, 178);
            this.MinimumSize = new System.Drawing.Size(337, 178);
            this.Name = "ProjectAddForm";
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
}
