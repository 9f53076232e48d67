using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Preferences dialog (Extras > Preferences): the folders for datasheets and data export, the
    /// datasheet format, automatic saving after a measurement, start-up behaviour and the switch
    /// between local database files and a SQL server (useRemoteSQL). OK writes the user settings;
    /// a changed useRemoteSQL is announced to MainForm.SQLChange.
    /// </summary>
    public class PropertiesForm : Form
    {
        public event SendMessage OnSQLChange;
        public delegate void SendMessage(object obj, EventArgs e);

        private readonly UserSettingsStorage userSettings;
        private readonly Preferences preferences;
        private readonly myString LocalText = new myString();
        private PropertyGrid propertyGrid;
        private Button okButton;
        private Button cancelButton;

        public PropertiesForm()
        {
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            userSettings = mainForm.userSettings;
            this.OnSQLChange += new SendMessage(mainForm.SQLChange);
            userSettings.LoadData();
            preferences = new Preferences(userSettings);

            InitializeComponent();
            this.Text = LocalText.getLocalString("String251");
            okButton.Text = LocalText.getLocalString("String197");
            cancelButton.Text = LocalText.getLocalString("String198");
            propertyGrid.SelectedObject = preferences;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            bool sqlChanged = preferences.useRemoteSQL != Convert.ToBoolean(userSettings["useRemoteSQL"].ToString());
            preferences.Store(userSettings);
            userSettings.Save();
            DialogResult = DialogResult.OK;
            if (sqlChanged && OnSQLChange != null)
                OnSQLChange(this, e);
            Close();
        }

        private void InitializeComponent()
        {
            propertyGrid = new PropertyGrid();
            okButton = new Button();
            cancelButton = new Button();
            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            SuspendLayout();
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.PropertySort = PropertySort.NoSort;
            propertyGrid.ToolbarVisible = false;
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 40;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Padding = new Padding(6);
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.Click += new EventHandler(OkButton_Click);
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Size = new System.Drawing.Size(75, 23);
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(464, 330);
            Controls.Add(propertyGrid);
            Controls.Add(buttonPanel);
            MinimizeBox = false;
            Name = "PropertiesForm";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }

        /// <summary>
        /// The settings shown in the grid, read from and written back to the user settings.
        /// </summary>
        internal class Preferences
        {
            public Preferences(UserSettingsStorage settings)
            {
                ExportDataPath = settings["ExportDataPath"].ToString();
                DatasheetPath = settings["DatasheetPath"].ToString();
                DatasheetFormat = settings["DatasheetFormat"].ToString();
                ExportDataAutoSave = Convert.ToBoolean(settings["ExportDataAutoSave"].ToString());
                DatasheetAutoSave = Convert.ToBoolean(settings["DatasheetAutoSave"].ToString());
                AutoConnect = Convert.ToBoolean(settings["AutoConnect"].ToString());
                OpenLastProject = Convert.ToBoolean(settings["OpenLastProject"].ToString());
                ShowSplashScreen = Convert.ToBoolean(settings["ShowSplashScreen"].ToString());
                ShowNewsOnStart = Convert.ToBoolean(settings["ShowNewsOnStart"].ToString());
                useRemoteSQL = Convert.ToBoolean(settings["useRemoteSQL"].ToString());
                UpdateCheckAddress = settings.Contains("UpdateCheckAddress") ? settings["UpdateCheckAddress"].ToString() : "https://vendor.example/version.html";
            }

            internal void Store(UserSettingsStorage settings)
            {
                Hashtable table = settings;
                table.Add("ExportDataPath", ExportDataPath);
                table.Add("DatasheetPath", DatasheetPath);
                table.Add("DatasheetFormat", DatasheetFormat);
                table.Add("ExportDataAutoSave", ExportDataAutoSave.ToString().ToLower());
                table.Add("DatasheetAutoSave", DatasheetAutoSave.ToString().ToLower());
                table.Add("AutoConnect", AutoConnect.ToString().ToLower());
                table.Add("OpenLastProject", OpenLastProject.ToString().ToLower());
                table.Add("ShowSplashScreen", ShowSplashScreen.ToString().ToLower());
                table.Add("ShowNewsOnStart", ShowNewsOnStart.ToString().ToLower());
                table.Add("useRemoteSQL", useRemoteSQL.ToString().ToLower());
                table.Add("UpdateCheckAddress", UpdateCheckAddress);
            }

            [LocalDisplayName("Preferences_ExportDataPath")] public string ExportDataPath { get; set; }
            [LocalDisplayName("Preferences_DatasheetPath")] public string DatasheetPath { get; set; }
            [LocalDisplayName("Preferences_DatasheetFormat"), TypeConverter(typeof(DatasheetFormatConverter))] public string DatasheetFormat { get; set; }
            [LocalDisplayName("Preferences_ExportDataAutoSave")] public bool ExportDataAutoSave { get; set; }
            [LocalDisplayName("Preferences_DatasheetAutoSave")] public bool DatasheetAutoSave { get; set; }
            [LocalDisplayName("Preferences_AutoConnect")] public bool AutoConnect { get; set; }
            [LocalDisplayName("Preferences_OpenLastProject")] public bool OpenLastProject { get; set; }
            [LocalDisplayName("Preferences_ShowSplashScreen")] public bool ShowSplashScreen { get; set; }
            [LocalDisplayName("Preferences_ShowNewsOnStart")] public bool ShowNewsOnStart { get; set; }
            [LocalDisplayName("Preferences_useRemoteSQL")] public bool useRemoteSQL { get; set; }
            [LocalDisplayName("Preferences_UpdateCheckAddress")] public string UpdateCheckAddress { get; set; }
        }

        /// <summary>
        /// The datasheet code writes ".html" or ".pdf" files; no other value is offered.
        /// </summary>
        private class DatasheetFormatConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new[] { ".pdf", ".html" });
            }
        }

        private class LocalDisplayNameAttribute : DisplayNameAttribute
        {
            public LocalDisplayNameAttribute(string label) : base(label) { }

            public override string DisplayName
            {
                get { return new myString().getLocalString(DisplayNameValue) ?? DisplayNameValue; }
            }
        }
    }
}
