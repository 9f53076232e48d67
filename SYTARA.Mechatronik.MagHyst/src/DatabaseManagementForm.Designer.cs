namespace SYTARA.Mechatronik.MagHyst
{
    partial class DatabaseManagementForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.databaseConnectionList = new System.Windows.Forms.ListBox();
            this.databaseOK = new System.Windows.Forms.Button();
            this.databaseCancel = new System.Windows.Forms.Button();
            this.databaseAdd = new System.Windows.Forms.Button();
            this.databaseDelete = new System.Windows.Forms.Button();
            this.databaseTest = new System.Windows.Forms.Button();
            this.databaseServer = new System.Windows.Forms.TextBox();
            this.databaseEdit = new System.Windows.Forms.Button();
            this.databaseServerLabel = new System.Windows.Forms.Label();
            this.databaseDatabaseLabel = new System.Windows.Forms.Label();
            this.databaseUsernameLabel = new System.Windows.Forms.Label();
            this.databasePasswortLabel = new System.Windows.Forms.Label();
            this.databaseDatabase = new System.Windows.Forms.TextBox();
            this.databaseUsername = new System.Windows.Forms.TextBox();
            this.databasePassword = new System.Windows.Forms.TextBox();
            this.databaseNew = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // databaseConnectionList
            // 
            this.databaseConnectionList.FormattingEnabled = true;
            this.databaseConnectionList.Location = new System.Drawing.Point(13, 13);
            this.databaseConnectionList.Name = "databaseConnectionList";
            this.databaseConnectionList.Size = new System.Drawing.Size(250, 82);
            this.databaseConnectionList.TabIndex = 0;
            this.databaseConnectionList.SelectedIndexChanged += new System.EventHandler(this.databaseConnectionList_SelectedIndexChanged);
            // 
            // databaseOK
            // 
            this.databaseOK.Location = new System.Drawing.Point(269, 13);
            this.databaseOK.Name = "databaseOK";
            this.databaseOK.Size = new System.Drawing.Size(75, 23);
            this.databaseOK.TabIndex = 1;
            this.databaseOK.Text = "OK";
            this.databaseOK.UseVisualStyleBackColor = true;
            this.databaseOK.Click += new System.EventHandler(this.databaseOK_Click);
            // 
            // databaseCancel
            // 
            this.databaseCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.databaseCancel.Location = new System.Drawing.Point(269, 42);
            this.databaseCancel.Name = "databaseCancel";
            this.databaseCancel.Size = new System.Drawing.Size(75, 23);
            this.databaseCancel.TabIndex = 2;
            this.databaseCancel.Text = "Cancel";
            this.databaseCancel.UseVisualStyleBackColor = true;
            // 
            // databaseAdd
            // 
            this.databaseAdd.Location = new System.Drawing.Point(269, 166);
            this.databaseAdd.Name = "databaseAdd";
            this.databaseAdd.Size = new System.Drawing.Size(75, 23);
            this.databaseAdd.TabIndex = 3;
            this.databaseAdd.Text = "Save";
            this.databaseAdd.UseVisualStyleBackColor = true;
            this.databaseAdd.Click += new System.EventHandler(this.databaseAdd_Click);
            // 
            // databaseDelete
            // 
            this.databaseDelete.Location = new System.Drawing.Point(269, 226);
            this.databaseDelete.Name = "databaseDelete";
            this.databaseDelete.Size = new System.Drawing.Size(75, 23);
            this.databaseDelete.TabIndex = 4;
            this.databaseDelete.Text = "Delete";
            this.databaseDelete.UseVisualStyleBackColor = true;
            this.databaseDelete.Click += new System.EventHandler(this.databaseDelete_Click);
            // 
            // databaseTest
            // 
            this.databaseTest.Location = new System.Drawing.Point(269, 137);
            this.databaseTest.Name = "databaseTest";
            this.databaseTest.Size = new System.Drawing.Size(75, 23);
            this.databaseTest.TabIndex = 5;
            this.databaseTest.Text = "Test";
            this.databaseTest.UseVisualStyleBackColor = true;
            this.databaseTest.Click += new System.EventHandler(this.databaseTest_Click);
            // 
            // databaseServer
            // 
            this.databaseServer.Location = new System.Drawing.Point(84, 139);
            this.databaseServer.Name = "databaseServer";
            this.databaseServer.Size = new System.Drawing.Size(100, 20);
            this.databaseServer.TabIndex = 6;
            this.databaseServer.TextChanged += new System.EventHandler(this.databaseSettings_TextChanged);
            // 
            // databaseEdit
            // 
            this.databaseEdit.Location = new System.Drawing.Point(269, 196);
            this.databaseEdit.Name = "databaseEdit";
            this.databaseEdit.Size = new System.Drawing.Size(75, 23);
            this.databaseEdit.TabIndex = 7;
            this.databaseEdit.Text = "Edit";
            this.databaseEdit.UseVisualStyleBackColor = true;
            this.databaseEdit.Click += new System.EventHandler(this.databaseEdit_Click);
            // 
            // databaseServerLabel
            // 
            this.databaseServerLabel.AutoSize = true;
            this.databaseServerLabel.Location = new System.Drawing.Point(12, 142);
            this.databaseServerLabel.Name = "databaseServerLabel";
            this.databaseServerLabel.Size = new System.Drawing.Size(41, 13);
            this.databaseServerLabel.TabIndex = 8;
            this.databaseServerLabel.Text = "Server:";
            // 
            // databaseDatabaseLabel
            // 
            this.databaseDatabaseLabel.AutoSize = true;
            this.databaseDatabaseLabel.Location = new System.Drawing.Point(12, 171);
            this.databaseDatabaseLabel.Name = "databaseDatabaseLabel";
            this.databaseDatabaseLabel.Size = new System.Drawing.Size(56, 13);
            this.databaseDatabaseLabel.TabIndex = 9;
            this.databaseDatabaseLabel.Text = "Database:";
            // 
            // databaseUsernameLabel
            // 
            this.databaseUsernameLabel.AutoSize = true;
            this.databaseUsernameLabel.Location = new System.Drawing.Point(12, 201);
            this.databaseUsernameLabel.Name = "databaseUsernameLabel";
            this.databaseUsernameLabel.Size = new System.Drawing.Size(58, 13);
            this.databaseUsernameLabel.TabIndex = 10;
            this.databaseUsernameLabel.Text = "Username:";
            // 
            // databasePasswortLabel
            // 
            this.databasePasswortLabel.AutoSize = true;
            this.databasePasswortLabel.Location = new System.Drawing.Point(12, 231);
            this.databasePasswortLabel.Name = "databasePasswortLabel";
            this.databasePasswortLabel.Size = new System.Drawing.Size(56, 13);
            this.databasePasswortLabel.TabIndex = 11;
            this.databasePasswortLabel.Text = "Password:";
            // 
            // databaseDatabase
            // 
            this.databaseDatabase.Location = new System.Drawing.Point(84, 168);
            this.databaseDatabase.Name = "databaseDatabase";
            this.databaseDatabase.Size = new System.Drawing.Size(100, 20);
            this.databaseDatabase.TabIndex = 12;
            this.databaseDatabase.TextChanged += new System.EventHandler(this.databaseSettings_TextChanged);
            // 
            // databaseUsername
            // 
            this.databaseUsername.Location = new System.Drawing.Point(84, 198);
            this.databaseUsername.Name = "databaseUsername";
            this.databaseUsername.Size = new System.Drawing.Size(100, 20);
            this.databaseUsername.TabIndex = 13;
            this.databaseUsername.TextChanged += new System.EventHandler(this.databaseSettings_TextChanged);
            // 
            // databasePassword
            // 
            this.databasePassword.Location = new System.Drawing.Point(84, 228);
            this.databasePassword.Name = "databasePassword";
            this.databasePassword.Size = new System.Drawing.Size(100, 20);
            this.databasePassword.TabIndex = 14;
            this.databasePassword.UseSystemPasswordChar = true;
            this.databasePassword.TextChanged += new System.EventHandler(this.databaseSettings_TextChanged);
            // 
            // databaseNew
            // 
            this.databaseNew.Location = new System.Drawing.Point(269, 72);
            this.databaseNew.Name = "databaseNew";
            this.databaseNew.Size = new System.Drawing.Size(75, 23);
            this.databaseNew.TabIndex = 15;
            this.databaseNew.Text = "New";
            this.databaseNew.UseVisualStyleBackColor = true;
            this.databaseNew.Click += new System.EventHandler(this.databaseNew_Click);
            // 
            // DatabaseManagementForm
            // 
            this.AcceptButton = this.databaseOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.databaseCancel;
            this.ClientSize = new System.Drawing.Size(356, 261);
            this.Controls.Add(this.databaseNew);
            this.Controls.Add(this.databasePassword);
            this.Controls.Add(this.databaseUsername);
            this.Controls.Add(this.databaseDatabase);
            this.Controls.Add(this.databasePasswortLabel);
            this.Controls.Add(this.databaseUsernameLabel);
            this.Controls.Add(this.databaseDatabaseLabel);
            this.Controls.Add(this.databaseServerLabel);
            this.Controls.Add(this.databaseEdit);
            this.Controls.Add(this.databaseServer);
            this.Controls.Add(this.databaseTest);
            this.Controls.Add(this.databaseDelete);
            this.Controls.Add(this.databaseAdd);
            this.Controls.Add(this.databaseCancel);
            this.Controls.Add(this.databaseOK);
            this.Controls.Add(this.databaseConnectionList);
            this.MaximumSize = new System.Drawing.Size(372, 300);
            this.MinimumSize = new System.Drawing.Size(372, 300);
            this.Name = "DatabaseManagementForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Database Management";
            this.Load += new System.EventHandler(this.DatabaseManagementForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox databaseConnectionList;
        private System.Windows.Forms.Button databaseOK;
        private System.Windows.Forms.Button databaseCancel;
        private System.Windows.Forms.Button databaseAdd;
        private System.Windows.Forms.Button databaseDelete;
        private System.Windows.Forms.Button databaseTest;
        private System.Windows.Forms.TextBox databaseServer;
        private System.Windows.Forms.Button databaseEdit;
        private System.Windows.Forms.Label databaseServerLabel;
        private System.Windows.Forms.Label databaseDatabaseLabel;
        private System.Windows.Forms.Label databaseUsernameLabel;
        private System.Windows.Forms.Label databasePasswortLabel;
        private System.Windows.Forms.TextBox databaseDatabase;
        private System.Windows.Forms.TextBox databaseUsername;
        private System.Windows.Forms.TextBox databasePassword;
        private System.Windows.Forms.Button databaseNew;
    }
}
