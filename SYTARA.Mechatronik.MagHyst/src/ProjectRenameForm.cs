/*
 * Dialog for renaming the current project: it pre-fills a text box with the current project name,
 * and OK renames the project through DataBase, then notifies OnProjectChange subscribers. The
 * constructor subscribes the main form if the factory returns one. It then replaces the designer's
 * English captions with localized strings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst
{
    public class ProjectRenameForm : Form
    {
        public delegate void SendMessage(object obj, EventArgs e);

        private readonly myString LocalText = new myString();

        private IContainer components;

        private Button projectOK;

        private Button projectCancel;

        private TextBox textBox1;

        private TextBox addProjectTextBox;

        public event SendMessage OnProjectChange;

        public ProjectRenameForm()
        {
            if (ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") is MainForm mainForm)
            {
                OnProjectChange += mainForm.ProjectChange;
            }
            InitializeComponent();
            CancelButton = projectCancel;
            // Must run after InitializeComponent, because it writes to controls that method
            // creates.
            Translate();
        }

        private void Translate()
        {
            Text = LocalText.getLocalString("String201");
            textBox1.Text = LocalText.getLocalString("String202");
            projectOK.Text = LocalText.getLocalString("String197");
            projectCancel.Text = LocalText.getLocalString("String198");
        }

        private void ProjectForm_Load(object sender, EventArgs e)
        {
            addProjectTextBox.MaxLength = 100;
            addProjectTextBox.Text = DataBase.GetCurrentProjectName();
        }

        private void ProjectForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void ProjectOK_Click(object sender, EventArgs e)
        {
            // An empty name skips the rename, but the change event is still raised and the dialog
            // still closes.
            if (addProjectTextBox.Text.Length > 0)
            {
                DataBase.Rename(addProjectTextBox.Text);
            }
            OnProjectChange?.Invoke(this, e);
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The dialog and the description box keep a fixed size because their minimum and maximum
        /// sizes match; Translate overwrites the captions set here.
        /// </summary>
        private void InitializeComponent()
        {
            projectOK = new System.Windows.Forms.Button();
            projectCancel = new System.Windows.Forms.Button();
            textBox1 = new System.Windows.Forms.TextBox();
            addProjectTextBox = new System.Windows.Forms.TextBox();
            SuspendLayout();
            projectOK.Location = new System.Drawing.Point(155, 104);
            projectOK.Name = "projectOK";
            projectOK.Size = new System.Drawing.Size(75, 23);
            projectOK.TabIndex = 1;
            projectOK.Text = "OK";
            projectOK.UseVisualStyleBackColor = true;
            projectOK.Click += new System.EventHandler(ProjectOK_Click);
            projectCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            projectCancel.Location = new System.Drawing.Point(236, 104);
            projectCancel.Name = "projectCancel";
            projectCancel.Size = new System.Drawing.Size(75, 23);
            projectCancel.TabIndex = 2;
            projectCancel.Text = "Cancel";
            projectCancel.UseVisualStyleBackColor = true;
            textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textBox1.Location = new System.Drawing.Point(12, 13);
            textBox1.MaximumSize = new System.Drawing.Size(299, 49);
            textBox1.MinimumSize = new System.Drawing.Size(299, 49);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.Size = new System.Drawing.Size(299, 49);
            textBox1.TabIndex = 4;
            textBox1.Text = "Please select the project to open from the dropdown list and click OK to load the project.";
            addProjectTextBox.Location = new System.Drawing.Point(12, 68);
            addProjectTextBox.Name = "addProjectTextBox";
            addProjectTextBox.Size = new System.Drawing.Size(297, 20);
            addProjectTextBox.TabIndex = 0;
            AcceptButton = projectOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = projectCancel;
            ClientSize = new System.Drawing.Size(321, 139);
            Controls.Add(addProjectTextBox);
            Controls.Add(textBox1);
            Controls.Add(projectCancel);
            Controls.Add(projectOK);
            MaximumSize = new System.Drawing.Size(337, 178);
            MinimumSize = new System.Drawing.Size(337, 178);
            Name = "ProjectRenameForm";
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Text = "Open Project";
            Load += new System.EventHandler(ProjectForm_Load);
            KeyUp += new System.Windows.Forms.KeyEventHandler(ProjectForm_KeyUp);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
