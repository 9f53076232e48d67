/*
 * Keeps the application's user settings as key/value pairs in a Hashtable, stored with
 * BinaryFormatter in a file under the folder named by the APPDATA environment variable. The
 * constructor fixes the file path and loads it. On first run BuildHashTable fills in defaults and
 * writes the file, which LoadData then reads back through a binder that limits the types it will
 * rebuild. A file that fails to deserialize is moved to a .backup copy, the defaults are rebuilt
 * and a damagedConfigFile flag is stored. The naming-pattern methods read the autoNamingPattern
 * entry, whose bracketed blocks hold start, increment and format values; they validate it, turn it
 * into a matching regex, or split it into per-block parameter arrays.
 */
using System;
using System.Linq;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// BinaryFormatter needs this attribute to write the object in Save, and to rebuild it as a
    /// UserSettingsStorage on load.
    /// </summary>
    [Serializable]
    /// <summary>
    /// Extends a hashtable by serializing options.
    /// </summary>
    public class UserSettingsStorage : Hashtable
    {
        /// <summary>
        /// Full path of the settings file. It is assigned only by the public constructor, so an
        /// instance rebuilt by the deserialization constructor has no path.
        /// </summary>
        readonly String fileName;

        /// <summary>
        /// Constructor of the object
        /// </summary>
        public UserSettingsStorage(String company = "ExampleCompany", String application = "MagHyst modular", String fileName = "maghyst.user.settings")
        {
            //evalute path for storing the user settings
            String path = System.Environment.GetEnvironmentVariable("APPDATA");
            // The folder is APPDATA plus the application name; the settings file sits directly
            // inside it.
            String configFolder = path + @"\" + application;

            // Directory.CreateDirectory also creates missing parent folders and does nothing when
            // the folder already exists.
            if (File.Exists(configFolder) == false)
                Directory.CreateDirectory(path + @"\" + application);
            // This must be set before LoadData, because LoadData, BuildHashTable and Save all use
            // this path.
            this.fileName = configFolder + @"\" + fileName;
            LoadData();
        }
        /// <summary>
        /// BinaryFormatter calls this when it rebuilds a stored instance, and Hashtable restores
        /// the entries from info. Because fileName stays unassigned here, LoadData copies the
        /// entries into the live object instead of keeping the rebuilt one.
        /// </summary>
        protected UserSettingsStorage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Restricts deserialization to the types a settings file may contain.
        /// </summary>
        private sealed class SettingsBinder : SerializationBinder
        {
            /// <summary>
            /// The stream holds the stored object's own type, UserSettingsStorage, along with the
            /// types of its contents, so every one of them must appear here or loading fails.
            /// </summary>
            private static readonly Type[] allowedTypes =
            {
                typeof(Hashtable), typeof(UserSettingsStorage), typeof(string), typeof(bool),
                typeof(int), typeof(long), typeof(double), typeof(decimal), typeof(DateTime),
                typeof(object[]), typeof(string[])
            };

            /// <summary>
            /// Only typeName is compared, so a listed type loads no matter which assembly name the
            /// stream records for it.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in allowedTypes)
                {
                    if (type.FullName == typeName)
                        return type;
                }
                // LoadData catches this exception and treats the file as damaged, so an entry of
                // an unlisted type sends the whole file to the backup path.
                throw new SerializationException("Type not allowed in settings file: " + typeName);
            }
        }

        /// <summary>
        /// Loads the data of the user serizalization from the current path.
        /// </summary>
        public void LoadData()
        {
            //If there is no config file: create one!
            if (File.Exists(fileName) == false)
                BuildHashTable();
            //read data...
            FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate);
            if (fs != null)
            {
                try
                {
                    // The cast succeeds for a stored UserSettingsStorage because it derives from
                    // Hashtable.
                    Hashtable htNew = (Hashtable)(new BinaryFormatter { Binder = new SettingsBinder() }.Deserialize(fs));
                    foreach (DictionaryEntry de in htNew)
                    {
                        // Writing through the indexer overwrites defaults that were already
                        // present and keeps keys the file lacks. It also leaves this object's path
                        // in place, because the rebuilt object is not kept.
                        this[de.Key] = de.Value;
                    }
                }

                catch (SerializationException)
                {
                    // Config file is damaged
                    fs.Close();
                    // File.Move throws when the target already exists, so an older backup is
                    // removed first; the stream was closed above because the file cannot be moved
                    // while it is open.
                    if (File.Exists(fileName + ".backup"))
                        File.Delete(fileName + ".backup");
                    // The damaged file is kept as the .backup copy, so the path is free when Save
                    // creates a new file.
                    File.Move(fileName, fileName + ".backup");
                    // Deserialize threw before any entries were copied, so this fills every key
                    // that was not already in memory; its own Save then writes a fresh file.
                    this.BuildHashTable();
                    // BuildHashTable has just stored "false" for this key, and the overridden Add
                    // replaces it instead of throwing on the duplicate key.
                    this.Add("damagedConfigFile", "true");
                    // A second write is needed so the "true" flag reaches the new file.
                    this.Save();
                    // The finally block still runs after this return; it calls Close on the stream
                    // that is already closed.
                    return;
                }

            
                finally
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Saves the data of the user serizalization to the current path.
        /// </summary>
        public void Save()
        {
            // FileMode.Create truncates an existing file, so each save replaces the whole file.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            if (fs != null)
            {
                try
                {
                    // The whole object is written, so its type is recorded as UserSettingsStorage,
                    // which the binder accepts when the file is loaded again.
                    new BinaryFormatter().Serialize(fs, this);
                }

                finally
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate key; this override stores the new value instead, so
        /// Add works as insert-or-replace.
        /// </summary>
        public override void Add(object key, object value)
        {
            if (ContainsKey(key))
                this[key] = value;
            else
                base.Add(key, value);
        }

        /// <summary>
        /// Create/Rebuilt a key/value pair hashtable.
        /// </summary>
        public void BuildHashTable()
        {
            //Language
            if (ContainsKey("Language") == false)
                Add("Language", "de-DE");
            //License
            if (ContainsKey("License") == false)
                Add("License", "LICENSE_KEY_PLACEHOLDER");
            //ValueSeparator
            if (ContainsKey("ValueSeparator") == false)
                Add("ValueSeparator", "TAB");
            //LineSeparator
            if (ContainsKey("LineSeparator") == false)
                Add("LineSeparator", "CRLF");
            //DecimalSymbol
            if (ContainsKey("DecimalSymbol") == false)
                Add("DecimalSymbol", ".");
            //LastProjectFileName
            if (ContainsKey("ProjectFileName") == false)
                Add("ProjectFileName", "");
            //ConnectionString
            if (ContainsKey("ConnectionString") == false)
                Add("ConnectionString", "");
            //useRemoteSQL
            if (ContainsKey("useRemoteSQL") == false)
                Add("useRemoteSQL", "false");
            //isExpressInstance
            if (ContainsKey("isExpressInstance") == false)
                Add("isExpressInstance", "false");
            //openLastProject
            if (ContainsKey("OpenLastProject") == false)
                Add("OpenLastProject", "true");
            //ExportDataPath
            if (ContainsKey("ExportDataPath") == false)
                Add("ExportDataPath", System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\MagHyst" + "\\ASCIIExports");
            //DatasheetPath
            if (ContainsKey("DatasheetPath") == false)
                Add("DatasheetPath", System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\MagHyst" + "\\DataSheets");
            //AutoConnect
            if (ContainsKey("AutoConnect") == false)
                Add("AutoConnect", "true");
            //ExportDataAutoSave
            if (ContainsKey("ExportDataAutoSave") == false)
                Add("ExportDataAutoSave", "false");
            //DatasheetAutoSave
            if (ContainsKey("DatasheetAutoSave") == false)
                Add("DatasheetAutoSave", "false");
            //InstanceName
            if (ContainsKey("InstanceName") == false)
                Add("InstanceName", "");
            //ExportHeader
            if (ContainsKey("ExportHeader") == false)
                Add("ExportHeader", "true");
            //ShowSplashScreen
            if (ContainsKey("ShowSplashScreen") == false)
                Add("ShowSplashScreen", "true");
            //DisableParameterCheck
            if (ContainsKey("DisableParameterCheck") == false)
                Add("DisableParameterCheck", "false");
            //HideCurve0
            if (ContainsKey("HideCurve0") == false)
                Add("HideCurve0", "true");
            // AutoColor
            if (ContainsKey("AutoColor") == false)
                Add("AutoColor", "false");
            // WprimRing
            if (ContainsKey("WprimRing") == false)
                Add("WprimRing", "185");
            // WsecRing
            if (ContainsKey("WsecRing") == false)
                Add("WsecRing", "185");
            // WprimLinMA
            if (ContainsKey("WprimLinMA") == false)
                Add("WprimLinMA", "400");
            // WsecLinMA
            if (ContainsKey("WsecLinMA") == false)
                Add("WsecLinMA", "400");
            // HallCoefficientLinMA
            if (ContainsKey("HallCoefficientLinMA") == false)
                Add("HallCoefficientLinMA", "0,5");
            // WprimSheetMA
            if (ContainsKey("WprimSheetMA") == false)
                Add("WprimSheetMA", "204");
            // WsecSheetMA    
            if (ContainsKey("WsecSheetMA") == false)
                Add("WsecSheetMA", "217");
            // HallCoefficientSheetMA
            if (ContainsKey("HallCoefficientSheetMA") == false)
                Add("HallCoefficientSheetMA", "0,6");
            // StrayFieldCoefficient
            if (ContainsKey("StrayFieldCoefficient") == false)
                Add("StrayFieldCoefficient", "0,000003");
            // useTimestampExport
            if (ContainsKey("useTimestampExport") == false)
                Add("useTimestampExport", "false");
            // damagedConfigFile
            if (ContainsKey("damagedConfigFile") == false)
                Add("damagedConfigFile", "false");
            // seperateDatasheets
            if (ContainsKey("seperateDatasheets") == false)
                Add("seperateDatasheets", "false");
            // InternalResistance
            if (ContainsKey("InternalResistance") == false)
                Add("InternalResistance", "0");
            // ProjectID
            if (ContainsKey("ProjectID") == false)
                Add("ProjectID", "1");
            // ShowAllMeasurements
            if (ContainsKey("ShowAllMeasurements") == false)
                Add("ShowAllMeasurements", "0");
            // currentDBConnectionID
            if (ContainsKey("currentDBConnectionID") == false)
                Add("currentDBConnectionID", "");
            // baudRate
            if (ContainsKey("baudRate") == false)
                Add("baudRate", "937500");
            // Remote database connection entries start empty.
            if (ContainsKey("remoteDBServer") == false)
                Add("remoteDBServer", "");
            if (ContainsKey("remoteDBDatabase") == false)
                Add("remoteDBDatabase", "");
            if (ContainsKey("remoteDBUsername") == false)
                Add("remoteDBUsername", "");
            if (ContainsKey("remoteDBPassword") == false)
                Add("remoteDBPassword", "");
            // AsciiFormatSelect
            if (ContainsKey("AsciiFormatSelect") == false)
                Add("AsciiFormatSelect", "legacy");
            // AsciiEncoding
            if (ContainsKey("AsciiEncoding") == false)
                Add("AsciiEncoding", "utf8");
            // ShowNewsOnStart
            if (ContainsKey("ShowNewsOnStart") == false)
                Add("ShowNewsOnStart", "true");
            // DatasheetFormat
            if (ContainsKey("DatasheetFormat") == false)
                Add("DatasheetFormat", ".pdf");
            //defaultCentering
            if (ContainsKey("defaultCentering") == false)
                Add("defaultCentering", "auto");
            //defaultClosing
            if (ContainsKey("defaultClosing") == false)
                Add("defaultClosing", "auto");
            //Legacy naming for export files
            if (ContainsKey("useLegacyExportFileNames") == false)
                Add("useLegacyExportFileNames", "false");
            //Show complete path to SQLite database
            if (ContainsKey("showCompleteDBPath") == false)
                Add("showCompleteDBPath", "true");
            // autoNamingPattern
            if (ContainsKey("autoNamingPattern") == false)
                Add("autoNamingPattern", "[1:1:000]");
            // UseNamingPattern
            if (ContainsKey("UseNamingPattern") == false)
                Add("UseNamingPattern", "true");
            // projectWideNaming
            if (ContainsKey("projectWideNaming") == false)
                Add("projectWideNaming", "true");

            // Every call writes the file, including the calls that LoadData makes on first run and
            // after a damaged load.
            Save();
        }

        /// <summary>
        /// Returns true when the pattern is syntactically usable. A null argument means the stored
        /// autoNamingPattern is checked. For example, "[1:1:000]" passes, while "a[1]]",
        /// "[1:2:3:4]" and "\x" fail.
        /// </summary>
        public bool NamingPatternIsValid(string pattern = null)
        {
            string namingPattern;
            // With a null argument and no stored pattern, namingPattern stays null and the check
            // below returns false.
            if (pattern == null && ContainsKey("autoNamingPattern"))
            {
                namingPattern = this["autoNamingPattern"].ToString();
            }
            else
            {
                namingPattern = pattern;
            }

            // check for null or empty common errors
            if (namingPattern == null || namingPattern == "" || namingPattern != RemoveInvalidColonsInNamingPattern(namingPattern))
            {
                // RemoveInvalidColonsInNamingPattern changes the string only when a ':' lies
                // outside a block, so any difference marks a stray colon. For example, "a:b[1]"
                // fails here.
                return false;
            }

            // Scanner state: whether the scan is inside an unescaped block, and whether the
            // previous character was a backslash.
            bool isConversion = false;
            bool isBackslash = false;
            // Collects the characters of the current block since the last ':' so they can be
            // checked as a number or a format.
            string fileNameAppendix = "";
            // Counts the colons of the current block: 0 or 1 means start or start:increment, and 2
            // means a format part follows.
            int colonCounter = 0;

            foreach (char ch in namingPattern)
            {
                if (ch == '[')
                {
                    // A '[' while a block is open is rejected, whether or not it is escaped.
                    if (isConversion)
                    {
                        // '[' inside of conversion block is not valid
                        return false;
                    }
                    else
                    {
                        // An escaped "\[" outside a block is a literal character and does not open
                        // a block.
                        if (!isBackslash)
                        {
                            // entering conversion block or escaping '[' character
                            isConversion = true;
                        }
                    }
                }
                else if (ch == ']')
                {
                    if (isConversion)
                    {
                        // Within a block, "\]" is rejected, because only brackets outside blocks
                        // can be escaped.
                        if (isBackslash)
                        {
                            // escaped ']' inside of a conversion block is not valid
                            return false;
                        }
                        else
                        {
                            // leaving conversion block
                            isConversion = false;

                            // check for things like "[1:0:0:]" or "[0.5::00.1]"
                            switch (colonCounter)
                            {
                                case 0:
                                // With at most one colon, the text after the last colon must parse
                                // as a decimal under the current culture; an empty part such as
                                // "[]" or "[5:]" is allowed.
                                case 1:
                                    // check if nothing was set between "[]"
                                    if (fileNameAppendix.Length > 0)
                                    {
                                        // set value is not a valid number
                                        decimal number1;
                                        if (!decimal.TryParse(fileNameAppendix, out number1))
                                        {
                                            return false;
                                        }
                                    }
                                    break;
                                // With two colons, the last part must be a number format of '0'
                                // and '#' characters with an optional fractional part. For
                                // example, "000" and "0.00" pass, while "0,0" fails.
                                case 2:
                                    // check if nothing was set between "[]"
                                    if (fileNameAppendix.Length > 0)
                                    {
                                        // set value does not match the format string, "0", "00", "0.0",...
                                        if (!Regex.IsMatch(fileNameAppendix, @"^([0#]+(\.[#0]+)?)$"))
                                        {
                                            return false;
                                        }
                                    }
                                    break;
                                default:
                                    // Three or more colons in one block are rejected.
                                    return false;
                            }
                            // The colon count is reset for the next block.
                            colonCounter = 0;
                        }
                    }
                    else
                    {
                        // An unescaped ']' with no open block is rejected, while an escaped "\]"
                        // outside a block is literal text.
                        if (!isBackslash)
                        {
                            // missing '[' character
                            return false;
                        }
                    }
                }
                else
                {
                    // only '[' and ']' may be escaped
                    if (isBackslash)
                    {
                        // A backslash followed by anything but a bracket is rejected; this
                        // includes a backslash followed by another backslash.
                        return false;
                    }

                    
                    if (ch == ':')
                    {
                        // ':' separates the numbers for conversion
                        colonCounter += 1;
                        // Each part before a colon must be empty or a decimal. For example, in
                        // "[a:1]" the 'a' fails here.
                        if (fileNameAppendix.Length > 0)
                        {
                            // the previous value for conversion must be a number
                            decimal number;
                            if (!decimal.TryParse(fileNameAppendix, out number))
                            {
                                return false;
                            }
                        }
                        fileNameAppendix = "";
                    }
                    else if (isConversion)
                    {
                        // adding character to conversion
                        fileNameAppendix += ch;
                    }
                }

                // check for escaping character
                if (ch == '\\')
                {
                    // The flag covers only the next character, because every other character
                    // clears it below.
                    isBackslash = true;
                }
                else
                {
                    isBackslash = false;
                }
            }

            // A block left open, or a trailing backslash, makes the pattern incomplete.
            if (isConversion || isBackslash)
            {
                // '[' and/or '\' were not closed correctly
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an anchored regex that matches names made from the stored autoNamingPattern. Each
        /// block becomes one number group, and the text outside blocks is matched literally. For
        /// example, "Sample[1:1:000]" becomes ^Sample(-?\d+(\.\d+)?)$ when the culture's decimal
        /// separator is '.'.
        /// </summary>
        public String ConvertNamingPatternInRegex()
        {
            String regexString = "";
            // The separator comes from the current culture, so the regex matches numbers written
            // with that culture's separator.
            String numberSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            // The separator is preceded by a backslash so that a separator such as '.' is matched
            // literally.
            String regexNumberPattern = @"(-?\d+(\" + numberSeparator + @"\d+)?)";
            Boolean isConversion = false;
            Boolean isBackslash = false;
            foreach (char ch in this["autoNamingPattern"].ToString())
            {
                if (ch == '[')
                {
                    // After a backslash outside a block, '[' is emitted as a literal and does not
                    // open a block.
                    if (isBackslash)
                    {
                        // escaped character
                        regexString += @"\[";
                        isBackslash = false;
                    }
                    else
                    {
                        // enters conversion block
                        isConversion = true;
                        // The whole block is replaced by one number group, and the characters
                        // inside it are dropped by the branch below.
                        regexString += regexNumberPattern;
                    }
                }
                else if (ch == ']')
                {
                    // An escaped ']' becomes a literal; an unescaped one only closes the block and
                    // adds nothing to the regex.
                    if (isBackslash)
                    {
                        // escaped character
                        regexString += @"\]";
                        isBackslash = false;
                    }
                    else
                    {
                        // leaves conversion block
                        isConversion = false;
                    }
                }
                else
                {
                    // Characters inside a block, including backslashes, add nothing to the regex.
                    if (!isConversion)
                    {
                        if (ch == '\\')
                        {
                            // entering escaping character
                            isBackslash = true;
                            // The backslash itself is not emitted; continue skips the rest of the
                            // loop body so the flag is still set for the next character.
                            continue;
                        }
                        else
                        {
                            // add non conversion character
                            isBackslash = false;
                            // Regex.Escape makes characters such as '.', '(' or '+' in the pattern
                            // match literally.
                            regexString += Regex.Escape(ch.ToString());
                        }
                    }
                }
            }

            // making sure, that the pattern is full match
            regexString = @"^" + regexString + "$";

            return regexString;
        }

        /// <summary>
        /// Copies the input but drops every ':' outside an unescaped block. For example, "a:b[1:2]"
        /// becomes "ab[1:2]". NamingPatternIsValid relies on this to detect stray colons.
        /// </summary>
        public String RemoveInvalidColonsInNamingPattern(string inputString)
        {
            String returnString = "";
            Boolean isConversion = false;
            Boolean isBackslash = false;

            foreach (char ch in inputString)
            {
                // A bracket preceded by a backslash is literal and does not change the block
                // state.
                if (ch == '[' && !isBackslash)
                {
                    isConversion = true;
                }
                else if (ch == ']' && !isBackslash)
                {
                    isConversion = false;
                }

                if (ch == ':')
                {
                    // just add ":" if inside of conversion block
                    if (isConversion)
                    {
                        returnString += ch;
                    }
                }
                else
                {
                    // append ordinary character
                    returnString += ch;
                }

                // check for escaping character
                if (ch == '\\')
                {
                    // The flag is set only for the character right after a backslash.
                    isBackslash = true;
                }
                else
                {
                    isBackslash = false;
                }
            }

            return returnString;
        }

        // extract the parameters for naming algorithm from autoNamingPattern
        public void ExtractAutoNamingParameters(out decimal[] startValues, out decimal[] incrementValues, out String[] formatValues)
        {
            // first get all the number placeholders (enclosed by []), skipping escaped [], e.g. "\\[1:2\\[q]"
            MatchCollection patternMatches = Regex.Matches(this["autoNamingPattern"].ToString(), @"\[[^\\]*?\]");

            // Uses the same number shape as ConvertNamingPatternInRegex, with the current
            // culture's decimal separator.
            String regexNumberPattern = @"(-?\d+(\" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + @"\d+)?)";
            // This also finds numbers inside blocks; they are skipped by advancing the counter past
            // matches behind the scan position.
            MatchCollection numberMatches = Regex.Matches(this["autoNamingPattern"].ToString(), regexNumberPattern);

            // countTogether is the next slot to fill; the other two counters are the positions in
            // the block matches and the number matches.
            int countTogether = 0;
            int countPatternMatches = 0;
            int countNumberMatches = 0;
            // The arrays are sized for the case where every match is used, so slots after the last
            // one filled keep 0, 0 and null.
            decimal[] startValuesTemp = new decimal[patternMatches.Count + numberMatches.Count];
            decimal[] incrementValuesTemp = new decimal[patternMatches.Count + numberMatches.Count];
            String[] formatValuesTemp = new String[patternMatches.Count + numberMatches.Count];

            // go through whole string and search matches for layering algorithm
            for (int i = 0; i < this["autoNamingPattern"].ToString().Length; i++)
            {
                // The block match and the number list are both sorted by position, so each counter
                // only moves forward.
                while (countNumberMatches < numberMatches.Count && numberMatches[countNumberMatches].Index < i)
                    countNumberMatches = countNumberMatches + 1;
                // Block matches take priority over number matches at the same index. For example,
                // in "Run12[5]" the "12" at index 3 fills slot 0 with 0, 0 and null; the block at
                // index 5 fills slot 1 with 5, 1 and "000"; and slot 2 keeps its defaults.
                if (countPatternMatches < patternMatches.Count && patternMatches[countPatternMatches].Index == i)
                {
                    // conversion found
                    String currentConvert = patternMatches[countPatternMatches].Value.Substring(1, patternMatches[countPatternMatches].Value.Length - 2);

                    // check for things like "[]" or "[33:]" or "[.5::00.1]"
                    if (currentConvert.Length == 0)
                    {
                        // An empty block "[]" gets the defaults: start 1, increment 1, format
                        // "000".
                        startValuesTemp[countTogether] = 1;
                        incrementValuesTemp[countTogether] = 1;
                        formatValuesTemp[countTogether] = "000";
                    }
                    else
                    {
                        String[] splitValues = currentConvert.Split(':');
                        switch (splitValues.Length)
                        {
                            // A lone value is the start; the increment defaults to 1.
                            case 1:
                                // Convert.ToDecimal parses with the current culture.
                                startValuesTemp[countTogether] = Convert.ToDecimal(splitValues[0]);
                                incrementValuesTemp[countTogether] = 1;
                                formatValuesTemp[countTogether] = "000";
                                break;
                            // For "start:increment", an empty increment such as "[5:]" falls back
                            // to 1.
                            case 2:
                                startValuesTemp[countTogether] = Convert.ToDecimal(splitValues[0]);
                                incrementValuesTemp[countTogether] = splitValues[1].Length > 0 ? Convert.ToDecimal(splitValues[1]) : 1;
                                formatValuesTemp[countTogether] = "000";
                                break;
                            // With three or more parts, the third is the format and any further
                            // parts are ignored. Commas in the format become dots, so "0,00" is
                            // stored as "0.00".
                            default:
                                startValuesTemp[countTogether] = Convert.ToDecimal(splitValues[0]);
                                incrementValuesTemp[countTogether] = splitValues[1].Length > 0 ? Convert.ToDecimal(splitValues[1]) : 1;
                                formatValuesTemp[countTogether] = splitValues[2].Length > 0 ? splitValues[2].Replace(",", ".") : "000";
                                break;
                        }
                    }

                    countTogether = countTogether + 1;
                    countPatternMatches = countPatternMatches + 1;
                    // Scanning resumes just after the closing ']'. For "[1:1:000]"
                    // at index 0 (inner length 7), the next index checked is 9.
                    i += currentConvert.Length + 1;
                }
                else if (countNumberMatches < numberMatches.Count && numberMatches[countNumberMatches].Index == i)
                {
                    // number found
                    startValuesTemp[countTogether] = 0;
                    // An entry with 0, 0 and null marks a literal number that is not part of a
                    // block.
                    incrementValuesTemp[countTogether] = 0;
                    formatValuesTemp[countTogether] = null;

                    countTogether = countTogether + 1;
                    countNumberMatches = countNumberMatches + 1;
                    // Together with the loop's i++, scanning resumes just after the number. For
                    // example, "12" at index 3 moves i to 4, and the next index checked is 5.
                    i += numberMatches[countNumberMatches - 1].Value.Length - 1;
                }
            }

            // The outputs are assigned only after the scan, and all three arrays share one index
            // per entry in order of appearance.
            startValues = startValuesTemp;
            incrementValues = incrementValuesTemp;
            formatValues = formatValuesTemp;
        }
    }
}
