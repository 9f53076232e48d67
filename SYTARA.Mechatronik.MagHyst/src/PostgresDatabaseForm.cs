/*
 * Asks for a server, database, user name and password, builds a MagHystPostgresDB from them when
 * Test is clicked and, on OK, runs that instance's transferData and reports the outcome in a
 * message box. OK works only with the instance from the last Test, because each Test closes the
 * previous instance and replaces it, and closing the form by any route closes the current one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.MagHyst
{
    public class PostgresDatabaseForm : Form
    {
        /// <summary>
        /// Null until the first Test. Each Test replaces it with an instance built from the field
        /// values of that moment, so text edited after a passing Test is used only after another
        /// Test.
        /// </summary>
        private MagHystPostgresDB db;

        private IContainer components;

        private Button databaseCancel;

        private Button databaseOK;

        private TextBox databasePassword;

        private TextBox databaseUsername;

        private TextBox databaseDatabase;

        private Label databasePasswortLabel;

        private Label databaseUsernameLabel;

        private Label databaseDatabaseLabel;

        private Label databaseServerLabel;

        private TextBox databaseServer;

        private Button databaseTest;

        public PostgresDatabaseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs only after a successful Test: OK starts disabled and only a passing connectionTest
        /// enables it, so db is always set here.
        /// </summary>
        private void databaseOK_Click(object sender, EventArgs e)
        {
            // Disabling the form blocks further clicks while transferData runs on the UI thread.
            Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            // Set before the transfer, so the caller gets OK whether transferData returns true or
            // false; only the message differs.
            DialogResult = DialogResult.OK;
            if (db.transferData())
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Daten erfolgreich transferiert.");
            }
            else
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Fehler aufgetreten.");
            }
            Enabled = true;
            // Close raises FormClosing, whose handler closes db.
            Close();
        }

        /// <summary>
        /// If the test throws, OK is disabled again; if it returns false, OK keeps its current
        /// state.
        /// </summary>
        private void databaseTest_Click(object sender, EventArgs e)
        {
            if (db != null)
            {
                db.close();
            }
            db = new MagHystPostgresDB(databaseServer.Text, databaseDatabase.Text, databaseUsername.Text, databasePassword.Text);
            try
            {
                if (db.connectionTest())
                {
                    databaseOK.Enabled = true;
                }
            }
            catch (Exception exc)
            {
                databaseOK.Enabled = false;
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Releases the connection however the dialog closes, Cancel included; db stays null if
        /// Test was never clicked.
        /// </summary>
        private void PostgresDatabaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (db != null)
            {
                db.close();
            }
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
        /// The connection fields start with preset values. Cancel needs no handler, because its
        /// DialogResult closes the modal dialog.
        /// </summary>
        private void InitializeComponent()
        {
            databaseCancel = new System.Windows.Forms.Button();
            databaseOK = new System.Windows.Forms.Button();
            databasePassword = new System.Windows.Forms.TextBox();
            databaseUsername = new System.Windows.Forms.TextBox();
            databaseDatabase = new System.Windows.Forms.TextBox();
            databasePasswortLabel = new System.Windows.Forms.Label();
            databaseUsernameLabel = new System.Windows.Forms.Label();
            databaseDatabaseLabel = new System.Windows.Forms.Label();
            databaseServerLabel = new System.Windows.Forms.Label();
            databaseServer = new System.Windows.Forms.TextBox();
            databaseTest = new System.Windows.Forms.Button();
            SuspendLayout();
            databaseCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            databaseCancel.Location = new System.Drawing.Point(337, 78);
            databaseCancel.Name = "databaseCancel";
            databaseCancel.Size = new System.Drawing.Size(75, 23);
            databaseCancel.TabIndex = 4;
            databaseCancel.Text = "Cancel";
            databaseCancel.UseVisualStyleBackColor = true;
            databaseOK.Enabled = false;
            databaseOK.Location = new System.Drawing.Point(248, 78);
            databaseOK.Name = "databaseOK";
            databaseOK.Size = new System.Drawing.Size(75, 23);
            databaseOK.TabIndex = 3;
            databaseOK.Text = "OK";
            databaseOK.UseVisualStyleBackColor = true;
            databaseOK.Click += new System.EventHandler(databaseOK_Click);
            databasePassword.Location = new System.Drawing.Point(312, 38);
            databasePassword.Name = "databasePassword";
            databasePassword.Size = new System.Drawing.Size(100, 20);
            databasePassword.TabIndex = 23;
            databasePassword.Text = "postgres";
            databasePassword.UseSystemPasswordChar = true;
            databaseUsername.Location = new System.Drawing.Point(312, 12);
            databaseUsername.Name = "databaseUsername";
            databaseUsername.Size = new System.Drawing.Size(100, 20);
            databaseUsername.TabIndex = 22;
            databaseUsername.Text = "postgres";
            databaseDatabase.Location = new System.Drawing.Point(92, 38);
            databaseDatabase.Name = "databaseDatabase";
            databaseDatabase.Size = new System.Drawing.Size(100, 20);
            databaseDatabase.TabIndex = 21;
            databaseDatabase.Text = "modular_import";
            databasePasswortLabel.AutoSize = true;
            databasePasswortLabel.Location = new System.Drawing.Point(240, 41);
            databasePasswortLabel.Name = "databasePasswortLabel";
            databasePasswortLabel.Size = new System.Drawing.Size(56, 13);
            databasePasswortLabel.TabIndex = 20;
            databasePasswortLabel.Text = "Password:";
            databaseUsernameLabel.AutoSize = true;
            databaseUsernameLabel.Location = new System.Drawing.Point(240, 15);
            databaseUsernameLabel.Name = "databaseUsernameLabel";
            databaseUsernameLabel.Size = new System.Drawing.Size(58, 13);
            databaseUsernameLabel.TabIndex = 19;
            databaseUsernameLabel.Text = "Username:";
            databaseDatabaseLabel.AutoSize = true;
            databaseDatabaseLabel.Location = new System.Drawing.Point(20, 41);
            databaseDatabaseLabel.Name = "databaseDatabaseLabel";
            databaseDatabaseLabel.Size = new System.Drawing.Size(56, 13);
            databaseDatabaseLabel.TabIndex = 18;
            databaseDatabaseLabel.Text = "Database:";
            databaseServerLabel.AutoSize = true;
            databaseServerLabel.Location = new System.Drawing.Point(20, 15);
            databaseServerLabel.Name = "databaseServerLabel";
            databaseServerLabel.Size = new System.Drawing.Size(41, 13);
            databaseServerLabel.TabIndex = 17;
            databaseServerLabel.Text = "Server:";
            databaseServer.Location = new System.Drawing.Point(92, 12);
            databaseServer.Name = "databaseServer";
            databaseServer.Size = new System.Drawing.Size(100, 20);
            databaseServer.TabIndex = 16;
            databaseServer.Text = "localhost";
            databaseTest.Location = new System.Drawing.Point(117, 78);
            databaseTest.Name = "databaseTest";
            databaseTest.Size = new System.Drawing.Size(75, 23);
            databaseTest.TabIndex = 15;
            databaseTest.Text = "Test";
            databaseTest.UseVisualStyleBackColor = true;
            databaseTest.Click += new System.EventHandler(databaseTest_Click);
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(422, 113);
            Controls.Add(databasePassword);
            Controls.Add(databaseUsername);
            Controls.Add(databaseDatabase);
            Controls.Add(databasePasswortLabel);
            Controls.Add(databaseUsernameLabel);
            Controls.Add(databaseDatabaseLabel);
            Controls.Add(databaseServerLabel);
            Controls.Add(databaseServer);
            Controls.Add(databaseTest);
            Controls.Add(databaseCancel);
            Controls.Add(databaseOK);
            Name = "PostgresDatabaseForm";
            Text = "Daten zu PostgreSQL transferieren";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(PostgresDatabaseForm_FormClosing);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
