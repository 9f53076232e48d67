using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RaldeVel.RAM;
using System.Data;
using Microsoft.Data.SqlClient;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// This class provides a GUI-environment linking many dabatabase-functionalities.
    /// Its main function is to read and write databasettings from the DB.
    /// </summary>
    public partial class DatabaseManagementForm : Form
    {

        #region private members
        /// <summary>
        /// Dictionary of one or saved Database-Connections (Server,Adress,User,..)
        /// </summary>
        private Dictionary<short, DataRow> DBConnectionArray;

        /// <summary>
        /// contains all strings for this form
        /// </summary>
        private static myString LocalText;
        /// <summary>
        /// instance of a DatabaseManager class
        /// </summary>
        DatabaseManager databaseManager;

        #endregion
        #region events
        public event SendMessage OnDatabaseChange;
        public delegate void SendMessage(object obj, EventArgs e);
        #endregion

        /// <summary>
        /// This constructor creates the component of this form
        /// and initializes the dictionary. After these tasks, it calls the
        /// translate function to deal with language-issues.
        /// </summary>
        public DatabaseManagementForm()
        {
            // LocalText is static, so every new instance replaces the shared string table.
            LocalText = new myString();
            databaseManager = new DatabaseManager();
            DBConnectionArray = new Dictionary<short, System.Data.DataRow>();

            //if a GUI-environment for this simulation is running, send a message 
            //if something with saved databases has changed, relevant instances can handle it.
            MainForm frm = ObjectFactory.CreateInstance(
                  typeof(MainForm),
                  "MainForm") as MainForm;
            // The "as" cast yields null unless ObjectFactory returns a MainForm. In that case
            // nobody is notified of changes.
            if (null != frm)
            {
                this.OnDatabaseChange += new SendMessage(frm.DatabaseChange);
            }

            // translate must come after InitializeComponent, because the controls it labels exist
            // only from then on.
            InitializeComponent();
            translate();

        }


        #region methods
        /// <summary>
        /// This function deals with language specific issues and gets all adaptet strings.
        /// </summary>
        private void translate()
        {
            this.Text = LocalText.getLocalString("String215");
            databaseOK.Text = LocalText.getLocalString("String197");
            databaseCancel.Text = LocalText.getLocalString("String198");
            databaseAdd.Text = LocalText.getLocalString("String217");
            databaseTest.Text = LocalText.getLocalString("String216");
            databaseEdit.Text = LocalText.getLocalString("String218");
            databaseDelete.Text = LocalText.getLocalString("String219");
            databaseNew.Text = LocalText.getLocalString("String220");
            databaseDatabaseLabel.Text = LocalText.getLocalString("String299");
            databaseServerLabel.Text = LocalText.getLocalString("String298");
            databaseUsernameLabel.Text = LocalText.getLocalString("String300");
            databasePasswortLabel.Text = LocalText.getLocalString("String301");
        }

        /// <summary>
        /// This function closes the form. If something is selected in the 
        /// listbox with database connections, it saves the current connection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void databaseOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // With nothing selected the dialog closes with OK, but nothing is saved and no change
            // is announced.
            if (databaseConnectionList.SelectedIndex >= 0)
            {
                databaseManager.saveCurrentConnection(((ListBoxItem)this.databaseConnectionList.SelectedItem).HiddenValue);

                //if a GUI-environment for this simulation is running, send a message 
                //if something with saved databases has changed, relevant instances can handle it.
                if (null != this.OnDatabaseChange)
                {
                    // This is raised only after the selection has been saved, so a handler that
                    // reloads sees the new active connection.
                    OnDatabaseChange(this, e);
                }
            }
            Close();
        }

        /// <summary>
        /// With respect to the user-settings, this function constructs a DBConnection-string
        /// and tries to connect to the database. Feedback can be an success or 
        /// an error message.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void databaseTest_Click(object sender, EventArgs e)
        {
            string errorMessage = "";

            // The shared connection string stays set to these values even when the test fails.
            DataBase.ConnectionString = "Server='" + this.databaseServer.Text + 
                "';Database='" + databaseDatabase.Text +
                "';User Id='" + databaseUsername.Text +
                "';Password='" + databasePassword.Text + "';";

            try
            {
                // The connection is disposed right after Open, so only reachability and login are
                // checked.
                using (SqlConnection connection = new SqlConnection(DataBase.ConnectionString))
                {
                    connection.Open();
                }
            }
            catch (SqlException se)
            {

                switch (se.Number)
                {
                    //invalid server name
                    case 53: errorMessage = LocalText.getLocalString("String116");
                        break;
                    //database name is invalid
                    case 4060: errorMessage = LocalText.getLocalString("String119");
                        break;
                    //database server is unreachable/non-existent
                    case 10060: errorMessage = LocalText.getLocalString("String120");
                        break;
                    //user cannot login/does not exist
                    case 18456: errorMessage = LocalText.getLocalString("String121");
                        break;
                    //unknown error
                    default: errorMessage = LocalText.getLocalString("String213");
                        break;
                }

                MessageBox.Show(errorMessage, LocalText.getLocalString("String214"));
            }
            catch (ArgumentException ex)
            {
                // SqlConnection throws ArgumentException for a malformed connection string, for
                // example one built from a value with stray quotes.
                errorMessage = ex.Message;
                MessageBox.Show(errorMessage, LocalText.getLocalString("String214"));
            }


            if (errorMessage == "")
            {
                // Save is enabled only by a test run, and enableTest or a save turns it off again.
                databaseAdd.Enabled = true;
            }
        }

        /// <summary>
        /// Add the database-settings to the database and updates the GUI-listbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void databaseAdd_Click(object sender, EventArgs e)
        {
            addDatabaseSettings();
            updateListbox();

            // Each further save needs a new successful test.
            databaseAdd.Enabled = false;
        }

        /// <summary>
        /// Add a new database connection.
        /// </summary>
        private void addDatabaseSettings()
        {
            int id = 0;

            databaseManager.server = databaseServer.Text;
            databaseManager.database = databaseDatabase.Text;
            databaseManager.username = databaseUsername.Text;
            databaseManager.password = databasePassword.Text;

            // With no selection the settings are stored under a new id. With a selection, for
            // example after Edit, they are stored under the selected entry's id.
            if (databaseConnectionList.SelectedIndex < 0)
            {
                id = databaseManager.getSmallestFreeID();
            }
            else
            {
                id = ((ListBoxItem)this.databaseConnectionList.SelectedItem).HiddenValue;
            }
            databaseManager.addConnection(id);
        }

        /// <summary>
        /// Fill the GUI-listbox with saved databse connection.
        /// </summary>
        private void updateListbox()
        {
            int indexOfActualConnection = 0;
            this.databaseConnectionList.Items.Clear();
            databaseManager.ReadConnections(DBConnectionArray);
            if (DBConnectionArray != null && DBConnectionArray.Count > 0)
            {
                foreach (KeyValuePair<short, System.Data.DataRow> row in DBConnectionArray)
                {
                    databaseConnectionList.Items.Add(new ListBoxItem(
                        row.Value["Server"].ToString() + "/" + row.Value["Database"].ToString(),
                         row.Key));
                    if (databaseManager.id == row.Key)
                    {
                        indexOfActualConnection = databaseConnectionList.Items.Count - 1;
                    }
                }
                DBConnectionArray.Clear();
                // Setting SelectedIndex raises SelectedIndexChanged, which fills the boxes and
                // sets the buttons. If no key matches databaseManager.id, the first entry is
                // selected. An empty result selects nothing.
                databaseConnectionList.SelectedIndex = indexOfActualConnection;
            }
        }

        /// <summary>
        /// This function enables the databbaseSettings text boxen and enables 
        /// the editability of the database connections.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void databaseEdit_Click(object sender, EventArgs e)
        {
            databaseServer.Enabled = true;
            databaseDatabase.Enabled = true;
            databaseUsername.Enabled = true;
            databasePassword.Enabled = true;
            // Test is enabled at once because a selected entry already fills all four boxes. Save
            // still waits for a test.
            databaseTest.Enabled = true;
            // Edit and Delete stay off while the boxes are editable. Only a new selection turns
            // them back on.
            this.databaseEdit.Enabled = false;
            this.databaseDelete.Enabled = false;
        }

        /// <summary>
        /// Delete a selected database-connection from the selected database connection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void databaseDelete_Click(object sender, EventArgs e)
        {
            // Delete is only enabled by a selection, so SelectedItem is expected to be set here.
            databaseManager.delete(((ListBoxItem)this.databaseConnectionList.SelectedItem).HiddenValue);
            updateListbox();
            // The boxes are emptied after the list is reloaded. They end up empty even though the
            // reload may select an entry again.
            databaseServer.Text = "";
            databaseDatabase.Text = "";
            databaseUsername.Text = "";
            databasePassword.Text = "";
        }

        /// <summary>
        /// this function disable all elements on load of this form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DatabaseManagementForm_Load(object sender, EventArgs e)
        {
            // Edit and Delete are turned on by the selection handler, which the preselection in
            // updateListbox triggers.
            this.databaseAdd.Enabled = false;
            this.databaseEdit.Enabled = false;
            this.databaseDelete.Enabled = false;
            this.databaseTest.Enabled = false;
            // This runs before updateListbox, which preselects the entry whose key equals
            // databaseManager.id.
            databaseManager.getCurrentConnectionID();
            updateListbox();

        }

        /// <summary>
        /// Checks if all text/password-boxen have an entry or not. If one is 
        /// empty the test button is disabled.
        /// </summary>
        private void enableTest()
        {
            // Any edit after a test makes the test stale, so Save stays off until Test runs again.
            databaseAdd.Enabled = false;
            if (this.databaseServer.Text != "" && this.databaseDatabase.Text != ""
                   && this.databaseUsername.Text != "" && this.databasePassword.Text != "")
            {
                databaseTest.Enabled = true;
            }
            else
            {
                databaseTest.Enabled = false;
            }
        }
        #endregion
        #region events
        /// <summary>
        /// reads the database settings from actual selected connection in a listbox.
        /// Disables all setting-boxen and activates edit and delete buttons.
        /// Disables the test button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void databaseConnectionList_SelectedIndexChanged(object sender, EventArgs e)
        {

            databaseManager.ReadConnections(DBConnectionArray);
            // Filling the boxes below would otherwise run enableTest for each one, which disables
            // Save and turns Test on. The handlers are detached only while the stored values are
            // loaded, then attached again.
            this.databaseServer.TextChanged -= databaseSettings_TextChanged;
            this.databaseDatabase.TextChanged -= databaseSettings_TextChanged;
            this.databaseUsername.TextChanged -= databaseSettings_TextChanged;
            this.databasePassword.TextChanged -= databaseSettings_TextChanged;
            // ItemArray indices 0 to 3 are taken as server, database, user name and encoded
            // password, in that column order. The key is HiddenValue cast to short, matching the
            // dictionary key type.
            this.databaseServer.Text = DBConnectionArray[(short)((ListBoxItem)this.databaseConnectionList.SelectedItem).HiddenValue].ItemArray[0].ToString();
            this.databaseDatabase.Text = DBConnectionArray[(short)((ListBoxItem)this.databaseConnectionList.SelectedItem).HiddenValue].ItemArray[1].ToString();
            this.databaseUsername.Text = DBConnectionArray[(short)((ListBoxItem)this.databaseConnectionList.SelectedItem).HiddenValue].ItemArray[2].ToString();
            // The stored password is decoded for the box, and the box shows it masked.
            this.databasePassword.Text = databaseManager.getDecodedPassword(
                DBConnectionArray[(short)((ListBoxItem)this.databaseConnectionList.SelectedItem).HiddenValue].ItemArray[3].ToString());
            this.databaseServer.TextChanged += databaseSettings_TextChanged;
            this.databaseDatabase.TextChanged += databaseSettings_TextChanged;
            this.databaseUsername.TextChanged += databaseSettings_TextChanged;
            this.databasePassword.TextChanged += databaseSettings_TextChanged;
            this.databaseServer.Enabled = false;
            this.databaseDatabase.Enabled = false;
            this.databaseUsername.Enabled = false;
            this.databasePassword.Enabled = false;
            this.databaseTest.Enabled = false;
            this.databaseEdit.Enabled = true;
            this.databaseDelete.Enabled = true;

            // The dictionary is only a scratch buffer. It is emptied after each read, as
            // updateListbox also does.
            DBConnectionArray.Clear();
        }

        /// <summary>
        /// If one of the settings text is changed, check if all boxen have an entry.
        /// If yes, enable test.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void databaseSettings_TextChanged(object sender, EventArgs e)
        {
            enableTest();
        }

        /// <summary>
        /// Clear all text/password boxen and prepares the form for a new database connection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void databaseNew_Click(object sender, EventArgs e)
        {
            this.databaseServer.Text = "";
            this.databaseDatabase.Text = "";
            this.databaseUsername.Text = "";
            this.databasePassword.Text = "";
            this.databaseServer.Enabled = true;
            this.databaseDatabase.Enabled = true;
            this.databaseUsername.Enabled = true;
            this.databasePassword.Enabled = true;
            this.databaseTest.Enabled = false;
            this.databaseEdit.Enabled = false;
            this.databaseDelete.Enabled = false;
            // The selection handler reads SelectedItem without a check, and ClearSelected leaves
            // it null. Detaching first keeps the handler from running with no selection.
            this.databaseConnectionList.SelectedIndexChanged -= new System.EventHandler(this.databaseConnectionList_SelectedIndexChanged);
            // With no selection, the next Save gets a new id from getSmallestFreeID instead of
            // overwriting an entry.
            this.databaseConnectionList.ClearSelected();
            this.databaseConnectionList.SelectedIndexChanged += new System.EventHandler(this.databaseConnectionList_SelectedIndexChanged);
        }
        #endregion
    }
}
