/*
 * Lets the user edit the program's user settings in a PropertyGrid. The constructor reloads the
 * settings table taken from MainForm and copies it into a Preferences object, which the grid edits
 * on its own. Nothing reaches the settings until OK, which checks the naming pattern, notes
 * whether useRemoteSQL differs from the stored value, writes all values back with Store, saves,
 * and only then raises OnSQLChange. The converter classes turn string settings into fixed
 * drop-down lists, and the two attribute classes translate category and property keys through
 * myString when the grid asks for them.
 */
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
    /// datasheet format, automatic saving after a measurement, start-up behaviour, the switch
    /// between local database files and a SQL server (useRemoteSQL), the ASCII export format,
    /// automatic names, curve defaults and the measuring module's defaults. OK writes the user
    /// settings unless the naming pattern is refused; a changed useRemoteSQL is announced to
    /// MainForm.SQLChange.
    /// </summary>
    public class PropertiesForm : Form
    {
        /// <summary>
        /// Wired to MainForm.SQLChange in the constructor and raised only by OK, and only when
        /// useRemoteSQL has changed.
        /// </summary>
        public event SendMessage OnSQLChange;
        /// <summary>
        /// Same signature as EventHandler; OkButton_Click passes this form and its own click
        /// arguments.
        /// </summary>
        public delegate void SendMessage(object obj, EventArgs e);

        /// <summary>
        /// Taken from MainForm's userSettings; the constructor reloads it, and OK writes it back
        /// and saves it.
        /// </summary>
        private readonly UserSettingsStorage userSettings;
        /// <summary>
        /// The grid edits only this object; Cancel just closes, leaving the settings as they were
        /// loaded.
        /// </summary>
        private readonly Preferences preferences;
        private readonly myString LocalText = new myString();
        private PropertyGrid propertyGrid;
        private Button okButton;
        private Button cancelButton;

        public PropertiesForm()
        {
            // ObjectFactory must yield a MainForm here, because the next lines use it without a
            // null check.
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            userSettings = mainForm.userSettings;
            this.OnSQLChange += new SendMessage(mainForm.SQLChange);
            // Runs before Preferences copies the values, so the grid shows the table as LoadData
            // leaves it.
            userSettings.LoadData();
            preferences = new Preferences(userSettings);

            InitializeComponent();
            // Window and button texts come from localization keys; InitializeComponent sets none
            // of them.
            this.Text = LocalText.getLocalString("String251");
            okButton.Text = LocalText.getLocalString("String197");
            cancelButton.Text = LocalText.getLocalString("String198");
            // From here on the grid reads the Preferences properties together with their
            // attributes and converters.
            propertyGrid.SelectedObject = preferences;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Checked first, so a refused pattern stores nothing and keeps the dialog open for
            // correction.
            if (!userSettings.NamingPatternIsValid(preferences.autoNamingPattern))
            {
                MessageBox.Show(string.Format(LocalText.getLocalString("Preferences_autoNamingPatternInvalid"), preferences.autoNamingPattern), Text);
                return;
            }
            // Must run before Store, which overwrites the stored useRemoteSQL. A stored "false"
            // and a grid value of true give sqlChanged true, while after Store both would read
            // true.
            bool sqlChanged = preferences.useRemoteSQL != Convert.ToBoolean(userSettings["useRemoteSQL"].ToString());
            preferences.Store(userSettings);
            userSettings.Save();
            DialogResult = DialogResult.OK;
            // Raised after Save, so the handler finds the new value already stored; an unchanged
            // useRemoteSQL raises nothing.
            if (sqlChanged && OnSQLChange != null)
                OnSQLChange(this, e);
            Close();
        }

        /// <summary>
        /// The grid, docked Fill, is added before the bottom-docked button panel, so it takes the
        /// space the panel leaves. The right-to-left panel gets Cancel first, which places Cancel
        /// at the far right with OK to its left. Enter triggers OK through AcceptButton, and Escape
        /// closes the dialog as Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            propertyGrid = new PropertyGrid();
            okButton = new Button();
            cancelButton = new Button();
            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            SuspendLayout();
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.PropertySort = PropertySort.Categorized;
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
            ClientSize = new System.Drawing.Size(464, 600);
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
            /// <summary>
            /// Every key except UpdateCheckAddress is read without a presence check, so the
            /// settings must already hold them. UpdateCheckAddress falls back to a fixed address
            /// when it is absent.
            /// </summary>
            public Preferences(UserSettingsStorage settings)
            {
                ExportDataPath = settings["ExportDataPath"].ToString();
                DatasheetPath = settings["DatasheetPath"].ToString();
                DatasheetFormat = settings["DatasheetFormat"].ToString();
                // Convert.ToBoolean accepts "true" or "false" in any letter case, so the lowercase
                // text Store writes reads back; any other text throws FormatException.
                ExportDataAutoSave = Convert.ToBoolean(settings["ExportDataAutoSave"].ToString());
                DatasheetAutoSave = Convert.ToBoolean(settings["DatasheetAutoSave"].ToString());
                AutoConnect = Convert.ToBoolean(settings["AutoConnect"].ToString());
                OpenLastProject = Convert.ToBoolean(settings["OpenLastProject"].ToString());
                ShowSplashScreen = Convert.ToBoolean(settings["ShowSplashScreen"].ToString());
                ShowNewsOnStart = Convert.ToBoolean(settings["ShowNewsOnStart"].ToString());
                useRemoteSQL = Convert.ToBoolean(settings["useRemoteSQL"].ToString());
                UpdateCheckAddress = settings.Contains("UpdateCheckAddress") ? settings["UpdateCheckAddress"].ToString() : "https://vendor.example/version.html";
                AsciiFormatSelect = settings["AsciiFormatSelect"].ToString();
                AsciiEncoding = settings["AsciiEncoding"].ToString();
                ValueSeparator = settings["ValueSeparator"].ToString();
                LineSeparator = settings["LineSeparator"].ToString();
                DecimalSymbol = settings["DecimalSymbol"].ToString();
                ExportHeader = Convert.ToBoolean(settings["ExportHeader"].ToString());
                useTimestampExport = Convert.ToBoolean(settings["useTimestampExport"].ToString());
                useLegacyExportFileNames = Convert.ToBoolean(settings["useLegacyExportFileNames"].ToString());
                UseNamingPattern = Convert.ToBoolean(settings["UseNamingPattern"].ToString());
                autoNamingPattern = settings["autoNamingPattern"].ToString();
                projectWideNaming = Convert.ToBoolean(settings["projectWideNaming"].ToString());
                defaultCentering = settings["defaultCentering"].ToString();
                defaultClosing = settings["defaultClosing"].ToString();
                showCompleteDBPath = Convert.ToBoolean(settings["showCompleteDBPath"].ToString());
                DisableParameterCheck = Convert.ToBoolean(settings["DisableParameterCheck"].ToString());
                // Convert.ToInt32 reads the decimal text Store writes, e.g. "250" gives 250.
                // Non-numeric text throws FormatException, and values beyond the int range throw
                // OverflowException.
                WprimRing = Convert.ToInt32(settings["WprimRing"].ToString());
                WsecRing = Convert.ToInt32(settings["WsecRing"].ToString());
            }

            /// <summary>
            /// Writes each property under the same key the constructor reads it from. Renaming a
            /// property does not change its key, but renaming a key in only one of the two methods
            /// breaks the round trip.
            /// </summary>
            internal void Store(UserSettingsStorage settings)
            {
                Hashtable table = settings;
                table.Add("ExportDataPath", ExportDataPath);
                table.Add("DatasheetPath", DatasheetPath);
                table.Add("DatasheetFormat", DatasheetFormat);
                // Booleans are stored lowercased, e.g. True becomes "true", the form the
                // constructor and OkButton_Click parse back.
                table.Add("ExportDataAutoSave", ExportDataAutoSave.ToString().ToLower());
                table.Add("DatasheetAutoSave", DatasheetAutoSave.ToString().ToLower());
                table.Add("AutoConnect", AutoConnect.ToString().ToLower());
                table.Add("OpenLastProject", OpenLastProject.ToString().ToLower());
                table.Add("ShowSplashScreen", ShowSplashScreen.ToString().ToLower());
                table.Add("ShowNewsOnStart", ShowNewsOnStart.ToString().ToLower());
                table.Add("useRemoteSQL", useRemoteSQL.ToString().ToLower());
                table.Add("UpdateCheckAddress", UpdateCheckAddress);
                table.Add("AsciiFormatSelect", AsciiFormatSelect);
                table.Add("AsciiEncoding", AsciiEncoding);
                table.Add("ValueSeparator", ValueSeparator);
                table.Add("LineSeparator", LineSeparator);
                table.Add("DecimalSymbol", DecimalSymbol);
                table.Add("ExportHeader", ExportHeader.ToString().ToLower());
                table.Add("useTimestampExport", useTimestampExport.ToString().ToLower());
                table.Add("useLegacyExportFileNames", useLegacyExportFileNames.ToString().ToLower());
                table.Add("UseNamingPattern", UseNamingPattern.ToString().ToLower());
                table.Add("autoNamingPattern", autoNamingPattern);
                table.Add("projectWideNaming", projectWideNaming.ToString().ToLower());
                table.Add("defaultCentering", defaultCentering);
                table.Add("defaultClosing", defaultClosing);
                table.Add("showCompleteDBPath", showCompleteDBPath.ToString().ToLower());
                table.Add("DisableParameterCheck", DisableParameterCheck.ToString().ToLower());
                // Integers are stored as their decimal text, the form Convert.ToInt32 in the
                // constructor expects.
                table.Add("WprimRing", WprimRing.ToString());
                table.Add("WsecRing", WsecRing.ToString());
            }

            /// <summary>
            /// LocalCategory and LocalDisplayName carry localization keys, not display text. The
            /// grid groups properties by the translated category and labels them with the
            /// translated name.
            /// </summary>
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_ExportDataPath")] public string ExportDataPath { get; set; }
            [LocalCategory("Preferences_Datasheet"), LocalDisplayName("Preferences_DatasheetPath")] public string DatasheetPath { get; set; }
            /// <summary>
            /// The TypeConverter turns this string into a closed drop-down of the converter's
            /// values.
            /// </summary>
            [LocalCategory("Preferences_Datasheet"), LocalDisplayName("Preferences_DatasheetFormat"), TypeConverter(typeof(DatasheetFormatConverter))] public string DatasheetFormat { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_ExportDataAutoSave")] public bool ExportDataAutoSave { get; set; }
            [LocalCategory("Preferences_Datasheet"), LocalDisplayName("Preferences_DatasheetAutoSave")] public bool DatasheetAutoSave { get; set; }
            [LocalCategory("Preferences_General"), LocalDisplayName("Preferences_AutoConnect")] public bool AutoConnect { get; set; }
            [LocalCategory("Preferences_General"), LocalDisplayName("Preferences_OpenLastProject")] public bool OpenLastProject { get; set; }
            [LocalCategory("Preferences_General"), LocalDisplayName("Preferences_ShowSplashScreen")] public bool ShowSplashScreen { get; set; }
            [LocalCategory("Preferences_General"), LocalDisplayName("Preferences_ShowNewsOnStart")] public bool ShowNewsOnStart { get; set; }
            /// <summary>
            /// OkButton_Click compares this value with the stored one to decide whether OnSQLChange
            /// is raised.
            /// </summary>
            [LocalCategory("Preferences_General"), LocalDisplayName("Preferences_useRemoteSQL")] public bool useRemoteSQL { get; set; }
            [LocalCategory("Preferences_General"), LocalDisplayName("Preferences_UpdateCheckAddress")] public string UpdateCheckAddress { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_AsciiFormatSelect"), TypeConverter(typeof(AsciiFormatConverter))] public string AsciiFormatSelect { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_AsciiEncoding"), TypeConverter(typeof(AsciiEncodingConverter))] public string AsciiEncoding { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_ValueSeparator"), TypeConverter(typeof(SeparatorConverter))] public string ValueSeparator { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_LineSeparator"), TypeConverter(typeof(SeparatorConverter))] public string LineSeparator { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_DecimalSymbol"), TypeConverter(typeof(DecimalSymbolConverter))] public string DecimalSymbol { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_ExportHeader")] public bool ExportHeader { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_useTimestampExport")] public bool useTimestampExport { get; set; }
            [LocalCategory("Preferences_AsciiExport"), LocalDisplayName("Preferences_useLegacyExportFileNames")] public bool useLegacyExportFileNames { get; set; }
            [LocalCategory("Preferences_Naming"), LocalDisplayName("Preferences_UseNamingPattern")] public bool UseNamingPattern { get; set; }
            /// <summary>
            /// OK stores nothing while userSettings.NamingPatternIsValid rejects this pattern.
            /// </summary>
            [LocalCategory("Preferences_Naming"), LocalDisplayName("Preferences_autoNamingPattern")] public string autoNamingPattern { get; set; }
            [LocalCategory("Preferences_Naming"), LocalDisplayName("Preferences_projectWideNaming")] public bool projectWideNaming { get; set; }
            [LocalCategory("Preferences_Curves"), LocalDisplayName("Preferences_defaultCentering"), TypeConverter(typeof(CenteringConverter))] public string defaultCentering { get; set; }
            [LocalCategory("Preferences_Curves"), LocalDisplayName("Preferences_defaultClosing"), TypeConverter(typeof(ClosingConverter))] public string defaultClosing { get; set; }
            [LocalCategory("Preferences_Datasheet"), LocalDisplayName("Preferences_showCompleteDBPath")] public bool showCompleteDBPath { get; set; }
            [LocalCategory("Preferences_MeasuringModule"), LocalDisplayName("Preferences_DisableParameterCheck")] public bool DisableParameterCheck { get; set; }
            /// <summary>
            /// A plain int, edited through the grid's default Int32 conversion, which rejects text
            /// that isn't a whole number before it reaches this property.
            /// </summary>
            [LocalCategory("Preferences_MeasuringModule"), LocalDisplayName("Preferences_WprimRing")] public int WprimRing { get; set; }
            [LocalCategory("Preferences_MeasuringModule"), LocalDisplayName("Preferences_WsecRing")] public int WsecRing { get; set; }
        }

        /// <summary>
        /// A choice list of the values the setting's readers compare against; no other value is
        /// offered. The datasheet code writes ".html" or ".pdf" files; the separators are keys of
        /// ASCIIDataExport's symbol table, of which only ",", "." and ";" stand for themselves
        /// (the decimal symbol is also used as it is); defaultCentering other than "auto"/"on"
        /// means off, defaultClosing other than "on" means the automatic choice.
        /// </summary>
        private class ChoiceConverter : StringConverter
        {
            /// <summary>
            /// Set once by the subclass constructor; the order here is the order of the drop-down.
            /// </summary>
            private readonly string[] values;
            /// <summary>
            /// Protected, so only the subclasses below create instances. The grid builds those
            /// through the public parameterless constructors named in the TypeConverter attributes.
            /// </summary>
            protected ChoiceConverter(params string[] values) { this.values = values; }
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            /// <summary>
            /// Exclusive makes the grid offer a drop-down list only, with no free text entry.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Builds a new collection on each call from the subclass's values, in their given
                // order.
                return new StandardValuesCollection(values);
            }
        }
        private class DatasheetFormatConverter : ChoiceConverter { public DatasheetFormatConverter() : base(".pdf", ".html") { } }
        private class AsciiFormatConverter : ChoiceConverter { public AsciiFormatConverter() : base("legacy", "twocolumn", "multicolumn", "se") { } }
        private class AsciiEncodingConverter : ChoiceConverter { public AsciiEncodingConverter() : base("utf8", "1252") { } }
        private class SeparatorConverter : ChoiceConverter { public SeparatorConverter() : base("TAB", "CR", "LF", "CRLF", "SPACE", ",", ".", ";") { } }
        private class DecimalSymbolConverter : ChoiceConverter { public DecimalSymbolConverter() : base(".", ",", ";") { } }
        private class CenteringConverter : ChoiceConverter { public CenteringConverter() : base("auto", "on", "off") { } }
        private class ClosingConverter : ChoiceConverter { public ClosingConverter() : base("auto", "on") { } }

        /// <summary>
        /// CategoryAttribute calls GetLocalizedString once, the first time its Category is read,
        /// and keeps the result. A null result leaves the key itself as the heading.
        /// </summary>
        private class LocalCategoryAttribute : CategoryAttribute
        {
            public LocalCategoryAttribute(string label) : base(label) { }

            protected override string GetLocalizedString(string value)
            {
                // Creates a fresh myString for each lookup, because the attribute holds no
                // instance of its own.
                return new myString().getLocalString(value);
            }
        }

        /// <summary>
        /// Translates on every read of DisplayName rather than caching, and shows the key itself
        /// when the lookup returns null.
        /// </summary>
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
