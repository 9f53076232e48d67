/*
 * Exports one tree node, a module or one of its characteristics, to text files in one of five
 * layouts. The constructor reads separators, layout and encoding from the user settings. Export
 * gets a path from getFileName, then calls Export_Complete_Node for a whole module in the
 * multi-column or exchange layout, or Export_Node once per characteristic otherwise. Both swap the
 * culture's decimal separator, open fileName and run a writer that loads curves and module rows
 * from the database. They then restore the separator and report the count. Export sets the shared
 * fileName first, and the H/B writer leaves the shared valueSeparator at TAB.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Globalization;

using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.MM;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Exports one tree node, either a measurement module or one of its characteristics, into text
    /// files. Separators, format and encoding are read from the user settings once, at
    /// construction.
    /// </summary>
    public class ASCIIDataExport
    {
        /// <summary>
        /// Source of every localized text in this class. getLocalString is called with keys such as
        /// String133, and the returned text is written or shown as it is, without further
        /// processing.
        /// </summary>
        private myString LocalText = new myString();
        /// <summary>
        /// Target path of the file being written. Export assigns it from getFileName before each
        /// writer runs, Export_Node tests its ending to choose the H/B table writer, and the
        /// classic, two-column and multi-column headers print it. It must therefore be set before
        /// any writer is called.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Fixed at construction. When true, getFileName shows a save dialog for every file. When
        /// false, it builds names under the ExportDataPath setting and creates the folders itself.
        /// </summary>
        private bool showFileDialog;
        /// <summary>
        /// Lookup from the tokens stored in the settings to the characters that are written. The
        /// exchange writer and writeSeLine also take TAB and CRLF directly from this table, without
        /// going through the settings.
        /// </summary>
        private Dictionary<string, string> specialSymbols;
        /// <summary>
        /// Column separator for the classic, two-column, multi-column and H/B table writers; the
        /// exchange writer does not read it. It is resolved once in the constructor and is later
        /// overwritten with TAB by the H/B table writer for the rest of this instance's life.
        /// </summary>
        private string valueSeparator;
        /// <summary>
        /// Row terminator written after label rows and data rows. Header lines are written with
        /// WriteLine and end with the writer's default newline, so one file can contain both kinds
        /// of line ending.
        /// </summary>
        private string lineSeperator;
        private string decimalSymbol;
        /// <summary>
        /// One settings object serves the whole export. getFileName and the two-column writer call
        /// LoadData on it, so any value read after such a call, by any method of this class, comes
        /// from the freshly loaded data.
        /// </summary>
        private UserSettingsStorage userSettings;
        /// <summary>
        /// The node passed by the caller. Export reads its type to decide between one file for the
        /// node and one file per child.
        /// </summary>
        private BaseTreeNode workingTreeNode;

        /// <summary>
        /// Layout name kept as raw text. Export, getFileName, Export_Complete_Node and Export_Node
        /// compare it with case-sensitive literals.
        /// </summary>
        private string exportFormat;
        /// <summary>
        /// Read only by Export_Node. The text 1252 selects that code page, and every other value,
        /// including an empty one, gives UTF-8 without a byte order mark.
        /// </summary>
        private string exportEncoding;

        /// <summary>
        /// Reads every setting before it stores the node. A missing setting or an unknown separator
        /// token therefore throws from the constructor, and the caller gets no instance. The
        /// showDialog flag is kept for getFileName.
        /// </summary>
        public ASCIIDataExport(BaseTreeNode treeNode, bool showDialog)
        {
            // The three strings identify the settings store. Every setting in this class is read
            // by key through this one object.
            userSettings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");

            // Maps the tokens stored in the settings to the literal characters written to the
            // file. ',', '.' and ';' map to themselves, so the same table also resolves the
            // decimal symbol.
            specialSymbols = new Dictionary<string, string>();
            // The dictionary uses the default ordinal, case-sensitive string comparer, so a token
            // has to be stored in exactly this spelling to be found.
            specialSymbols.Add("TAB", "\t");
            specialSymbols.Add("CR", "\r");
            specialSymbols.Add("LF", "\n");
            // CRLF is a single token for the two-character pair, while CR and LF alone are
            // separate tokens with one character each.
            specialSymbols.Add("CRLF", "\r\n");
            specialSymbols.Add("SPACE", " ");
            specialSymbols.Add(",", ",");
            specialSymbols.Add(".", ".");
            specialSymbols.Add(";", ";");

            // Starts empty and is replaced by Export before any writer runs.
            fileName = "";

            // A setting that holds a token missing from the table throws KeyNotFoundException
            // here, before any export starts.
            valueSeparator = specialSymbols[userSettings["ValueSeparator"].ToString()];
            // Any token in the table is accepted here, including ones that are not line breaks,
            // such as a comma or a space.
            lineSeperator = specialSymbols[userSettings["LineSeparator"].ToString()];
            decimalSymbol = specialSymbols[userSettings["DecimalSymbol"].ToString()];
            // The handled format values are "multicolumn", "se", "twocolumn" and "legacy". Any
            // other value uses the classic writer in Export_Node.
            exportFormat = userSettings["AsciiFormatSelect"].ToString();
            // Kept as raw text with no token lookup, unlike the three separators above.
            exportEncoding = userSettings["AsciiEncoding"].ToString();

            // Only stored here. The node's text, dates and children are read when Export runs, so
            // changes to the tree made in between are seen.
            workingTreeNode = treeNode;
            showFileDialog = showDialog;
        }

        /// <summary>
        /// Entry point. A module node in the multi-column or exchange layout gives one file, while
        /// in other layouts each child gets its own file. A characteristic node always gives one
        /// file. An empty file name means the dialog was cancelled, and nothing is written.
        /// </summary>
        internal void Export()
        {
            // The name is built for the selected node even when its children get their own names
            // below. With the dialog shown, the user is asked once for the module and then once
            // per child.
            fileName = getFileName(workingTreeNode, false);

            // The name built for the selected node gates the whole export. When it is empty,
            // nothing is written, not even for the children, and the warning below is posted.
            if (fileName.Length > 0)
            {
                // The multi-column and exchange layouts put a whole module into one file. For a
                // characteristic, these layouts still go through Export_Node, which then calls the
                // two-column or exchange writer for it.
                if (exportFormat == "multicolumn" || exportFormat == "se")
                {
                    if (workingTreeNode is DBCharacteristicTreeNode || workingTreeNode is CharacteristicTreeNode)
                    {
                        // fileName already holds the name built for this characteristic above, so
                        // no second dialog appears.
                        Export_Node(workingTreeNode);
                    }
                    else
                    {
                        // One file for the module and all its children, written under the name
                        // built for the module.
                        Export_Complete_Node(workingTreeNode);
                    }
                }
                else
                {
                    // For the two-column, legacy and any other layout, a characteristic still
                    // gives exactly one file.
                    if (workingTreeNode is DBCharacteristicTreeNode || workingTreeNode is CharacteristicTreeNode)
                    {
                        Export_Node(workingTreeNode);
                    }
                    else
                    {
                        // Each child gets its own name and file. With the dialog shown, cancelling
                        // for one child skips only that child, and the loop goes on with the next
                        // one.
                        foreach (TreeNode childNode in workingTreeNode.Nodes)
                        {
                            // isChildNode only affects the legacy timestamp naming, which then
                            // takes the folder name and dates from the parent module.
                            fileName = getFileName(childNode as BaseTreeNode, true);
                            if (fileName.Length > 0)
                                Export_Node(childNode as BaseTreeNode);
                        }
                    }
                }
            }
            else
            {
                // Reached whenever getFileName returns "", including after a cancelled dialog.
                IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;

                if (messageService != null)
                {
                    messageService.Add(enumMessageTypes.Warning, LocalText.getLocalString("String133"), "", "");
                }
                return;
            }
        }

        /// <summary>
        /// Returns a full path, or "" when the dialog is cancelled. Without the dialog, it creates
        /// the needed folders under ExportDataPath as a side effect.
        /// </summary>
        private string getFileName(BaseTreeNode node, bool isChildNode)
        {
            // Both character tables are fetched on every call. Only the branch without a dialog
            // uses them, to strip characters from folder and file names.
            char[] invalidPathChar = System.IO.Path.GetInvalidPathChars();
            char[] invalidFileChar = System.IO.Path.GetInvalidFileNameChars();
            // Created on every call, but only configured and shown when showFileDialog is set.
            SaveFileDialog dlgSaveFile = new SaveFileDialog();
            // Stays empty on cancel. The empty string is the value that Export tests to skip
            // writing.
            string fileName = "";
            if (showFileDialog)
            {
                dlgSaveFile.DefaultExt = "txt";
                dlgSaveFile.FilterIndex = 1;
                // Only the text in front of the pattern is localized; the *.txt pattern itself is
                // fixed.
                dlgSaveFile.Filter = LocalText.getLocalString("String131") + " (*.txt)|*.txt";
                dlgSaveFile.AddExtension = true;
                dlgSaveFile.Title = LocalText.getLocalString("String132");
                // The user confirms before an existing file is replaced. The StreamWriter opened
                // later truncates that file, so none of the old content remains.
                dlgSaveFile.OverwritePrompt = true;
                // The .tab filter is offered only for nodes whose text is exactly one of these two
                // labels. Choosing it is the only way to reach the B(H) writer.
                if (node.Text == "B(H)" || node.Text == "B(H)-Kennlinie")
                {
                    // Added as the second filter entry, so FilterIndex 1 still preselects .txt and
                    // the user has to choose .tab on purpose.
                    dlgSaveFile.Filter += "|Maxwell-Importformat (*.tab)|*.tab";
                }
                if (node is DBCharacteristicTreeNode || node is CharacteristicTreeNode)
                {
                    // The suggested name is the parent's change time as yyyyMMdd_HHmmss followed
                    // by the parent and node text. For a module node, its own time and text are
                    // used.
                    dlgSaveFile.FileName = (node.Parent as BaseTreeNode).ChangeDate.ToString("yyyyMMdd_HHmmss") + "_" + node.Parent.Text + "_" + node.Text;
                }
                else
                {
                    dlgSaveFile.FileName = node.ChangeDate.ToString("yyyyMMdd_HHmmss") + "_" + node.Text;
                }
                // ShowDialog blocks until the dialog closes. Any result other than OK, such as
                // Cancel, is treated as cancelled.
                if (dlgSaveFile.ShowDialog() == DialogResult.OK)
                {
                    fileName = dlgSaveFile.FileName;
                }
                else
                {
                    IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                    if (messageService != null)
                    {
                        messageService.Add(enumMessageTypes.Warning, LocalText.getLocalString("String133"), "", "");
                    }
                    // Returns the still empty name, which tells the caller to skip this file.
                    return fileName;
                }
            }
            else
            {
                // Reloaded so the folder and naming options reflect the settings as stored now,
                // not as they were at construction.
                userSettings.LoadData();
                // Creates the root export folder when it is missing. CreateDirectory also creates
                // any missing parent folders and does nothing when the folder already exists.
                if (!System.IO.Directory.Exists(userSettings["ExportDataPath"].ToString()))
                    System.IO.Directory.CreateDirectory(userSettings["ExportDataPath"].ToString());

                // Convert.ToBoolean needs a boolean or its text form, True or False in any case.
                // Any other text throws FormatException before any folder below is created.
                if (Convert.ToBoolean(userSettings["useLegacyExportFileNames"]))
                {
                    if (Convert.ToBoolean(userSettings["useTimestampExport"]))
                    {
                        // Computes the seconds from 1970-01-01 to the module's ChangeDate, taken
                        // as is without any time-zone conversion. A ChangeDate one day after that
                        // start gives 86400.
                        DateTime start = new DateTime(1970, 1, 1);
                        TimeSpan ts;
                        String[] parts;
                        String fName = "";
                        // For a child, the tick count, the date parts and the suffix all come from
                        // the parent module. Every child of one module therefore lands in the same
                        // folder with the same prefix.
                        if (isChildNode)
                        {
                            // A tick is 100 ns, so TotalSeconds is the tick difference divided by
                            // ten million. Example: 864 000 000 000 ticks give 86400 seconds.
                            ts = new TimeSpan((node.Parent as BaseTreeNode).ChangeDate.Ticks - start.Ticks);
                            // Relies on the current culture printing MakeDate as the date, a
                            // space, then the time; parts[1] is the time. '/' and ':' are removed
                            // below so the parts fit into a file name.
                            parts = (node.Parent as BaseTreeNode).MakeDate.ToString().Split(' ');
                            // The qsM suffix goes with either hysteresis module node type, and any
                            // other parent type gets SRM.
                            if (node.Parent is DBHysteresisModuleTreeNode || node.Parent is HysteresisModuleTreeNode)
                                fName += "_" + node.Parent.Text + "_qsM";
                            else
                                fName += "_" + node.Parent.Text + "_SRM";
                        }
                        else
                        {
                            // Used for a module exported on its own. A characteristic exported on
                            // its own also takes this branch, so its prefix comes from its own
                            // ChangeDate and MakeDate.
                            ts = new TimeSpan(node.ChangeDate.Ticks - start.Ticks);
                            parts = node.MakeDate.ToString().Split(' ');
                            if (node is DBHysteresisModuleTreeNode || node is HysteresisModuleTreeNode)
                                fName += "_qsM";
                            else
                                fName += "_SRM";
                        }
                        // The invariant format guarantees '.' as the decimal point, so the split
                        // below keeps only whole seconds: "86400.5" becomes "86400".
                        String fTime = ts.TotalSeconds.ToString(NumberFormatInfo.InvariantInfo);
                        // Only '/' is removed from the date part, so a date written with other
                        // separators keeps them. Only parts[0] and parts[1] are used, so any text
                        // after a second space is dropped. Printed text without a space throws
                        // IndexOutOfRangeException. Example: a time part of 14:05:06 becomes
                        // 140506.
                        String fDate = parts[0].Replace("/", "-") + "_" + parts[1].Replace(":", "");
                        // The prefix is built from the whole seconds, then the cleaned date and
                        // time, then the suffix built above.
                        fName = fTime.Split('.')[0] + "_" + fDate + fName;

                        // The folder and the file share the same prefix:
                        // ExportDataPath\prefix\prefix_<node text>.txt.
                        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(userSettings["ExportDataPath"].ToString(), fName));
                        fileName = System.IO.Path.Combine(userSettings["ExportDataPath"].ToString(), fName) + "\\" + fName + "_" + node.Text + ".txt";
                    }
                    else
                    {
                        String dirName;
                        // Without time stamps, the folder is just the module text plus the suffix.
                        // Repeated exports of one module share that folder and replace files that
                        // have the same name.
                        if (isChildNode)
                        {
                            dirName = node.Parent.Text;
                            if (node.Parent is DBHysteresisModuleTreeNode || node.Parent is HysteresisModuleTreeNode)
                                dirName += "_qsM";
                            else
                                dirName += "_SRM";
                        }
                        else
                        {
                            dirName = node.Text;
                            if (node is DBHysteresisModuleTreeNode || node is HysteresisModuleTreeNode)
                                dirName += "_qsM";
                            else
                                dirName += "_SRM";
                        }
                        // Strips characters that are not allowed in file or path names from the
                        // folder name, and removes ':' explicitly as well.
                        foreach (char s in invalidFileChar)
                        {
                            // Each invalid character is removed by replacing its one-character
                            // string with nothing. The two arrays overlap, so many characters are
                            // tested twice without harm.
                            dirName = dirName.Replace(Convert.ToString(s), "");
                        }
                        foreach (char s in invalidPathChar)
                        {
                            dirName = dirName.Replace(Convert.ToString(s), "");
                        }
                        dirName = dirName.Replace(":", "");
                        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(userSettings["ExportDataPath"].ToString(), dirName));
                        // node.Text goes into the file name unchanged. If it holds a character not
                        // allowed in file names, opening the file in the export method throws, and
                        // that method reports the error.
                        fileName = System.IO.Path.Combine(userSettings["ExportDataPath"].ToString(), dirName) + "\\" + node.Text + ".txt";
                    }

                }
                else
                {
                    String dirName = "";
                    // Only the legacy and two-column formats get a per-measurement subfolder. For
                    // the others dirName stays empty, and Path.Combine returns ExportDataPath
                    // itself.
                    if (exportFormat == "legacy" || exportFormat == "twocolumn")
                    {
                        if (node is DBCharacteristicTreeNode || node is CharacteristicTreeNode)
                        {
                            // A characteristic is placed in a folder named after its parent
                            // module, so all characteristics of one module share that folder.
                            dirName = (node.Parent as BaseTreeNode).ChangeDate.ToString("yyyyMMdd_HHmmss") + "_" + node.Parent.Text;
                        }
                        else
                        {
                            // A module gets a folder named after its own change time and text.
                            dirName = node.ChangeDate.ToString("yyyyMMdd_HHmmss") + "_" + node.Text;
                        }
                    }
                    string fName = "";
                    if (node is DBCharacteristicTreeNode || node is CharacteristicTreeNode)
                    {
                        // The file name uses the characteristic's own ChangeDate, while its folder
                        // uses the parent's.
                        fName = node.ChangeDate.ToString("yyyyMMdd_HHmmss") + "_" + node.Parent.Text + "_" + node.Text;
                    }
                    else
                    {
                        // For a module, the file name is built from the same time and text as its
                        // folder. In the two layouts with subfolders, the file sits in a folder of
                        // the same name, apart from the different character cleaning.
                        fName = node.ChangeDate.ToString("yyyyMMdd_HHmmss") + "_" + node.Text;
                    }
                    // The file name is cleaned of invalid file-name characters, but the folder
                    // name only of invalid path characters plus ':'.
                    foreach (char s in invalidFileChar)
                    {
                        fName = fName.Replace(Convert.ToString(s), "");
                    }
                    foreach (char s in invalidPathChar)
                    {
                        dirName = dirName.Replace(Convert.ToString(s), "");
                    }
                    dirName = dirName.Replace(":", "");
                    // ':' is removed from both names in a separate step, after the
                    // invalid-character passes.
                    fName = fName.Replace(":", "");

                    // For the layouts without subfolders, dirName is empty and this only touches
                    // ExportDataPath, which already exists at this point.
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(userSettings["ExportDataPath"].ToString(), dirName));
                    // The folder and the file are joined with a literal backslash instead of
                    // Path.Combine, so the result follows Windows path rules.
                    fileName = System.IO.Path.Combine(userSettings["ExportDataPath"].ToString(), dirName) + "\\" + fName + ".txt";

                }
            }
            // In the dialog branch this is the chosen path or an empty string; in every other
            // branch it is a generated path ending in .txt.
            return fileName;
        }

        /// <summary>
        /// Writes one file for a whole module in the multi-column or exchange layout. The current
        /// culture's decimal separator is swapped for the configured one so that
        /// writer.Write(double) uses it, and it has to be put back on every exit path.
        /// </summary>
        private void Export_Complete_Node(BaseTreeNode node)
        {
            Int32 count;
            // Remembers the separator in force before the export, so it can be put back
            // afterwards.
            string decimalSeperator = Convert.ToString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // Changes the current culture object itself, so all number formatting and parsing that
            // uses it sees the new separator until it is restored. If the current culture is
            // read-only, this assignment throws InvalidOperationException. That happens before the
            // try block, so nothing is reported here.
            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = userSettings["DecimalSymbol"].ToString();

            // Declared outside the try so the catch block can close a file that was opened before
            // the failure.
            StreamWriter writer = null;
            try
            {
                // Always UTF-8 without a BOM; the AsciiEncoding setting is not applied here.
                writer = new StreamWriter(fileName, false, new UTF8Encoding(false));
                // Export calls this method only when exportFormat is multicolumn or se.
                switch (exportFormat)
                {
                    case "multicolumn": count = writeMultiColumnTxtExportFile(writer, node); break;
                    case "se": count = writeSeTxtExportFile(writer, node); break;
                    // Other formats write nothing, and the separator is restored before the early
                    // return.
                    default: count = -1; CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = decimalSeperator; return;
                }

                // Close flushes the buffered text and releases the file before the success message
                // is posted.
                writer.Close();

                IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                if (messageService != null)
                {
                    // count is the number of data rows returned by the writer.
                    messageService.Add(enumMessageTypes.Info, String.Format(LocalText.getLocalString("String353"), node.Text, count), "", "");
                }
            }
            catch (Exception ex)
            {
                // writer is still null when the StreamWriter constructor itself failed, for
                // example for a missing folder or a file held open elsewhere.
                if (writer != null)
                    writer.Close();
                IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                if (messageService != null)
                {
                    // ex.ToString() includes the exception type and the stack trace, while the
                    // short message goes in a separate argument.
                    messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String130") + " :" + ex.ToString(), ex.Message, "");
                }
            }
            // Restores the separator after both success and error.
            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = decimalSeperator;
        }
        /// <summary>
        /// Writes one characteristic file. The writer is chosen first by file extension and then by
        /// the format setting. The decimal separator is swapped as in Export_Complete_Node.
        /// </summary>
        private void Export_Node(BaseTreeNode node)
        {
            // Created once and used by every report in this method.
            IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            Int32 count;
            string decimalSeperator = Convert.ToString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // From here until the separator is restored, every double the writers print and every
            // text they parse through Convert follows the configured separator.
            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = userSettings["DecimalSymbol"].ToString();

            // Left unassigned here; each path through the try below either assigns it or returns.
            StreamWriter writer;
            try
            {
                // "1252" selects the Windows-1252 code page, and anything else gives UTF-8 without
                // a BOM. The file is created or truncated here.
                if (exportEncoding == "1252") writer = new StreamWriter(fileName, false, Encoding.GetEncoding(1252));
                else writer = new StreamWriter(fileName, false, new UTF8Encoding(false));
            }
            catch (NotSupportedException)
            {
                // Both calls in the try can raise NotSupportedException. GetEncoding(1252) raises
                // it when that code page is not available, and the StreamWriter constructor raises
                // it for some path formats. The separator is restored before the method returns.
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = decimalSeperator;
                messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String339"), "", "");
                return;
            }
            catch (Exception ex)
            {
                if (messageService != null)
                {
                    messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String130") + " :" + ex.ToString(), ex.Message, "");
                }
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = decimalSeperator;
                // No file was opened, so there is nothing to close before returning.
                return;
            }

            // A name ending in "tab" always gets the B(H) table, whatever format is set. Without
            // the dialog, names always end in .txt, so this path is reached only through the save
            // dialog.
            if (fileName.EndsWith("tab"))
            {
                try
                {
                    // The H/B table writer loads its own data and sets the culture's separator to
                    // '.' itself.
                    count = writeMaxwellExportFile(writer, node);
                }
                catch (Exception ex)
                {
                    writer.Close();
                    if (messageService != null)
                    {
                        messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String130") + " :" + ex.ToString(), ex.Message, "");
                    }
                    CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = decimalSeperator;
                    return;
                }
                // Closed before the message, so the file is complete when it is reported.
                writer.Close();

                // Exactly 1000 rows produces a warning instead of the info message.
                if (count == 1000)
                {
                    if (messageService != null)
                    {
                        messageService.Add(enumMessageTypes.Warning, LocalText.getLocalString("String328"), "", "");
                    }
                }
                else
                {
                    if (messageService != null)
                    {
                        // String129 is formatted with the row count and the full path.
                        messageService.Add(enumMessageTypes.Info, string.Format(LocalText.getLocalString("String129"), count, fileName), "", "");
                    }
                }
            }
            else
            {
                try
                {
                    // "multicolumn" needs a module node, so for a single characteristic it falls
                    // back to the two-column writer.
                    switch (exportFormat)
                    {
                        case "multicolumn":
                        case "twocolumn":
                            // The report below reads node.Parent.Text, so the node must have a
                            // parent.
                            count = writeTwoColumnTxtExportFile(writer, node);
                            if (messageService != null)
                            {
                                messageService.Add(enumMessageTypes.Info, string.Format(LocalText.getLocalString("String354"), node.Text, node.Parent.Text, count), "", "");
                            }
                            break;
                        case "se":
                            // Given a characteristic, the exchange writer writes the whole parent
                            // measurement, so the message names the parent's text.
                            count = writeSeTxtExportFile(writer, node);
                            if (messageService != null)
                            {
                                messageService.Add(enumMessageTypes.Info, string.Format(LocalText.getLocalString("String353"), node.Parent.Text, count), "", "");
                            }
                            break;
                        // Covers "legacy" and any unrecognised format.
                        default:
                            // The classic writer counts X/Y pairs, not rows, so the reported
                            // number can exceed the row count when there are several segments.
                            count = writeClassicTxtExportFile(writer, node);
                            if (messageService != null)
                            {
                                messageService.Add(enumMessageTypes.Info, string.Format(LocalText.getLocalString("String129"), count, fileName), "", "");
                            }
                            break;
                    }
                   writer.Close();
                }
                catch (Exception ex)
                {
                    // The partly written file is closed and stays on disk; only the error is
                    // reported.
                    writer.Close();
                    if (messageService != null)
                    {
                        messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String130") + " :" + ex.ToString(), ex.Message, "");
                    }
                }
                
            }
            // Restored here after both the B(H) branch and the text branch.
            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = decimalSeperator;
        }

        /// <summary>
        /// Writes the exchange layout: "key:&lt;TAB&gt;value" parameter sections, a channel list,
        /// segment start indexes, a marker line, and tab-separated data rows. Separators here are
        /// fixed to TAB and CRLF regardless of the user settings. Returns the number of data rows,
        /// or 0 when the node type is not handled.
        /// </summary>
        private int writeSeTxtExportFile(StreamWriter writer, BaseTreeNode node)
        {
            // Counts data rows only; header and parameter lines are not included.
            Int32 count = 0;
            DataRow infoRow;
            DataRowCollection infoRows;

            String topSeperationString = ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>";
            
            // Maps each child's node text to its loaded curves. Every channel lookup below goes
            // through these keys.
            Dictionary<string, SeriesCollection> exportCharacteristics = new Dictionary<string, SeriesCollection>();

            String sep = specialSymbols["TAB"];
            String lineSep = specialSymbols["CRLF"];
            
            // A characteristic node has no children, so its siblings under the parent are loaded
            // instead. Exporting one characteristic in this layout therefore always writes the
            // whole measurement.
            if (node.Nodes.Count == 0)
            {
                //loading export characteristics of requested characteristic type AND all associeted measurements to include in export
                foreach (TreeNode childNode in node.Parent.Nodes)
                {
                    // Reads each sibling's Characteristic row by GUID and loads its computed
                    // curves, including those of the node that was selected.
                    CharacteristicManipulation characteristicManipulation = new CharacteristicManipulation(childNode, DataBase.ReadRow("Characteristic", ((childNode as BaseTreeNode).DataBaseGUID)));
                    SeriesCollection CalcCharTMP;
                    characteristicManipulation.LoadCalcCharacteristicFromDatabase(out CalcCharTMP);
                    try
                    {
                        // Keys are the node texts. A second child with the same text throws on Add
                        // and is dropped, so the first one wins.
                        exportCharacteristics.Add((childNode as BaseTreeNode).Text, CalcCharTMP);
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    CharacteristicManipulation characteristicManipulation = new CharacteristicManipulation(childNode, DataBase.ReadRow("Characteristic", ((childNode as BaseTreeNode).DataBaseGUID)));
                    SeriesCollection CalcCharTMP;
                    characteristicManipulation.LoadCalcCharacteristicFromDatabase(out CalcCharTMP);
                    try
                    {
                        exportCharacteristics.Add((childNode as BaseTreeNode).Text, CalcCharTMP);
                    }
                    catch (Exception) { }
                }
            }
            
            
            // Lookups use localized display texts. A characteristic is found only if its node text
            // matches the string for the current language; an unmatched one is left out silently.
            bool hasMagnetCalcChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String22"), out SeriesCollection Calc_H_B);
            bool hasInducedVoltages1Char = exportCharacteristics.TryGetValue(LocalText.getLocalString("String30"), out SeriesCollection Calc_t_phi);
            bool hasVoltage1Char = exportCharacteristics.TryGetValue(LocalText.getLocalString("String23"), out SeriesCollection Calc_t_U1);
            bool hasInducedVoltage1Char = exportCharacteristics.TryGetValue(LocalText.getLocalString("String24"), out SeriesCollection Calc_t_Uind1);
            // This variant is stored under the same localized name with a lower-case c appended.
            bool hasInducedVoltage1CChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String24") + "c", out SeriesCollection Calc_t_Uind1c);
            bool hasFieldStrengthCalcChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String29"), out SeriesCollection Calc_t_H);
            bool hasMagneticFluxCalcChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String12"), out SeriesCollection Calc_t_psi);
            bool hasMagneticFlux2CalcChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String322"), out SeriesCollection Calc_t_psi2);
            bool hasMagneticFluxPolarisationCalcChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String13"), out SeriesCollection Calc_t_phi18k);
            bool hasAbsolutePermeabilityCalcChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String11"), out SeriesCollection Calc_H_mur);
            // This key is fixed text, not localized, so it matches in every language.
            bool hasInductivityCalcChar = exportCharacteristics.TryGetValue("L(i)", out SeriesCollection Calc_i_L);
            bool hasCurrentDensityCalcChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String31"), out SeriesCollection Calc_t_H18k);
            bool hasZMagneticFluxCalcChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String33"), out SeriesCollection Calc_Phi);
            bool hasMeasuredResistanceChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String345"), out SeriesCollection Calc_t_R);
            
            // This ends up as the first non-empty channel in the fixed order below. Its segments
            // and their point counts decide the index table and how many data rows are written.
            // With no usable channel, neither the index table nor any data rows are written.
            SeriesCollection referenceSerie = null;

            // Both are assigned in every branch that does not return, so they are set before the
            // database reads below.
            Guid id;
            string table;


            // Resolves the measurement table and GUID from the module node or, for a
            // characteristic, from its parent. Any other node type returns 0 before anything is
            // written, which leaves an empty file.
            if (node is HysteresisModuleTreeNode || node is DBHysteresisModuleTreeNode)
            {
                table = "HysteresisModule";
                if (node is HysteresisModuleTreeNode)
                {
                    id = (node as HysteresisModuleTreeNode).DataBaseGUID;
                }
                else
                {
                    id = (node as DBHysteresisModuleTreeNode).DataBaseGUID;
                }
            }
            else if (node is StepResponseModuleTreeNode || node is DBStepResponseModuleTreeNode)
            {
                table = "StepResponseModule";
                if (node is DBStepResponseModuleTreeNode)
                {
                    id = (node as DBStepResponseModuleTreeNode).DataBaseGUID;
                }
                else
                {
                    id = (node as StepResponseModuleTreeNode).DataBaseGUID;
                }
            }
            else if (node is CharacteristicTreeNode || node is DBCharacteristicTreeNode)
            {
                if (node.Parent is HysteresisModuleTreeNode || node.Parent is DBHysteresisModuleTreeNode)
                {
                    table = "HysteresisModule";
                    if (node.Parent is HysteresisModuleTreeNode)
                    {
                        id = (node.Parent as HysteresisModuleTreeNode).DataBaseGUID;
                    }
                    else
                    {
                        id = (node.Parent as DBHysteresisModuleTreeNode).DataBaseGUID;
                    }
                }
                else if (node.Parent is StepResponseModuleTreeNode || node.Parent is DBStepResponseModuleTreeNode)
                {
                    table = "StepResponseModule";
                    if (node.Parent is DBStepResponseModuleTreeNode)
                    {
                        id = (node.Parent as DBStepResponseModuleTreeNode).DataBaseGUID;
                    }
                    else
                    {
                        id = (node.Parent as StepResponseModuleTreeNode).DataBaseGUID;
                    }
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }

            // Metadata rows are matched on the GUID in text form. Columns 1 and 2 are used as name
            // and value below.
            infoRow = DataBase.ReadRow(table, id);
            // The GUID is passed as text in its default form, lower case with hyphens.
            infoRows = DataBase.ReadRows("Metadata", "measurement_guid", id.ToString());

            // Holds only the values named in the change string. For any other name, the stored
            // column is used.
            Dictionary<string, string> measurementParameterChanges = new Dictionary<string, string>();
            // Post-measurement changes are stored as "key:value|key:value" and override the stored
            // columns under the mapped name. Example: "WP:200|da:0.05" gives PrimaryWindingCount
            // 200 and OuterDiameter 0.05. A key missing from the table throws
            // KeyNotFoundException. A repeated target name throws ArgumentException, and several
            // keys map to the empty name, so two of those in one string collide. Only the text up
            // to a second ':' in a pair is kept.
            if (infoRow["postMeasurementParameterChange"] != DBNull.Value)
            {
                // Built on each call. Its keys are the short names used inside the change string,
                // and its values are the column names used in the lookups below.
                Dictionary<string, string> label = new Dictionary<string, string>()
                {
                    {"WP", "PrimaryWindingCount" },
                    {"I_max", "MaxMeasuringCurrent" },
                    {"I_min", "MinMeasuringCurrent" },
                    {"WS", "SecondaryWindingCount" },
                    {"da", "OuterDiameter" },
                    {"di", "InnerDiameter" },
                    {"h", "HeightOrLength" },
                    {"Uind", "InductiveVoltage" },
                    {"dt", "SamplingInterval" },
                    {"hall", "HallCoefficient" },
                    {"bb_U", "CustomBridgeBalanceCurrent" },
                    {"timeout", "MeasurementTimeout" },
                    {"bb_t", "BridgeBalancingDelay" },
                    {"bb_sample1", "" },
                    {"bb_sample2", "" },
                    {"stray", "StrayFieldCoefficient" },
                    {"coil_windings", "" },
                    {"U_nom", "NominalVoltage" },
                    {"t", "MeasureTime" },
                    {"t2", "MeasureTime2" },
                    {"u_t", "" },
                    {"i_S", "" },
                    {"N", "" },
                    {"i_max", "MaxCurrent" },
                    {"u_max", "Voltage" },
                    {"multi", "seriesName" },
                    {"multi_check", "seriesUsed" }
                };
                string[] changes = infoRow["postMeasurementParameterChange"].ToString().Split('|');
                foreach (string s in changes)
                {
                    string[] a = s.Split(':');
                    // An entry with no ':' at all, such as WP alone, finds its key and then throws
                    // IndexOutOfRangeException at a[1].
                    measurementParameterChanges.Add(label[a[0]], a[1]);
                }
            }
            
            if (table == "HysteresisModule")
            {
                // Unboxing to the enum requires the column to hold the enum's underlying integer
                // type. An unlisted value leaves the name empty, and writeSeLine then drops the
                // MeasuringObject line.
                MessTyp messTyp = (MessTyp)infoRow["ChoseConnection"];
                string messTypString = "";
                switch (messTyp)
                {
                    case MessTyp.Magnetsystem: messTypString="MagneticSystem"; break;
                    case MessTyp.Ring: messTypString="Ring"; break;
                    case MessTyp.Stab: messTypString="Rod"; break;
                    case MessTyp.Blech: messTypString="Sheet"; break;
                }

                // This is the first line of a hysteresis file in this layout; no opening marker
                // comes before it.
                writeSeLine(writer, "MeasuringObject", messTypString);
                if (messTyp == MessTyp.Magnetsystem)
                {
                    // NominalVoltage is a target of the change table, so a U_nom entry replaces
                    // the stored column here.
                    writeSeLine(writer, "NominalVoltage", measurementParameterChanges.ContainsKey("NominalVoltage") ? measurementParameterChanges["NominalVoltage"].ToString() : infoRow["NominalVoltage"].ToString());
                    // An IronTrackLength of -1 marks a permanent magnet. The comparison is made on
                    // the text form of the value.
                    writeSeLine(writer, "PermanentMagnet", (infoRow["IronTrackLength"].ToString() == "-1") ? "true" : "false");
                    // CoilWindings is not a target name in the table above, so this line always
                    // prints the stored column.
                    writeSeLine(writer, "NumberOfTurns", measurementParameterChanges.ContainsKey("CoilWindings") ? measurementParameterChanges["CoilWindings"].ToString() : infoRow["CoilWindings"].ToString());
                }
                // A blank line closes each block, here and in every block below.
                writer.WriteLine();

                // The Geometry and Adapter blocks are written for every type except the magnet
                // system, including an unlisted value.
                if (messTyp != MessTyp.Magnetsystem)
                {
                    writer.WriteLine("Geometry");
                    // These three values are printed as text in the stored unit; only the derived
                    // area and length below get a number format.
                    writeSeLine(writer, "OuterDiameter", measurementParameterChanges.ContainsKey("OuterDiameter") ? measurementParameterChanges["OuterDiameter"].ToString() : infoRow["OuterDiameter"].ToString());
                    writeSeLine(writer, "InnerDiameter", measurementParameterChanges.ContainsKey("InnerDiameter") ? measurementParameterChanges["InnerDiameter"].ToString() : infoRow["InnerDiameter"].ToString());
                    writeSeLine(writer, "HeightOrLength", measurementParameterChanges.ContainsKey("HeightOrLength") ? measurementParameterChanges["HeightOrLength"].ToString() : infoRow["HeightOrLength"].ToString());
                    double ironTrackLength = 0;
                    // The track length is recomputed only for a ring whose diameter was changed
                    // after the measurement; otherwise the stored value is used. Rod and sheet
                    // keep 0.
                    if (messTyp == MessTyp.Ring)
                    {
                        if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                        {
                            // The (float) casts unbox and require the columns to hold
                            // single-precision values; any other boxed type throws
                            // InvalidCastException. Changed values are parsed with the current
                            // culture, whose decimal separator the caller has already replaced
                            // with the export setting.
                            double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                            double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                            // This is π times the mean diameter, since dOut − (dOut − dIn)/2 =
                            // (dOut + dIn)/2. Example: 0.05 and 0.03 give 0.04·π ≈ 0.12566.
                            ironTrackLength = (dOut - (dOut - dIn) / 2) * Math.PI;
                        }
                        else
                        {
                            ironTrackLength = (float)infoRow["IronTrackLength"];
                        }
                    }
                    // Stays 0 for a value that the switch does not handle.
                    double ironCrossSectionArea = 0;
                    switch (messTyp)
                    {
                        case MessTyp.Ring:
                            if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter") || measurementParameterChanges.ContainsKey("HeightOrLength"))
                            {
                                double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                double h = measurementParameterChanges.ContainsKey("HeightOrLength") ? Convert.ToDouble(measurementParameterChanges["HeightOrLength"]) : (float)infoRow["HeightOrLength"];
                                // Radial width times height. Example: 0.05, 0.03 and 0.01 give
                                // 0.01·0.01 = 0.0001. A changed height triggers recomputation only
                                // for the ring, not for rod or sheet.
                                ironCrossSectionArea = (dOut - dIn) / 2 * h;
                            }
                            else
                            {
                                ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                            }
                            break;
                        case MessTyp.Stab:
                            if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                            {
                                double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                // Annulus area π/4·(dOut² − dIn²). Example: 0.01 and 0 give about
                                // 7.854e-5, written as 0.00007854 with eight decimals.
                                ironCrossSectionArea = Math.PI / 4 * Math.Pow(dOut, 2) - Math.PI / 4 * Math.Pow(dIn, 2);
                            }
                            else
                            {
                                ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                            }
                            break;
                        case MessTyp.Blech:
                            if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                            {
                                double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                // The area is the product of the two diameter fields.
                                ironCrossSectionArea = dOut * dIn;
                            }
                            else
                            {
                                ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                            }
                            break;
                    }
                    // Writes up to eight decimals for the area and five for the length; trailing
                    // zeros are dropped.
                    writeSeLine(writer, "IronCrossSectionArea", ironCrossSectionArea.ToString("0.########"));
                    // Example: a length of 0.1256637 prints as 0.12566, with the configured
                    // decimal separator.
                    writeSeLine(writer, "IronTrackLength", ironTrackLength.ToString("0.#####")); 
                    writer.WriteLine();

                    writer.WriteLine("Adapter");
                    // The winding counts follow the WP and WS entries of the change string when
                    // present, and are printed as text either way.
                    writeSeLine(writer, "PrimaryWindingCount", measurementParameterChanges.ContainsKey("PrimaryWindingCount") ? measurementParameterChanges["PrimaryWindingCount"].ToString() : infoRow["PrimaryWindingCount"].ToString());
                    writeSeLine(writer, "SecondaryWindingCount", measurementParameterChanges.ContainsKey("SecondaryWindingCount") ? measurementParameterChanges["SecondaryWindingCount"].ToString() : infoRow["SecondaryWindingCount"].ToString());
                    // Rings get no Hall coefficient line; every other type in this block gets one.
                    if (messTyp != MessTyp.Ring)
                    {
                        writeSeLine(writer, "HallCoefficient", measurementParameterChanges.ContainsKey("HallCoefficient") ? measurementParameterChanges["HallCoefficient"].ToString() : infoRow["HallCoefficient"].ToString());
                    }
                    if (messTyp == MessTyp.Blech)
                    {
                        writeSeLine(writer, "StrayFieldCoefficient", measurementParameterChanges.ContainsKey("StrayFieldCoefficient") ? measurementParameterChanges["StrayFieldCoefficient"].ToString() : infoRow["StrayFieldCoefficient"].ToString());
                    }
                    writer.WriteLine();
                }

                writer.WriteLine("Measurement Conditions");
                // These are the same metadata rows as in the other layouts. An empty value drops
                // its line through writeSeLine.
                foreach (DataRow row in infoRows)
                    writeSeLine(writer, row[1].ToString(), row[2].ToString());
                writer.WriteLine();

                // The empty value makes writeSeLine write nothing, so only the blank line below
                // appears.
                writeSeLine(writer, "Person", "");
                writer.WriteLine();

                // The fixed pattern prints the day, the month, the four-digit year and a 24-hour
                // time with seconds, whatever the culture.
                writeSeLine(writer, "MeasurementTime", Convert.ToDateTime(infoRow["ChangeDate"]).ToString("dd.MM.yyyy HH:mm:ss"));
                writer.WriteLine();

                // The connection string is parsed by position. If section 1 starts with
                // AttachDbFilename, the text after '=' is used. Otherwise, if section 0 starts
                // with Server, the server and the catalog from section 1 are used with their first
                // and last characters cut off. Example: "Server='srv';Initial Catalog='proj'"
                // gives srv/proj. Fewer than two sections throws IndexOutOfRangeException. If
                // neither pattern matches, Database stays empty and its line is dropped.
                String[] connectionStringSections = DataBase.ConnectionString.Split(';');
                String database = "";
                if (connectionStringSections[1].StartsWith("AttachDbFilename"))
                {
                    // The value is the text between the first and the second '='.
                    database = connectionStringSections[1].Split('=')[1];
                }
                else if (connectionStringSections[0].StartsWith("Server"))
                {
                    String server = connectionStringSections[0].Split('=')[1];
                    String catalog = connectionStringSections[1].Split('=')[1];
                    // A server or catalog value shorter than two characters throws
                    // ArgumentOutOfRangeException.
                    database = server.Substring(1, server.Length - 2) + "/" + catalog.Substring(1, catalog.Length - 2);
                }

                writer.WriteLine("File");
                writeSeLine(writer, "Database", database);
                // Printed with the version object's own ToString.
                writeSeLine(writer, "DatabaseVersion", DataBase.GetDBVersion().ToString());
                writeSeLine(writer, "Project", DataBase.GetCurrentProjectName());
                // Display is the stored measurement name and is printed as text.
                writeSeLine(writer, "MeasurementName", infoRow["Display"].ToString());
                writer.WriteLine();

                writer.WriteLine("Hardware");
                writeSeLine(writer, "MeasuringHardware", "MagHyst modular");
                // These three empty values drop their lines, so the Hardware block holds only the
                // line above.
                writeSeLine(writer, "HardwareVersion", "");
                writeSeLine(writer, "VoltageLimit", "");
                writeSeLine(writer, "CurrentLimit", "");
                writer.WriteLine();

                writer.WriteLine("Software");
                writeSeLine(writer, "MeasuringSoftware", "MagHyst modular");
                // Version of the assembly that contains this class.
                writeSeLine(writer, "SoftwareVersion", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                writer.WriteLine();

                String messTypDebugStr;
                // Every type other than the magnet system, including an unlisted value, gets the
                // second label.
                if (messTyp == MessTyp.Magnetsystem)
                {
                    messTypDebugStr = "QSM Uind1";
                }
                else
                {
                    messTypDebugStr = "QSM Uind2";
                }

                writer.WriteLine("Measurement");
                writeSeLine(writer, "MeasurementType", messTypDebugStr);
                writer.WriteLine();

                writer.WriteLine("Measuring Parameters");

                if (messTyp == MessTyp.Magnetsystem)
                {
                    // u_R and t_R come from the bb_U and bb_t entries of the change string when
                    // present.
                    writeSeLine(writer, "u_R", measurementParameterChanges.ContainsKey("CustomBridgeBalanceCurrent") ? measurementParameterChanges["CustomBridgeBalanceCurrent"].ToString() : infoRow["CustomBridgeBalanceCurrent"].ToString());
                    writeSeLine(writer, "t_R", measurementParameterChanges.ContainsKey("BridgeBalancingDelay") ? measurementParameterChanges["BridgeBalancingDelay"].ToString() : infoRow["BridgeBalancingDelay"].ToString());
                    writer.WriteLine();
                }
                // Three segments: +Uind at the maximum current, −Uind at the minimum current, and
                // +Uind again at the maximum current. The minus sign is added to the text, not
                // computed.
                writeSeLine(writer, "u_ind1_01", measurementParameterChanges.ContainsKey("InductiveVoltage") ? measurementParameterChanges["InductiveVoltage"].ToString() : infoRow["InductiveVoltage"].ToString());
                writeSeLine(writer, "i_max_01", measurementParameterChanges.ContainsKey("MaxMeasuringCurrent") ? measurementParameterChanges["MaxMeasuringCurrent"].ToString() : infoRow["MaxMeasuringCurrent"].ToString());
                writeSeLine(writer, "u_ind1_02", "-" + (measurementParameterChanges.ContainsKey("InductiveVoltage") ? measurementParameterChanges["InductiveVoltage"].ToString() : infoRow["InductiveVoltage"].ToString()));
                // i_max_02 takes the minimum current, so the second segment pairs the negative
                // voltage with the minimum current.
                writeSeLine(writer, "i_max_02", measurementParameterChanges.ContainsKey("MinMeasuringCurrent") ? measurementParameterChanges["MinMeasuringCurrent"].ToString() : infoRow["MinMeasuringCurrent"].ToString());
                writeSeLine(writer, "u_ind1_03", measurementParameterChanges.ContainsKey("InductiveVoltage") ? measurementParameterChanges["InductiveVoltage"].ToString() : infoRow["InductiveVoltage"].ToString());
                writeSeLine(writer, "i_max_03", measurementParameterChanges.ContainsKey("MaxMeasuringCurrent") ? measurementParameterChanges["MaxMeasuringCurrent"].ToString() : infoRow["MaxMeasuringCurrent"].ToString());
                writer.WriteLine();

                writer.WriteLine("Measurement Channels");
                // The channel list order must match the column order written in the data loop
                // further down. Each flag is cleared when its collection is empty, so the loop
                // skips the same columns. Adding or moving a channel means changing both places.
                // Numbering starts at Channel_01 with two digits.
                int channelCount = 1;
                // This characteristic contributes two channels, its X as t and its Y as U, and
                // forms the first data columns.
                if (hasMagnetCalcChar)
                {
                    if (Calc_H_B.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_H_B;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "t");
                        channelCount++;
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "U");
                        channelCount++;
                    }
                    else
                    {
                        hasMagnetCalcChar = false;
                    }
                }
                if (hasInducedVoltages1Char)
                {
                    if (Calc_t_phi.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_phi;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "I");
                        channelCount++;
                    }
                    else
                    {
                        hasInducedVoltages1Char = false;
                    }
                }
                if (hasVoltage1Char)
                {
                    if (Calc_t_U1.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_U1;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind2");
                        channelCount++;
                    }
                    else
                    {
                        hasVoltage1Char = false;
                    }
                }
                if (hasInducedVoltage1Char)
                {
                    if (Calc_t_Uind1.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_Uind1;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind1");
                        channelCount++;
                    }
                    else
                    {
                        hasInducedVoltage1Char = false;
                    }
                }
                if (hasInducedVoltage1CChar)
                {
                    if (Calc_t_Uind1c.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_Uind1c;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind1c");
                        channelCount++;
                    }
                    else
                    {
                        hasInducedVoltage1CChar = false;
                    }
                }
                if (hasFieldStrengthCalcChar)
                {
                    if (Calc_t_H.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_H;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "H");
                        channelCount++;
                    }
                    else
                    {
                        hasFieldStrengthCalcChar = false;
                    }
                }
                if (hasMagneticFluxCalcChar)
                {
                    if (Calc_t_psi.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_psi;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi");
                        channelCount++;
                        if (!hasInducedVoltages1Char)
                        {
                            writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "I");
                            channelCount++;
                        }
                    }
                    else
                    {
                        hasMagneticFluxCalcChar = false;
                    }
                }
                if (hasMagneticFlux2CalcChar)
                {
                    if (Calc_t_psi2.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_psi2;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi2");
                        channelCount++;
                        if (!hasInducedVoltages1Char)
                        {
                            writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "I");
                            channelCount++;
                        }
                    }
                    else
                    {
                        hasMagneticFlux2CalcChar = false;
                    }
                }
                if (hasMagneticFluxPolarisationCalcChar)
                {
                    if (Calc_t_phi18k.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_phi18k;
                        }
                        // Listed as Phi then Theta. The data loop writes this curve's Y and then
                        // its X, in the same order.
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Phi");
                        channelCount++;
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Theta");
                        channelCount++;
                    }
                    else
                    {
                        hasMagneticFluxPolarisationCalcChar = false;
                    }
                }
                if (hasAbsolutePermeabilityCalcChar)
                {
                    if (Calc_H_mur.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_H_mur;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "B");
                        channelCount++;
                        // H is taken from this characteristic's X only when no separate field
                        // strength characteristic exists.
                        if (!hasFieldStrengthCalcChar)
                        {
                            writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "H");
                            channelCount++;
                        }
                    }
                    else
                    {
                        hasAbsolutePermeabilityCalcChar = false;
                    }
                }
                if (hasCurrentDensityCalcChar)
                {
                    if (Calc_t_H18k.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_H18k;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "J");
                        channelCount++;
                        // H is taken from the current density X only if neither the field strength
                        // nor the permeability characteristic has already supplied it.
                        if (!hasFieldStrengthCalcChar && !hasAbsolutePermeabilityCalcChar)
                        {
                            writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "H");
                            channelCount++;
                        }
                    }
                    else
                    {
                        hasCurrentDensityCalcChar = false;
                    }
                }
                // The Z flux characteristic is written as Psi only when the main flux
                // characteristic is missing, so the file never holds two Psi columns.
                if (hasZMagneticFluxCalcChar && !hasMagneticFluxCalcChar)
                {
                    if (Calc_Phi.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_Phi;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi");
                        channelCount++;
                    }
                    else
                    {
                        hasZMagneticFluxCalcChar = false;
                    }
                }
                if (hasInductivityCalcChar)
                {
                    if (Calc_i_L.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_i_L;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "L");
                        channelCount++;
                    }
                    else
                    {
                        hasInductivityCalcChar = false;
                    }
                }
                if (hasMeasuredResistanceChar)
                {
                    if (Calc_t_R.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_R;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "R");
                        channelCount++;
                        // The voltage and flux channels tied to the resistance measurement are
                        // listed only when the previous link in the chain exists and is non-empty.
                        // The data loop checks the same chain.
                        if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350"), out SeriesCollection Calc_t_Uind_R))
                        {
                            if (Calc_t_Uind_R.Count > 0)
                            {
                                if (referenceSerie == null)
                                {
                                    referenceSerie = Calc_t_Uind_R;
                                }
                                writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind_R");
                                channelCount++;
                                if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351"), out SeriesCollection Calc_t_psi_R))
                                {
                                    if (Calc_t_psi_R.Count > 0)
                                    {
                                        if (referenceSerie == null)
                                        {
                                            referenceSerie = Calc_t_psi_R;
                                        }
                                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi_R");
                                        channelCount++;
                                    }
                                }
                            }
                        }
                        // Further resistance characteristics are looked up as the localized name
                        // plus " 1", " 2" and so on. The loop stops at the first missing number,
                        // so a gap hides all later ones.
                        for (int index = 1; exportCharacteristics.TryGetValue(LocalText.getLocalString("String345") + " " + index.ToString(), out SeriesCollection Calc_t_R_2); index++)
                        {
                            // Numbered resistance channels never become the reference, so they
                            // never decide the number of rows.
                            if (Calc_t_R_2.Count > 0)
                            {
                                // The label number matches the number in the characteristic's
                                // name: the name ending in 1 gives R1.
                                writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "R" + index.ToString());
                                channelCount++;
                                if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350") + " " + index.ToString(), out SeriesCollection Calc_t_Uind_R2))
                                {
                                    if (Calc_t_Uind_R2.Count > 0)
                                    {
                                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind_R" + index.ToString());
                                        channelCount++;
                                        if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351") + " " + index.ToString(), out SeriesCollection Calc_t_psi_R2))
                                        {
                                            if (Calc_t_psi_R2.Count > 0)
                                            {
                                                writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi_R" + index.ToString());
                                                channelCount++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        hasMeasuredResistanceChar = false;
                    }
                }
                writer.WriteLine();

                // Rounded to three places through RoundNumberValues. A non-numeric value passes
                // through unchanged.
                writeSeLine(writer, "ShuntResistance", RoundNumberValues(infoRow["InternalResistance"].ToString(), 3));

                if (messTyp == MessTyp.Magnetsystem)
                {
                    writeSeLine(writer, "MeasuredResistance", RoundNumberValues(infoRow["MeasuredResistance"].ToString(), 3));
                }
            }
            else
            {
                // Starts false; only the test below can set it.
                bool isMulti = false;
                String measurementType;
                // The SeriesUsed text must parse as a boolean ("True" or "False"); a DBNull prints
                // as empty text and throws FormatException. The change string can only switch
                // multi mode on, never off.
                if (Convert.ToBoolean(infoRow["SeriesUsed"].ToString()) || (measurementParameterChanges.ContainsKey("seriesUsed") && measurementParameterChanges["seriesUsed"] == "true"))
                {
                    isMulti = true;
                    measurementType = "multi SRM";
                }
                else
                {
                    measurementType = "SRM";
                }

                // Step-response files always name the magnetic system as the object and have no
                // Geometry or Adapter block.
                writeSeLine(writer, "MeasuringObject", "MagneticSystem");
                writer.WriteLine();

                writer.WriteLine("Measurement Conditions");
                foreach (DataRow row in infoRows)
                    writeSeLine(writer, row[1].ToString(), row[2].ToString());
                writer.WriteLine();

                writeSeLine(writer, "Person", "");
                writer.WriteLine();

                writeSeLine(writer, "MeasurementTime", Convert.ToDateTime(infoRow["ChangeDate"]).ToString("dd.MM.yyyy HH:mm:ss"));
                writer.WriteLine();

                // Parsed by position exactly as in the hysteresis branch, with the same failure
                // cases.
                String[] connectionStringSections = DataBase.ConnectionString.Split(';');
                String database = "";
                if (connectionStringSections[1].StartsWith("AttachDbFilename"))
                {
                    database = connectionStringSections[1].Split('=')[1];
                }
                else if (connectionStringSections[0].StartsWith("Server"))
                {
                    String server = connectionStringSections[0].Split('=')[1];
                    String catalog = connectionStringSections[1].Split('=')[1];
                    database = server.Substring(1, server.Length - 2) + "/" + catalog.Substring(1, catalog.Length - 2);
                }

                writer.WriteLine("File");
                writeSeLine(writer, "Database", database);
                writeSeLine(writer, "DatabaseVersion", DataBase.GetDBVersion().ToString());
                writeSeLine(writer, "Project", DataBase.GetCurrentProjectName());
                writeSeLine(writer, "MeasurementName", infoRow["Display"].ToString());
                writer.WriteLine();

                writer.WriteLine("Hardware");
                writeSeLine(writer, "MeasuringHardware", "MagHyst modular");
                writeSeLine(writer, "HardwareVersion", "");
                writeSeLine(writer, "VoltageLimit", "");
                writeSeLine(writer, "CurrentLimit", "");
                writer.WriteLine();

                writer.WriteLine("Software");
                writeSeLine(writer, "MeasuringSoftware", "MagHyst modular");
                writeSeLine(writer, "SoftwareVersion", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                writer.WriteLine();

                writer.WriteLine("Measurement");
                // Either multi SRM or SRM, as chosen above.
                writeSeLine(writer, "MeasurementType", measurementType);
                writer.WriteLine();

                writer.WriteLine("Measuring Parameters");

                // MaxCurrent follows an i_max entry of the change string when present.
                writeSeLine(writer, "MaxCurrent", measurementParameterChanges.ContainsKey("MaxCurrent") ? measurementParameterChanges["MaxCurrent"].ToString() : infoRow["MaxCurrent"].ToString());
                writeSeLine(writer, "NumberOfTurns", measurementParameterChanges.ContainsKey("CoilWindings") ? measurementParameterChanges["CoilWindings"].ToString() : infoRow["CoilWindings"].ToString());

                if (isMulti)
                {
                    // The series description holds one entry per line: '\r' splits the entries and
                    // a stray '\n' is removed. Each entry is split on '+', '@' and ';'. With two
                    // or four parts, the first part is the voltage. With three or five parts, the
                    // first part is a tag: "U" gives u_NN and "I" gives i_NN, both taken from the
                    // second part. Only upper-case tags are recognised here. Example: "12@50"
                    // gives u_01 12, and "I;2;30" gives i_01 2. Entries with other part counts are
                    // skipped without advancing the number.
                    String[] measurementChanges = measurementParameterChanges.ContainsKey("seriesName") ? measurementParameterChanges["seriesName"].Split('\r') : infoRow["SeriesName"].ToString().Split('\r');
                    int step = 1;
                    foreach (String value in measurementChanges)
                    {
                        String newValue = value.Replace("\n", "");
                        String[] singleValue = newValue.Split('+', '@', ';');
                        if (singleValue.Length == 2 || singleValue.Length == 4)
                        {
                            // With two or four parts, the number is the first part, printed as
                            // text.
                            writeSeLine(writer, "u_" + step.ToString("D2"), singleValue[0].ToString());
                            step++;
                        }
                        else if (singleValue.Length == 3 || singleValue.Length == 5)
                        {
                            if (singleValue[0] == "U")
                            {
                                writeSeLine(writer, "u_" + step.ToString("D2"), singleValue[1].ToString());
                                step++;
                            }
                            else if (singleValue[0] == "I")
                            {
                                writeSeLine(writer, "i_" + step.ToString("D2"), singleValue[1].ToString());
                                step++;
                            }
                        }
                    }
                    
                }
                else
                {
                    // For a single-step measurement, the step voltage is written, followed by 0
                    // for the second segment.
                    writeSeLine(writer, "u_01", measurementParameterChanges.ContainsKey("Voltage") ? measurementParameterChanges["Voltage"].ToString() : infoRow["Voltage"].ToString());
                    writeSeLine(writer, "u_02", "0");
                }
                writer.WriteLine();

                // This list and its rules repeat the hysteresis branch entry for entry. Any change
                // has to be made in both lists and in the data loop below.
                writer.WriteLine("Measurement Channels");
                int channelCount = 1;
                if (hasMagnetCalcChar)
                {
                    if (Calc_H_B.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_H_B;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "t");
                        channelCount++;
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "U");
                        channelCount++;
                    }
                    else
                    {
                        hasMagnetCalcChar = false;
                    }
                }
                if (hasInducedVoltages1Char)
                {
                    if (Calc_t_phi.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_phi;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "I");
                        channelCount++;
                    }
                    else
                    {
                        hasInducedVoltages1Char = false;
                    }
                }
                if (hasVoltage1Char)
                {
                    if (Calc_t_U1.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_U1;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind2");
                        channelCount++;
                    }
                    else
                    {
                        hasVoltage1Char = false;
                    }
                }
                if (hasInducedVoltage1Char)
                {
                    if (Calc_t_Uind1.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_Uind1;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind1");
                        channelCount++;
                    }
                    else
                    {
                        hasInducedVoltage1Char = false;
                    }
                }
                if (hasInducedVoltage1CChar)
                {
                    if (Calc_t_Uind1c.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_Uind1c;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind1c");
                        channelCount++;
                    }
                    else
                    {
                        hasInducedVoltage1CChar = false;
                    }
                }
                if (hasFieldStrengthCalcChar)
                {
                    if (Calc_t_H.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_H;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "H");
                        channelCount++;
                    }
                    else
                    {
                        hasFieldStrengthCalcChar = false;
                    }
                }
                if (hasMagneticFluxCalcChar)
                {
                    if (Calc_t_psi.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_psi;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi");
                        channelCount++;
                        if (!hasInducedVoltages1Char)
                        {
                            writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "I");
                            channelCount++;
                        }
                    }
                    else
                    {
                        hasMagneticFluxCalcChar = false;
                    }
                }
                if (hasMagneticFlux2CalcChar)
                {
                    if (Calc_t_psi2.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_psi2;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi2");
                        channelCount++;
                        if (!hasInducedVoltages1Char)
                        {
                            writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "I");
                            channelCount++;
                        }
                    }
                    else
                    {
                        hasMagneticFlux2CalcChar = false;
                    }
                }
                if (hasMagneticFluxPolarisationCalcChar)
                {
                    if (Calc_t_phi18k.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_phi18k;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Phi");
                        channelCount++;
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Theta");
                        channelCount++;
                    }
                    else
                    {
                        hasMagneticFluxPolarisationCalcChar = false;
                    }
                }
                if (hasAbsolutePermeabilityCalcChar)
                {
                    if (Calc_H_mur.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_H_mur;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "B");
                        channelCount++;
                        if (!hasFieldStrengthCalcChar)
                        {
                            writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "H");
                            channelCount++;
                        }
                    }
                    else
                    {
                        hasAbsolutePermeabilityCalcChar = false;
                    }
                }
                if (hasCurrentDensityCalcChar)
                {
                    if (Calc_t_H18k.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_H18k;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "J");
                        channelCount++;
                        if (!hasFieldStrengthCalcChar && !hasAbsolutePermeabilityCalcChar)
                        {
                            writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "H");
                            channelCount++;
                        }
                    }
                    else
                    {
                        hasCurrentDensityCalcChar = false;
                    }
                }
                if (hasZMagneticFluxCalcChar && !hasMagneticFluxCalcChar)
                {
                    if (Calc_Phi.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_Phi;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi");
                        channelCount++;
                    }
                    else
                    {
                        hasZMagneticFluxCalcChar = false;
                    }
                }
                if (hasInductivityCalcChar)
                {
                    if (Calc_i_L.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_i_L;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "L");
                        channelCount++;
                    }
                    else
                    {
                        hasInductivityCalcChar = false;
                    }
                }
                if (hasMeasuredResistanceChar)
                {
                    if (Calc_t_R.Count > 0)
                    {
                        if (referenceSerie == null)
                        {
                            referenceSerie = Calc_t_R;
                        }
                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "R");
                        channelCount++;
                        if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350"), out SeriesCollection Calc_t_Uind_R))
                        {
                            if (Calc_t_Uind_R.Count > 0)
                            {
                                if (referenceSerie == null)
                                {
                                    referenceSerie = Calc_t_Uind_R;
                                }
                                writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind_R");
                                channelCount++;
                                if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351"), out SeriesCollection Calc_t_psi_R))
                                {
                                    if (Calc_t_psi_R.Count > 0)
                                    {
                                        if (referenceSerie == null)
                                        {
                                            referenceSerie = Calc_t_psi_R;
                                        }
                                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi_R");
                                        channelCount++;
                                    }
                                }
                            }
                        }
                        for (int index = 1; exportCharacteristics.TryGetValue(LocalText.getLocalString("String345") + " " + index.ToString(), out SeriesCollection Calc_t_R_2); index++)
                        {
                            if (Calc_t_R_2.Count > 0)
                            {
                                writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "R" + index.ToString());
                                channelCount++;
                                if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350") + " " + index.ToString(), out SeriesCollection Calc_t_Uind_R2))
                                {
                                    if (Calc_t_Uind_R2.Count > 0)
                                    {
                                        writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Uind_R" + index.ToString());
                                        channelCount++;
                                        if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351") + " " + index.ToString(), out SeriesCollection Calc_t_psi_R2))
                                        {
                                            if (Calc_t_psi_R2.Count > 0)
                                            {
                                                writeSeLine(writer, "Channel_" + channelCount.ToString("D2"), "Psi_R" + index.ToString());
                                                channelCount++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        hasMeasuredResistanceChar = false;
                    }
                }
                writer.WriteLine();

                // Written for every step-response measurement. Text that does not parse is printed
                // unchanged.
                writeSeLine(writer, "MeasuredResistance", RoundNumberValues(infoRow["MeasuredResistance"].ToString(), 3));
            }

            // Writes the start offset of each reference segment within the data rows. Example:
            // segments of 500, 480 and 500 points give index_01 0, index_02 500 and index_03 980.
            if (referenceSerie != null)
            {
                // Index numbers start at 01 and grow by one per reference segment. addValue is the
                // running total of points in the segments before the current one.
                Int32 indexNumber = 1;
                Int32 addValue = 0;
                writer.WriteLine();
                writer.WriteLine("Indexes");
                // One entry is written per reference segment, giving the row at which that segment
                // starts.
                foreach (Series serie in referenceSerie)
                {
                    writeSeLine(writer, "index_" + indexNumber.ToString("D2"), addValue.ToString());
                    addValue = addValue + serie.X.Count;
                    indexNumber++;
                }
                writer.WriteLine();
            }

            // Written whether or not indexes were listed, so the marker always follows a blank
            // line.
            writer.WriteLine();
            
            // The marker line separates the parameter block from the data rows.
            writer.WriteLine(topSeperationString);
            // The data rows follow directly after this line, with no column title row; the channel
            // list above serves as the column key.
            writer.WriteLine("Measured data");
            
            //write Data
            if (referenceSerie != null)
            {
                // i is the segment and j the point within it, and each segment's rows follow the
                // reference segment's length. A channel with fewer points in that segment leaves
                // an empty field. Every included channel must have at least as many segments as
                // the reference, because the segment index is not range-checked and a missing
                // segment throws.
                int i = 0;
                foreach (Series serie in referenceSerie)
                {
                    for (int j = 0; j < serie.X.Count; j++)
                    {
                        // This block writes no leading separator, while every other block puts a
                        // TAB before its value. Without this channel, each row therefore starts
                        // with a TAB.
                        if (hasMagnetCalcChar)
                        {
                            SaveWritePointX(writer, j, i, Calc_H_B);
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_H_B);
                        }
                        if (hasInducedVoltages1Char)
                        {
                            writer.Write(sep);
                            // Only Y is written for this channel. Values are paired with the first
                            // columns by point index within the segment, not by matching X.
                            SaveWritePointY(writer, j, i, Calc_t_phi);
                        }
                        if (hasVoltage1Char)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_U1);
                        }
                        if (hasInducedVoltage1Char)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_Uind1);
                        }
                        if (hasInducedVoltage1CChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_Uind1c);
                        }
                        if (hasFieldStrengthCalcChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_H);
                        }
                        if (hasMagneticFluxCalcChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_psi);
                            if (!hasInducedVoltages1Char)
                            {
                                writer.Write(sep);
                                SaveWritePointX(writer, j, i, Calc_t_psi);
                            }
                        }
                        if (hasMagneticFlux2CalcChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_psi2);
                            if (!hasInducedVoltages1Char)
                            {
                                writer.Write(sep);
                                SaveWritePointX(writer, j, i, Calc_t_psi2);
                            }
                        }
                        if (hasMagneticFluxPolarisationCalcChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_phi18k);
                            writer.Write(sep);
                            SaveWritePointX(writer, j, i, Calc_t_phi18k);
                        }
                        if (hasAbsolutePermeabilityCalcChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_H_mur);
                            if (!hasFieldStrengthCalcChar)
                            {
                                writer.Write(sep);
                                SaveWritePointX(writer, j, i, Calc_H_mur);
                            }
                        }
                        if (hasCurrentDensityCalcChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_H18k);
                            if (!hasFieldStrengthCalcChar && !hasAbsolutePermeabilityCalcChar)
                            {
                                writer.Write(sep);
                                SaveWritePointX(writer, j, i, Calc_t_H18k);
                            }
                        }
                        if (hasZMagneticFluxCalcChar && !hasMagneticFluxCalcChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_Phi);
                        }
                        if (hasInductivityCalcChar)
                        {
                            // An out-of-range point for L(i) is swallowed after the TAB has been
                            // written. This leaves an empty field, so the following columns stay
                            // aligned.
                            try
                            {
                                writer.Write(sep);
                                SaveWritePointY(writer, j, i, Calc_i_L);
                            }
                            catch (ArgumentOutOfRangeException) { }
                        }
                        if (hasMeasuredResistanceChar)
                        {
                            writer.Write(sep);
                            SaveWritePointY(writer, j, i, Calc_t_R);
                            if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350"), out SeriesCollection Calc_t_Uind_R))
                            {
                                if (Calc_t_Uind_R.Count > 0)
                                {
                                    writer.Write(sep);
                                    SaveWritePointY(writer, j, i, Calc_t_Uind_R);
                                    if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351"), out SeriesCollection Calc_t_psi_R))
                                    {
                                        if (Calc_t_psi_R.Count > 0)
                                        {
                                            writer.Write(sep);
                                            SaveWritePointY(writer, j, i, Calc_t_psi_R);
                                        }
                                    }
                                }
                            }
                            // Checks the same name chain as the channel list.
                            for (int index = 1; exportCharacteristics.TryGetValue(LocalText.getLocalString("String345") + " " + index.ToString(), out SeriesCollection Calc_t_R_2); index++)
                            {
                                writer.Write(sep);
                                SaveWritePointY(writer, j, i, Calc_t_R_2);
                                if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350") + " " + index.ToString(), out SeriesCollection Calc_t_Uind_R2))
                                {
                                    if (Calc_t_Uind_R2.Count > 0)
                                    {
                                        writer.Write(sep);
                                        SaveWritePointY(writer, j, i, Calc_t_Uind_R2);
                                        if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351") + " " + index.ToString(), out SeriesCollection Calc_t_psi_R2))
                                        {
                                            if (Calc_t_psi_R2.Count > 0)
                                            {
                                                writer.Write(sep);
                                                SaveWritePointY(writer, j, i, Calc_t_psi_R2);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        writer.Write(lineSep);
                        // count is the number of data rows, which the caller reports.
                        count++;
                    }
                    i++;
                }
            }
            // Returns 0 when no channel had data, since then no rows were written.
            return count;
        }

        /// <summary>
        /// Parses and prints with the current culture, which during an export carries the
        /// configured decimal separator. Math.Round rounds midpoints to even. Example: "12.34567"
        /// with '.' as separator gives "12.346". Text that does not parse, such as "" or "n/a", is
        /// returned unchanged.
        /// </summary>
        private string RoundNumberValues(string valueString, int decimalPlaces = 3)
        {
            // Parsing uses the current culture and the default styles, which allow a sign,
            // thousands separators and an exponent such as 1e-3.
            if (double.TryParse(valueString, out var value))
            {
                // Printing without a format drops trailing zeros, so 12.300 becomes 12.3.
                return Math.Round(value, decimalPlaces).ToString();
            }
            return valueString;
        }

        /// <summary>
        /// Writes nothing when the collection is empty or the point index lies past the end of this
        /// segment, which leaves an empty field. The segment index itself is not checked. Values go
        /// through writer.Write(double), so they use the current culture's decimal separator.
        /// </summary>
        private void SaveWritePointX(StreamWriter writer, int i,int serieNummer, SeriesCollection dataCollection)
        {
            if (dataCollection.Count > 0 && i < dataCollection[serieNummer].X.Count)
            {
                writer.Write(dataCollection[serieNummer].X[i]);
            }
        }
        
        /// <summary>
        /// Works like SaveWritePointX but checks and reads the Y list, whose length is checked on
        /// its own.
        /// </summary>
        private void SaveWritePointY(StreamWriter writer, int i,int serieNummer, SeriesCollection dataCollection)
        {
            if (dataCollection.Count > 0 && i < dataCollection[serieNummer].Y.Count)
            {
                writer.Write(dataCollection[serieNummer].Y[i]);
            }
        }


        /// <summary>
        /// Writes "parameter:&lt;TAB&gt;value". A null or empty value drops the whole line,
        /// including its key.
        /// </summary>
        private void writeSeLine(StreamWriter stream, String parameter, String value)
        {
            String sep = specialSymbols["TAB"];
            if (value != null && value.Length > 0)
            {
                // WriteLine ends the line with the writer's default newline, not with the CRLF
                // token that ends the data rows.
                stream.WriteLine(parameter + ":" + sep + value);
            }
        }

        /// <summary>
        /// Writes a two-column H/B table for the field simulation tool. It contains a (0, 0) row,
        /// the filtered and spline-interpolated rising curve, and an extrapolation to high fields
        /// from a fitted power law. Returns the number of rows counted, which Export_Node compares
        /// with 1000.
        /// </summary>
        private int writeMaxwellExportFile(StreamWriter writer, BaseTreeNode node)
        {
            // Both assignments outlive this call. Export_Node restores the decimal separator
            // afterwards, but valueSeparator stays TAB for every later file written by this
            // instance, including the remaining children of the same Export run.
            System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            valueSeparator = specialSymbols["TAB"];

            Int32 i;
            Int32 count = 0;
            double maxH = 0;
            double maxB = 0;
            // Reads the Characteristic row under the node's own GUID, so the node must be a
            // characteristic.
            CharacteristicManipulation characteristicManipulation = new CharacteristicManipulation(node, DataBase.ReadRow("Characteristic", node.DataBaseGUID));
            SeriesCollection CalcChar;
            Series filteredCalc;
            characteristicManipulation.LoadCalcCharacteristicFromDatabase(out CalcChar);
            // Only the first segment of the characteristic is used, and it is smoothed with a
            // median window of 11 before anything else. An empty collection throws here.
            filteredCalc = characteristicManipulation.apply2DMedianFilter(CalcChar[0], 11);


            // Holds the corrected rising curve that is passed to the spline.
            Series s1 = new Series();
            List<double> singleHValue = new List<double>() { 0 };
            List<double> singleBValue = new List<double>() { 0 };
            // Keeps only points where both H and B exceed every point kept so far, so the lists
            // rise strictly in both. maxB holds the largest B kept so far. Example: (10,
            // 0.1), (20, 0.05), (30, 0.2) keeps 10 and 30. The lists are seeded with (0, 0), so a
            // point needs H > 0 and B > 0 to be kept.
            for (i = 0; i < filteredCalc.Count; i++)
            {
                if (filteredCalc.X[i] > maxH && filteredCalc.Y[i] > maxB)
                {
                    maxH = filteredCalc.X[i];
                    maxB = filteredCalc.Y[i];
                    singleHValue.Add(filteredCalc.X[i]);
                    singleBValue.Add(filteredCalc.Y[i]);
                }
            }
            for (i = singleBValue.Count - 1; i >= 0; i--)
            {
                // This runs from the last index down to 0 on purpose, because index 1 is rewritten
                // before index 0 reads it. The ramp B_1·(1 − H_i/maxH) is subtracted, so the last
                // point keeps its value and earlier points are lowered. Example: H = 0, 100, 1000
                // and B = 0, 0.5, 1.5. Index 2 stays 1.5, index 1 becomes 0.5 − 0.5·0.9 = 0.05,
                // and index 0 becomes 0 − 0.05·1 = −0.05. At least one kept point besides the
                // seeded (0, 0) is needed, otherwise index 1 throws ArgumentOutOfRangeException.
                singleBValue[i] = singleBValue[i] - singleBValue[1] * (1 - singleHValue[i] / maxH);
            }
            s1.SetData(singleHValue, singleBValue, "", "", "");

            // Interpolates the corrected rising curve built above. The returned pairs are (H, B).
            List<KeyValuePair<double, double>> interpolatedList = characteristicManipulation.calcSplineInterpolation(s1);

            double deltaMur, previousMur, maxDeltaMur, currentH, previousBValue;
            int PeakMurIndex, a;
            // a counts every interpolated point visited, written or not, so it can be compared
            // with the list length.
            a = 0;
            maxDeltaMur = 0;
            currentH = 0;
            PeakMurIndex = 0;
            // The last B that passed the filter. Because it starts at 0, the first accepted value
            // must be above 0 and must not round to 0.000 at three places.
            previousBValue = 0;

            // Every table starts with a literal 0/0 row. writer.Write(int) prints no decimal
            // separator.
            writer.Write(0); writer.Write(valueSeparator); writer.Write(0); writer.Write(lineSeperator);
            count++;


            double previousH, previousMurH;
            previousH = 0;
            previousMurH = 0;
            foreach (KeyValuePair<double,double> kvp in interpolatedList)
            {
                // A row is written only for a non-negative B that lies above the last written B
                // and still differs after rounding to three places, which is the precision the row
                // is written with. Example: the last written value is 1.2341 and the next is
                // 1.2344. Both round to 1.234, so the second is skipped and no duplicate row
                // appears.
                if (kvp.Value >= 0 && previousBValue < kvp.Value && Math.Round(previousBValue, 3) != Math.Round(kvp.Value, 3))
                {
                    previousBValue = kvp.Value;
                    // The slope between this row and the last written row, divided by 4π·10⁻⁷,
                    // gives the relative differential permeability. Example: ΔB 0.01 over ΔH 10
                    // gives 0.001 / 1.2566e-6 ≈ 795.8. Equal H values yield an infinite or NaN
                    // result rather than an exception.
                    deltaMur = (kvp.Value - previousMurH) / (kvp.Key - previousH) / 4 / Math.PI * 10000000;
                    previousMurH = kvp.Value;
                    previousH = kvp.Key;
                    if (deltaMur >= maxDeltaMur)
                    {
                        maxDeltaMur = deltaMur;
                        PeakMurIndex = a;
                    }
                    previousMur = deltaMur;
                    a++;
                    // a has already been advanced here. On the final interpolated point it equals
                    // the list length, so that row is not written, while count still increases.
                    if (a < interpolatedList.Count)
                    {
                        // currentH ends up as the H of the last written row, rounded to whole
                        // units. It is not a permeability. The extrapolation below starts from it.
                        currentH = Math.Round(kvp.Key, 0);
                        // H is rounded to whole units and B to three places, and both are printed
                        // with '.' because the separator was set above.
                        writer.Write(Math.Round(kvp.Key, 0)); writer.Write(valueSeparator); writer.Write(Math.Round(kvp.Value, 3)); writer.Write(lineSeperator);
                    }
                    count++;
                }
                else
                {
                    // Rejected points advance a as well, so a stays equal to the position in the
                    // list.
                    a++;
                }

            }

            List<double> firstH = new List<double>();
            List<double> firstB = new List<double>();
            double bvalue = 0;
            double HInf;
            double rSquared;
            double mur;
            HInf = 0;
            rSquared = 0;
            mur = 0;
            a = 0;
            double deltaMuri;
            List<double> lnH = new List<double>();
            List<double> lnMur = new List<double>();
            List<double> Murpoints = new List<double>();
            // Start index for the regression. It stays 0 when no step has a positive slope.
            int b = 0;
            // The largest slope found so far. Because it starts at 0, only rising steps can move
            // b.
            double helpvalue = 0;

            // This is a second pass over the same spline output that collects the points with
            // strictly rising B, without the three-decimal check above. bvalue starts at 0, so
            // points with B ≤ 0 never qualify.
            foreach (var point in interpolatedList)
            {
                if (bvalue < point.Value)
                {
                    bvalue = point.Value;
                    firstH.Add(point.Key);
                    firstB.Add(point.Value);
                }
            }
            // Computes the slope of each rising step. b records the index of the steepest one,
            // which becomes the start of the regression range, so only the part of the curve from
            // the steepest rise onward is fitted.
            for (i = 1; i < firstH.Count; i++)
            {
                // Entry k of lnH and Murpoints describes the step from point k to point k+1 of
                // firstH, with H taken at the upper end of the step.
                lnH.Add(firstH[i]);
                deltaMuri = (firstB[i] - firstB[i - 1]) / (firstH[i] - firstH[i - 1]);
                // Slopes stay in B per unit of H here; the conversion to relative permeability
                // happens in the next loop.
                Murpoints.Add(deltaMuri);
                if (deltaMuri > helpvalue)
                {
                    helpvalue = deltaMuri;
                    b = i;
                }
            }
            // lnH and Murpoints have one entry per step, so one index serves both lists.
            for (i = 0; i < lnH.Count; i++)
            {
                // H values of zero or less are replaced by 1, so their logarithm is 0 instead of
                // −∞.
                if (lnH[i] <= 0) lnH[i] = 1;
                lnH[i] = Math.Log(lnH[i]);
                // Each slope is converted to relative permeability and then to its logarithm, so
                // the regression fits ln(μr) against ln(H).
                Murpoints[i] = Murpoints[i] / 4 / Math.PI * 10000000;
                // A slope of zero or less gives negative infinity or NaN here, and that value goes
                // into the regression unchanged.
                Murpoints[i] = Math.Log(Murpoints[i]);
            }
            // The fit runs from index b to the end. HInf is exponentiated next, and together with
            // mur it forms μr(H) = HInf·H^mur, which the loop below evaluates.
            characteristicManipulation.LinearRegression(lnH.ToArray(), Murpoints.ToArray(), b, lnH.Count, out rSquared, out HInf, out mur);
            HInf = Math.Exp(HInf);

            // Rounds the last written H down to its own power of ten and takes that power as the
            // first step. Examples: 750 gives 700 with step 100, 4321 gives 4000 with step 1000,
            // 23456 gives 20000 with step 10000, and 123456 gives 100000 with step 100000. The int
            // cast truncates.
            double step = 0;
            // nBvalue keeps the unrounded H, so the first extrapolated step spans the real gap.
            // From 4321 with step 1000, the first ΔH is 5000 − 4321 = 679.
            double nBvalue = currentH;
            if (currentH < 100000)
            {
                if (currentH < 10000)
                {
                    if (currentH < 1000)
                    {
                        currentH = ((int)currentH / 100) * 100;
                        step = 100;
                    }
                    else
                    {
                        currentH = ((int)currentH / 1000) * 1000;
                        step = 1000;
                    }
                }
                else
                {
                    currentH = ((int)currentH / 10000) * 10000;
                    step = 10000;
                }
            }
            else
            {
                currentH = ((int)currentH / 100000) * 100000;
                step = 100000;
            }

            // curr is the B reached at the end of the current step.
            double curr = 0;
            // nBmi holds the H at the end of the current step.
            double nBmi = 0;
            double nMur = 1000;
            // Extrapolation continues from the last strictly rising B. firstB must not be empty,
            // or this index throws.
            double nBmi2 = firstB[firstB.Count - 1];
            // Rows are added until the predicted permeability drops to 2 or below, or the row
            // count reaches 1000. nMur starts at 1000 only so the loop is entered. If the fitted
            // exponent is not negative, nMur does not fall as H grows, and only the row cap ends
            // the loop.
            while (nMur > 2 && count < 1000)
            {
                // count already includes the 0/0 row and the spline rows, so a long spline part
                // leaves fewer extrapolated rows before the cap of 1000.
                nBmi = currentH + step;
                // The permeability is evaluated at the midpoint of the step. From 4000 with step
                // 1000 it uses H = 4500.
                nMur = HInf * Math.Pow(currentH + step / 2, mur);
                // B grows by ΔH·μr·4π·10⁻⁷ per step. Example: ΔH 500 and μr 100 give
                // 500·100·1.2566e-6 ≈ 0.0628.
                curr = nBmi2 + (nBmi - nBvalue) * nMur * 4 * Math.PI / 10000000;
                // The end of this step becomes the start of the next one, for both H and B.
                currentH = nBmi;
                nBmi2 = curr;
                nBvalue = currentH;
                // Rows use whole H and three-decimal B, the same precision as the spline rows.
                writer.Write(Math.Round(currentH, 0)); writer.Write(valueSeparator); writer.Write(Math.Round(nBmi2, 3)); writer.Write(lineSeperator);
                count++;
                // The width of the next step depends on the H just written: 100 below 1000, 250
                // below 5000, 500 up to 10000, 2000 below 30000, 10000 below 100000, and 50000
                // above that.
                if (currentH < 1000)
                {
                    step = 100;
                }
                else if (currentH < 5000)
                {
                    step = 250;
                }
                else if (currentH <= 10000)
                {
                    // Exactly 10000 still gets the 500 step, because only this test in the chain
                    // uses <=.
                    step = 500;
                }
                else if (currentH < 30000)
                {
                    step = 2000;
                }
                else if (currentH < 100000)
                {
                    step = 10000;
                }
                else
                {
                    step = 50000;
                }
            }
            // The closing row assumes μr = 1 beyond the last point, so B rises only by
            // step·4π·10⁻⁷. With step 50000 that adds about 0.0628.
            writer.Write(Math.Round(currentH + step, 0)); writer.Write(valueSeparator); writer.Write(Math.Round(nBmi2 + step * 4 * Math.PI / 10000000, 3)); writer.Write(lineSeperator);
            // The returned count covers the 0/0 row, the counted spline points, the extrapolated
            // rows and this closing row.
            count++;

            return count;
        }

        /// <summary>
        /// Classic layout: an optional fixed-height header, then one X/Y column pair per segment,
        /// preceded by a label row and a legend row. Shorter segments are padded with NaN. Returns
        /// the number of X/Y pairs written, not rows. Example: two segments of 3 and 2 points give
        /// 3 rows and return 5.
        /// </summary>
        private int writeClassicTxtExportFile(StreamWriter writer, BaseTreeNode node)
        {
            // Serves first as the header line counter and is then raised to the longest segment
            // length, which limits the row loop. The returned value is a separate counter.
            Int32 count = 0;

            // The export time is the moment of writing, while the measurement time comes from the
            // node's ChangeDate.
            string dTimeExport = DateTime.Now.ToString("dd.MM.yyyy HH:mm");
            // Includes seconds, unlike the export time above.
            string dTime = node.ChangeDate.ToString("dd.MM.yyyy HH:mm:ss");

            // The ExportHeader text must parse as a boolean, or FormatException is thrown before
            // anything is written.
            if (Convert.ToBoolean(userSettings["ExportHeader"].ToString()))
            {
                // The header is padded to this many lines. The loop below adds 60 − count − 1
                // blank lines before the closing marker, so a count of 45 gives 14 blank lines
                // plus the marker. count tracks the header lines written, so the padding is only
                // right when each WriteLine above is matched by one increment.
                Int32 totalAmountOfHeaderLines = 60;

                // Opening marker of the header; the closing marker follows the padding lines.
                writer.WriteLine("««««««««««««««««««««««««««««««««");
                count++;
                // The labels here are followed by ': ' and a literal tab, not by the configured
                // separator.
                writer.WriteLine(LocalText.getLocalString("String134") + ": \t" + fileName);
                count++;
                writer.WriteLine(LocalText.getLocalString("String135") + ": \t" + dTimeExport);
                count++;
                writer.WriteLine(LocalText.getLocalString("String136") + ": \t" + dTime);
                count++;
                writer.WriteLine("");
                count++;

                // Processing options come from the characteristic row, measurement parameters from
                // the parent module row, and the free-text information from CommonInfo under the
                // same GUID.
                DataRow row = DataBase.ReadRow("Characteristic", node.DataBaseGUID);
                DataRow infoRow, row2;

                // Any parent that is not a hysteresis module node goes to the step-response branch
                // below.
                if (node.Parent is HysteresisModuleTreeNode || node.Parent is DBHysteresisModuleTreeNode)
                {
                    if (node.Parent is HysteresisModuleTreeNode)
                    {
                        row2 = DataBase.ReadRow("HysteresisModule", (node.Parent as HysteresisModuleTreeNode).DataBaseGUID);
                        infoRow = DataBase.ReadRow("CommonInfo", (node.Parent as HysteresisModuleTreeNode).DataBaseGUID);
                    }
                    else
                    {
                        row2 = DataBase.ReadRow("HysteresisModule", (node.Parent as DBHysteresisModuleTreeNode).DataBaseGUID);
                        infoRow = DataBase.ReadRow("CommonInfo", (node.Parent as DBHysteresisModuleTreeNode).DataBaseGUID);
                    }

                    Dictionary<string, string> measurementParameterChanges = new Dictionary<string, string>();
                    // Uses the hysteresis key table below. The parsing and its failure cases are
                    // the same as in the exchange layout.
                    if (row2["postMeasurementParameterChange"] != DBNull.Value)
                    {
                        Dictionary<string, string> label = new Dictionary<string, string>()
                        {
                            {"WP", "PrimaryWindingCount" },
                            {"I_max", "MaxMeasuringCurrent" },
                            {"I_min", "MinMeasuringCurrent" },
                            {"WS", "SecondaryWindingCount" },
                            {"da", "OuterDiameter" },
                            {"di", "InnerDiameter" },
                            {"h", "HeightOrLength" },
                            {"Uind", "InductiveVoltage" },
                            {"dt", "SamplingInterval" },
                            {"hall", "HallCoefficient" },
                            {"bb_U", "CustomBridgeBalanceCurrent" },
                            {"timeout", "MeasurementTimeout" },
                            {"bb_t", "BridgeBalancingDelay" },
                            {"bb_sample1", "" },
                            {"bb_sample2", "" },
                            {"stray", "StrayFieldCoefficient" },
                            {"coil_windings", "" },
                            {"U_nom", "NominalVoltage" }
                        };
                        string[] changes = row2["postMeasurementParameterChange"].ToString().Split('|');
                        foreach (string s in changes)
                        {
                            string[] a = s.Split(':');
                            measurementParameterChanges.Add(label[a[0]], a[1]);
                        }
                    }


                    // MH parameters
                    writer.WriteLine("«« " + LocalText.getLocalString("String137") + " »»");
                    count++;
                    // Value 1 skips the geometry block. Convert.ToInt16 accepts any numeric column
                    // type, unlike the (int) unboxing further down, which requires an Int32.
                    if (Convert.ToInt16(row2["ChoseConnection"]) != 1)
                    {
                        // Lengths are multiplied by 1000 and printed in mm. In the changed-value
                        // branch, " mm" sits inside the format string and is copied literally.
                        // Example: 0.05 prints as 50 mm.
                        writer.WriteLine(LocalText.getLocalString("String138") + ": \t" + (measurementParameterChanges.ContainsKey("OuterDiameter") ? (Convert.ToDouble(measurementParameterChanges["OuterDiameter"].ToString()) * 1000).ToString("0.## mm") : (((float)row2["OuterDiameter"]) * 1000).ToString("0.##") + " mm"));
                        count++;
                        writer.WriteLine(LocalText.getLocalString("String139") + ": \t" + (measurementParameterChanges.ContainsKey("InnerDiameter") ? (Convert.ToDouble(measurementParameterChanges["InnerDiameter"].ToString()) * 1000).ToString("0.## mm") : (((float)row2["InnerDiameter"]) * 1000).ToString("0.##") + " mm"));
                        count++;
                        writer.WriteLine(LocalText.getLocalString("String140") + ": \t" + (measurementParameterChanges.ContainsKey("HeightOrLength") ? (Convert.ToDouble(measurementParameterChanges["HeightOrLength"].ToString()) * 1000).ToString("0.## mm") : (((float)row2["HeightOrLength"]) * 1000).ToString("0.##") + " mm"));
                        count++;
                        // Only case 2 computes a track length; any other value prints 0 mm.
                        double ironTrackLength = 0;
                        switch (Convert.ToInt16(row2["ChoseConnection"].ToString()))      // 1=Magnetsystem, 2=Ringkern, 3=Stab, 4=Blechstreifen
                        {
                            case 2:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)row2["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)row2["InnerDiameter"];
                                    // Example: 0.05 and 0.03 give about 0.12566, printed as 125.66
                                    // mm.
                                    ironTrackLength = (dOut - (dOut - dIn) / 2) * Math.PI;
                                }
                                else
                                {
                                    ironTrackLength = (float)row2["IronTrackLength"];
                                }
                                break;
                        }
                        writer.WriteLine(LocalText.getLocalString("String141") + ": \t" + (ironTrackLength * 1000).ToString("0.##") + " mm");
                        count++;
                        // Case 2 uses the radial width times the height, case 3 the annulus area
                        // and case 4 the product of the two diameter fields. Any other value
                        // prints 0 mm².
                        double ironCrossSectionArea = 0;
                        switch (Convert.ToInt16(row2["ChoseConnection"].ToString()))      // 1=Magnetsystem, 2=Ringkern, 3=Stab, 4=Blechstreifen
                        {
                            case 2:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter") || measurementParameterChanges.ContainsKey("HeightOrLength"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)row2["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)row2["InnerDiameter"];
                                    double h = measurementParameterChanges.ContainsKey("HeightOrLength") ? Convert.ToDouble(measurementParameterChanges["HeightOrLength"]) : (float)row2["HeightOrLength"];
                                    ironCrossSectionArea = (dOut - dIn) / 2 * h;
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)row2["IronCrossSectionArea"];
                                }
                                break;
                            case 3:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)row2["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)row2["InnerDiameter"];
                                    ironCrossSectionArea = Math.PI / 4 * Math.Pow(dOut, 2) - Math.PI / 4 * Math.Pow(dIn, 2);
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)row2["IronCrossSectionArea"];
                                }
                                break;
                            case 4:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)row2["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)row2["InnerDiameter"];
                                    ironCrossSectionArea = dOut * dIn;
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)row2["IronCrossSectionArea"];
                                }
                                break;
                        }
                        // Multiplying the area by 10⁶ gives mm². Example: 0.0001 prints as 100
                        // mm².
                        writer.WriteLine(LocalText.getLocalString("String142") + ": \t" + (ironCrossSectionArea * 1000000).ToString("0.##") + " mm²");
                        count++;
                        // The value is concatenated as an object and turned into text with the
                        // current culture.
                        writer.WriteLine(LocalText.getLocalString("String143") + ": \t" + (measurementParameterChanges.ContainsKey("PrimaryWindingCount") ? measurementParameterChanges["PrimaryWindingCount"] : row2["PrimaryWindingCount"]));
                        count++;
                        writer.WriteLine(LocalText.getLocalString("String144") + ": \t" + (measurementParameterChanges.ContainsKey("SecondaryWindingCount") ? measurementParameterChanges["SecondaryWindingCount"] : row2["SecondaryWindingCount"]));
                        count++;
                    }
                    // A changed value is printed exactly as it appears in the change string.
                    writer.WriteLine(LocalText.getLocalString("String145") + ": \t" + (measurementParameterChanges.ContainsKey("InductiveVoltage") ? measurementParameterChanges["InductiveVoltage"] : row2["InductiveVoltage"]) + " V");
                    count++;
                    // Changed values print with up to two decimals and stored values with up to
                    // four, both in ms.
                    writer.WriteLine(LocalText.getLocalString("String146") + ": \t" + (measurementParameterChanges.ContainsKey("SamplingInterval") ? (Convert.ToDouble(measurementParameterChanges["SamplingInterval"].ToString()) * 1000).ToString("0.## ms") : ((float)row2["SamplingInterval"] * 1000).ToString("0.####") + " ms"));
                    count++;
                    // An empty stored value writes the literal ":k" with no value, even when a
                    // changed value exists.
                    if (row2["MeasureTime"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String147") + ":k");
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String147") + ": \t" + (measurementParameterChanges.ContainsKey("MeasureTime") ? (Convert.ToDouble(measurementParameterChanges["MeasureTime"].ToString()) * 1000).ToString("0.## ms") : ((float)row2["MeasureTime"] * 1000).ToString("0.##") + " ms"));
                    }
                    count++;
                    writer.WriteLine(LocalText.getLocalString("String148") + ": \t" + (measurementParameterChanges.ContainsKey("MaxMeasuringCurrent") ? measurementParameterChanges["MaxMeasuringCurrent"] : row2["MaxMeasuringCurrent"]) + " A");
                    count++;
                    writer.WriteLine(LocalText.getLocalString("String149") + ": \t" + (measurementParameterChanges.ContainsKey("MinMeasuringCurrent") ? measurementParameterChanges["MinMeasuringCurrent"] : row2["MinMeasuringCurrent"]) + " A");
                    count++;
                    // Values 0 and 3 select the voltage or the current label. Any other value
                    // writes no line.
                    if (row2["BridgeBalancingFeedbackSwitch"].ToString() == "0")
                    {
                        writer.WriteLine(LocalText.getLocalString("String150") + ": \t" + (measurementParameterChanges.ContainsKey("CustomBridgeBalanceCurrent") ? measurementParameterChanges["CustomBridgeBalanceCurrent"] : row2["CustomBridgeBalanceCurrent"]) + " V");
                    }
                    else if (row2["BridgeBalancingFeedbackSwitch"].ToString() == "3")
                    {
                        writer.WriteLine(LocalText.getLocalString("String151") + ": \t" + (measurementParameterChanges.ContainsKey("CustomBridgeBalanceCurrent") ? measurementParameterChanges["CustomBridgeBalanceCurrent"] : row2["CustomBridgeBalanceCurrent"]) + " A");
                    }
                    count++;
                    if (row2["BridgeBalancingDelay"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String152") + ":k");
                    }
                    else
                    {
                        // A changed delay is multiplied by 1000 and shown in ms. The stored value
                        // is divided by 1000 and shown in s.
                        writer.WriteLine(LocalText.getLocalString("String152") + ": \t" + (measurementParameterChanges.ContainsKey("BridgeBalancingDelay") ? (Convert.ToDouble(measurementParameterChanges["BridgeBalancingDelay"].ToString()) * 1000).ToString("0.## ms") : ((float)row2["BridgeBalancingDelay"] / 1000).ToString("0.###") + " s"));
                    }
                    count++;
                    // There is no change key for the internal resistance, so only the stored value
                    // is printed, with up to three decimals.
                    if (row2["InternalResistance"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String153") + ":k");
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String153") + ": \t" + ((float)row2["InternalResistance"]).ToString("0.###") + " Ohm");
                    }
                    count++;
                    if ((MessTyp)row2["ChoseConnection"] == MessTyp.Magnetsystem)
                    {
                        if (row2["MeasuredResistance"].ToString() == "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":k");
                        }
                        else
                        {
                            // This line uses the configured separator instead of ': ' and a tab.
                            writer.WriteLine(LocalText.getLocalString("String154") + ":" + valueSeparator + RoundNumberValues(row2["MeasuredResistance"].ToString(), 3) + " Ohm");
                        }
                    }
                    count++;
                    // The five summary values are printed only when present, and each printed line
                    // adds one to count.
                    if ((MessTyp)row2["ChoseConnection"] != MessTyp.Magnetsystem)
                    {
                        if (row2["RemanenceFluxDensity"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String155") + ": \t" + row2["RemanenceFluxDensity"] + " T");
                            count++;
                        }
                        if (row2["CoerciveFieldStrength"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String156") + ": \t" + row2["CoerciveFieldStrength"] + " A/m");
                            count++;
                        }
                        if (row2["MaxFieldStrength"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String157") + ": \t" + row2["MaxFieldStrength"] + " A/m");
                            count++;
                        }
                        if (row2["MaxFluxDensity"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String158") + ": \t" + row2["MaxFluxDensity"] + " T");
                            count++;
                        }
                        if (row2["MaxMagneticPolarisation"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String159") + ": \t" + row2["MaxMagneticPolarisation"] + " T");
                            count++;
                        }
                    }
                }
                else
                {
                    // Only the database step-response node is tested here; any other parent takes
                    // the second branch.
                    if (node.Parent is DBStepResponseModuleTreeNode)
                    {
                        row2 = DataBase.ReadRow("StepResponseModule", (node.Parent as DBStepResponseModuleTreeNode).DataBaseGUID);
                        infoRow = DataBase.ReadRow("CommonInfo", (node.Parent as DBStepResponseModuleTreeNode).DataBaseGUID);
                    }
                    else
                    {
                        row2 = DataBase.ReadRow("StepResponseModule", (node.Parent as StepResponseModuleTreeNode).DataBaseGUID);
                        infoRow = DataBase.ReadRow("CommonInfo", (node.Parent as StepResponseModuleTreeNode).DataBaseGUID);
                    }
                    // Step-response changes use their own, smaller key table, so a hysteresis key
                    // here throws KeyNotFoundException.
                    Dictionary<string, string> measurementParameterChanges = new Dictionary<string, string>();
                    if (row2["postMeasurementParameterChange"] != DBNull.Value)
                    {
                        Dictionary<string, string> label = new Dictionary<string, string>()
                        {
                            {"dt", "SamplingInterval" },
                            {"t", "MeasureTime" },
                            {"t2", "MeasureTime2" },
                            {"u_t", "" },
                            {"i_S", "" },
                            {"N", "" },
                            {"i_max", "MaxCurrent" },
                            {"u_max", "Voltage" },
                            {"multi", "seriesName" },
                            {"multi_check", "seriesUsed" }
                        };
                        string[] changes = row2["postMeasurementParameterChange"].ToString().Split('|');
                        foreach (string s in changes)
                        {
                            string[] a = s.Split(':');
                            measurementParameterChanges.Add(label[a[0]], a[1]);
                        }
                    }

                    // Both values follow the i_max and u_max entries of the change string when
                    // present.
                    writer.WriteLine(LocalText.getLocalString("String148") + ": \t" + (measurementParameterChanges.ContainsKey("MaxCurrent") ? measurementParameterChanges["MaxCurrent"] : row2["MaxCurrent"]) + " A");
                    count++;
                    writer.WriteLine(LocalText.getLocalString("String160") + ": \t" + (measurementParameterChanges.ContainsKey("Voltage") ? measurementParameterChanges["Voltage"] : row2["Voltage"]) + " V");
                    count++;
                    writer.WriteLine(LocalText.getLocalString("String146") + ": \t" + (measurementParameterChanges.ContainsKey("SamplingInterval") ? (Convert.ToDouble(measurementParameterChanges["SamplingInterval"].ToString()) * 1000).ToString("0.## ms") : ((float)row2["SamplingInterval"] * 1000).ToString("0.####") + " ms"));
                    count++;
                    writer.WriteLine(LocalText.getLocalString("String147") + ": \t" + (measurementParameterChanges.ContainsKey("MeasureTime") ? (Convert.ToDouble(measurementParameterChanges["MeasureTime"].ToString()) * 1000).ToString("0.## ms") : ((float)row2["MeasureTime"] * 1000).ToString("0.##") + " ms"));
                    count++;
                    if (row2["MeasuredResistance"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String154") + ":r");
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String154") + ":" + valueSeparator + RoundNumberValues(row2["MeasuredResistance"].ToString(), 3) + " Ohm");
                    }
                    count++;
                }

                writer.WriteLine("");
                count++;

                writer.WriteLine("«« " + LocalText.getLocalString("String161") + " »»");
                count++;
                // CommonInfo fields are printed as they are stored; a DBNull prints as empty text.
                writer.WriteLine(LocalText.getLocalString("String162") + ": \t" + infoRow["CustomerNumber"]); count++;
                writer.WriteLine(LocalText.getLocalString("String163") + ": \t" + infoRow["OrderNumber"]); count++;
                writer.WriteLine("");
                count++;
                writer.WriteLine("«« " + LocalText.getLocalString("String164") + " »»");
                count++;
                writer.WriteLine(LocalText.getLocalString("String165") + ": \t" + infoRow["ReihenmessungNr"]); count++;
                writer.WriteLine(LocalText.getLocalString("String166") + ": \t" + infoRow["ReihenmessungVar_Wert"]); count++;
                writer.WriteLine(LocalText.getLocalString("String167") + ": \t" + infoRow["ReihenmessungStartwert"]); count++;
                writer.WriteLine(LocalText.getLocalString("String168") + ": \t" + infoRow["ReihenmessungEndwert"]); count++;
                writer.WriteLine(LocalText.getLocalString("String169") + ": \t" + infoRow["ReihenmessungSchritt"]); count++;
                writer.WriteLine("");
                count++;
                writer.WriteLine("«« " + LocalText.getLocalString("String170") + " »»");
                count++;
                // The unit is appended as text whatever the stored value is, so an empty field
                // still prints the unit.
                writer.WriteLine(LocalText.getLocalString("String171") + ": \t" + infoRow["Druck"] + " bar"); count++;
                writer.WriteLine(LocalText.getLocalString("String172") + ": \t" + infoRow["Temperatur"] + " °C"); count++;
                writer.WriteLine(LocalText.getLocalString("String173") + ": \t" + infoRow["Durchfluss"] + " l/min"); count++;
                writer.WriteLine("");
                count++;
                writer.WriteLine("«« " + LocalText.getLocalString("String174") + " »»");
                count++;
                writer.WriteLine(LocalText.getLocalString("String175") + ": \t" + infoRow["ProbeNumber"]); count++;
                writer.WriteLine(LocalText.getLocalString("String176") + ": \t" + infoRow["ProbeType"]); count++;
                writer.WriteLine(LocalText.getLocalString("String177") + ": \t" + infoRow["Material"]); count++;
                writer.WriteLine(LocalText.getLocalString("String178") + ": \t" + infoRow["MaterialManufacturer"]); count++;
                writer.WriteLine("");
                count++;
                writer.WriteLine("«« " + LocalText.getLocalString("String179") + " »»");
                count++;
                writer.WriteLine(LocalText.getLocalString("String180") + ": \t" + infoRow["Gauger"]); count++;
                writer.WriteLine(LocalText.getLocalString("String181") + ": \t" + infoRow["Storage"]); count++;
                writer.WriteLine(LocalText.getLocalString("String182") + ": \t" + infoRow["SerNum"]); count++;
                writer.WriteLine(LocalText.getLocalString("String183") + ": \t" + infoRow["VentilArt"]); count++;
                writer.WriteLine(LocalText.getLocalString("String184") + ": \t" + infoRow["ArtNr"]); count++;
                writer.WriteLine(LocalText.getLocalString("String185") + ": \t" + infoRow["Hersteller"]); count++;
                writer.WriteLine(LocalText.getLocalString("String186") + ": \t" + infoRow["Comment"]); count++;
                writer.WriteLine("");
                count++;
                writer.WriteLine("«« " + LocalText.getLocalString("String187") + " »»");
                count++;
                // These processing options come from the characteristic's own row and are printed
                // in their default text form.
                writer.WriteLine(LocalText.getLocalString("String188") + ": \t" + row["coDataReduction"]); count++;
                writer.WriteLine(LocalText.getLocalString("String189") + ": \t" + row["coDataReductionTol"]); count++;
                writer.WriteLine(LocalText.getLocalString("String190") + ": \t" + row["coGraphAdjust"]); count++;
                writer.WriteLine(LocalText.getLocalString("String191") + ": \t" + row["coCenter"]); count++;
                writer.WriteLine(LocalText.getLocalString("String192") + ": \t" + row["coAverage"]); count++;
                writer.WriteLine(LocalText.getLocalString("String193") + ": \t" + row["coAveragePoints"]); count++;
                writer.WriteLine(LocalText.getLocalString("String194") + ": \t" + row["coPeak"]); count++;
                writer.WriteLine("");
                count++;
                for (int j = 1; j <= totalAmountOfHeaderLines - count - 1; j++)
                {
                    writer.WriteLine("");
                }
                // Closing marker of the header; the label row follows directly after it.
                writer.WriteLine("»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»");
            }

            SeriesCollection exportCharacteristics;
            
            // The curves are loaded after the header, whether or not a header was written.
            CharacteristicManipulation characteristicManipulation = new CharacteristicManipulation(node, DataBase.ReadRow("Characteristic", node.DataBaseGUID));
            characteristicManipulation.LoadCalcCharacteristicFromDatabase(out exportCharacteristics);
            // count is raised here to at least the length of the longest segment, so the row loop
            // below reaches every point.
            foreach (Series serie in exportCharacteristics)
            {
                if (serie.X.Count > count)
                {
                    count = serie.X.Count;
                }
                // Each segment adds its X and Y labels, each followed by a separator, so the row
                // ends with a trailing separator.
                writer.Write(serie.XLabel);
                writer.Write(valueSeparator);
                writer.Write(serie.YLabel);
                writer.Write(valueSeparator);
            }
            writer.Write(lineSeperator);
            foreach (Series serie in exportCharacteristics)
            {
                // Renames the segment legends in the loaded series before writing them. Each
                // legend is written twice, once above each column of its pair.
                if (serie.Legend == "Segment1")
                {
                    serie.Legend = LocalText.getLocalString("String5");
                }
                if (serie.Legend == "Segment2")
                {
                    serie.Legend = LocalText.getLocalString("String6");
                }
                if (serie.Legend == "Segment3")
                {
                    serie.Legend = LocalText.getLocalString("String7");
                }
                writer.Write(serie.Legend);
                writer.Write(valueSeparator);
                writer.Write(serie.Legend);
                writer.Write(valueSeparator);
            }
            writer.Write(lineSeperator);
            
            Int32 totalAmountOfWrittenLines = 0;
            for (int i = 0; i < (count); i++)
            {
                foreach (Series serie in exportCharacteristics)
                {
                    // Once this segment runs out, its pair is padded with NaN, which keeps later
                    // pairs in their columns.
                    if (i >= serie.X.Count)
                    {
                        writer.Write("NaN");
                        writer.Write(valueSeparator);
                        writer.Write("NaN");
                        writer.Write(valueSeparator);
                    }
                    else
                    {
                        // Values are printed with the current culture, so they use the configured
                        // decimal separator.
                        writer.Write(serie.X[i]);
                        writer.Write(valueSeparator);
                        writer.Write(serie.Y[i]);
                        writer.Write(valueSeparator);
                        // Counts X/Y pairs, not rows.
                        totalAmountOfWrittenLines++;
                    }
                }
                // Each row ends with the configured line separator directly after a trailing value
                // separator.
                writer.Write(lineSeperator);
            }
            return totalAmountOfWrittenLines;
        }

        /// <summary>
        /// Two-column layout: an optional header with per-segment point counts and metadata, a
        /// marker line, one label row taken from the first segment, then all segments stacked in
        /// two columns. Returns the number of data rows.
        /// </summary>
        private int writeTwoColumnTxtExportFile(StreamWriter writer, BaseTreeNode node)
        {
            Int32 i;
            Int32 count = 0;

            String dTimeExport = DateTime.Now.ToString("dd.MM.yyyy HH:mm");
            // Without seconds, unlike the classic layout.
            String dTime = node.ChangeDate.ToString("dd.MM.yyyy HH:mm");
            String meansure = "";

            // The curves are loaded before the header because the header lists each segment's
            // point count.
            CharacteristicManipulation characteristicManipulation = new CharacteristicManipulation(node, DataBase.ReadRow("Characteristic", node.DataBaseGUID));
            SeriesCollection exportCharacteristic;
            characteristicManipulation.LoadCalcCharacteristicFromDatabase(out exportCharacteristic);

            // Reloads the settings so ExportHeader reflects the value as currently stored.
            userSettings.LoadData();

            // The header repeats the content of the classic layout's header, without counting or
            // padding lines.
            if (Convert.ToBoolean(userSettings["ExportHeader"].ToString()))
            {
                writer.WriteLine("««««««««««««««««««««««««««««««««");
                // The first three header lines use the configured separator, while the parameter
                // lines below keep ': ' and a tab.
                writer.WriteLine(LocalText.getLocalString("String134") + ":" + valueSeparator + fileName);
                writer.WriteLine(LocalText.getLocalString("String135") + ":" + valueSeparator + dTimeExport);
                writer.WriteLine(LocalText.getLocalString("String136") + ":" + valueSeparator + dTime);
                writer.WriteLine("");

                // Metadata rows of the parent measurement, printed as key and value after the
                // point counts.
                DataRowCollection charOrMeasurementCollection;
                DataRow infoRow;
                if (node.Parent is HysteresisModuleTreeNode || node.Parent is DBHysteresisModuleTreeNode)
                {
                    if (node.Parent is HysteresisModuleTreeNode)
                    {
                        infoRow = DataBase.ReadRow("HysteresisModule", (node.Parent as HysteresisModuleTreeNode).DataBaseGUID);
                        charOrMeasurementCollection = DataBase.ReadRows("Metadata", "measurement_guid", (node.Parent as HysteresisModuleTreeNode).DataBaseGUID.ToString());
                    }
                    else
                    {
                        infoRow = DataBase.ReadRow("HysteresisModule", (node.Parent as DBHysteresisModuleTreeNode).DataBaseGUID);
                        charOrMeasurementCollection = DataBase.ReadRows("Metadata", "measurement_guid", (node.Parent as DBHysteresisModuleTreeNode).DataBaseGUID.ToString());
                    }

                    // Same change-string rules and failure cases as in the classic layout.
                    Dictionary<string, string> measurementParameterChanges = new Dictionary<string, string>();
                    if (infoRow["postMeasurementParameterChange"] != DBNull.Value)
                    {
                        Dictionary<string, string> label = new Dictionary<string, string>()
                        {
                            {"WP", "PrimaryWindingCount" },
                            {"I_max", "MaxMeasuringCurrent" },
                            {"I_min", "MinMeasuringCurrent" },
                            {"WS", "SecondaryWindingCount" },
                            {"da", "OuterDiameter" },
                            {"di", "InnerDiameter" },
                            {"h", "HeightOrLength" },
                            {"Uind", "InductiveVoltage" },
                            {"dt", "SamplingInterval" },
                            {"hall", "HallCoefficient" },
                            {"bb_U", "CustomBridgeBalanceCurrent" },
                            {"timeout", "MeasurementTimeout" },
                            {"bb_t", "BridgeBalancingDelay" },
                            {"bb_sample1", "" },
                            {"bb_sample2", "" },
                            {"stray", "StrayFieldCoefficient" },
                            {"coil_windings", "" },
                            {"U_nom", "NominalVoltage" }
                        };
                        string[] changes = infoRow["postMeasurementParameterChange"].ToString().Split('|');
                        foreach (string s in changes)
                        {
                            string[] a = s.Split(':');
                            measurementParameterChanges.Add(label[a[0]], a[1]);
                        }
                    }

                    // This label is inserted into the String306 text for each segment's point
                    // count.
                    meansure = "QSM";
                    // MH parameters
                    writer.WriteLine("«« " + LocalText.getLocalString("String137") + " »»");
                    // The MessTyp unboxing requires ChoseConnection to hold an Int32. Magnetsystem skips the
                    // geometry block.
                    if ((MessTyp)infoRow["ChoseConnection"] != MessTyp.Magnetsystem)
                    {
                        // Lengths are shown in mm, as in the classic layout.
                        writer.WriteLine(LocalText.getLocalString("String138") + ": \t" + (measurementParameterChanges.ContainsKey("OuterDiameter") ? (Convert.ToDouble(measurementParameterChanges["OuterDiameter"].ToString()) * 1000).ToString("0.## mm") : (((float)infoRow["OuterDiameter"]) * 1000).ToString("0.##") + " mm"));
                        writer.WriteLine(LocalText.getLocalString("String139") + ": \t" + (measurementParameterChanges.ContainsKey("InnerDiameter") ? (Convert.ToDouble(measurementParameterChanges["InnerDiameter"].ToString()) * 1000).ToString("0.## mm") : (((float)infoRow["InnerDiameter"]) * 1000).ToString("0.##") + " mm"));
                        writer.WriteLine(LocalText.getLocalString("String140") + ": \t" + (measurementParameterChanges.ContainsKey("HeightOrLength") ? (Convert.ToDouble(measurementParameterChanges["HeightOrLength"].ToString()) * 1000).ToString("0.## mm") : (((float)infoRow["HeightOrLength"]) * 1000).ToString("0.##") + " mm"));
                        double ironTrackLength = 0;
                        switch (Convert.ToInt16(infoRow["ChoseConnection"].ToString()))      // 1=Magnetsystem, 2=Ringkern, 3=Stab, 4=Blechstreifen
                        {
                            case 2:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                    ironTrackLength = (dOut - (dOut - dIn) / 2) * Math.PI;
                                }
                                else
                                {
                                    ironTrackLength = (float)infoRow["IronTrackLength"];
                                }
                                break;
                        }
                        // Prints 0 mm for any value without a track-length case.
                        writer.WriteLine(LocalText.getLocalString("String141") + ": \t" + (ironTrackLength * 1000).ToString("0.##") + " mm");
                        double ironCrossSectionArea = 0;
                        switch (Convert.ToInt16(infoRow["ChoseConnection"].ToString()))      // 1=Magnetsystem, 2=Ringkern, 3=Stab, 4=Blechstreifen
                        {
                            case 2:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter") || measurementParameterChanges.ContainsKey("HeightOrLength"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                    double h = measurementParameterChanges.ContainsKey("HeightOrLength") ? Convert.ToDouble(measurementParameterChanges["HeightOrLength"]) : (float)infoRow["HeightOrLength"];
                                    ironCrossSectionArea = (dOut - dIn) / 2 * h;
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                                }
                                break;
                            case 3:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                    ironCrossSectionArea = Math.PI / 4 * Math.Pow(dOut, 2) - Math.PI / 4 * Math.Pow(dIn, 2);
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                                }
                                break;
                            case 4:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                    ironCrossSectionArea = dOut * dIn;
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                                }
                                break;
                        }
                        writer.WriteLine(LocalText.getLocalString("String142") + ": \t" + (ironCrossSectionArea * 1000000).ToString("0.##") + " mm²");
                        writer.WriteLine(LocalText.getLocalString("String143") + ": \t" + (measurementParameterChanges.ContainsKey("PrimaryWindingCount") ? measurementParameterChanges["PrimaryWindingCount"] : infoRow["PrimaryWindingCount"]));
                        writer.WriteLine(LocalText.getLocalString("String144") + ": \t" + (measurementParameterChanges.ContainsKey("SecondaryWindingCount") ? measurementParameterChanges["SecondaryWindingCount"] : infoRow["SecondaryWindingCount"]));
                    }
                    writer.WriteLine(LocalText.getLocalString("String145") + ": \t" + (measurementParameterChanges.ContainsKey("InductiveVoltage") ? measurementParameterChanges["InductiveVoltage"] : infoRow["InductiveVoltage"]) + " V");
                    writer.WriteLine(LocalText.getLocalString("String146") + ": \t" + (measurementParameterChanges.ContainsKey("SamplingInterval") ? (Convert.ToDouble(measurementParameterChanges["SamplingInterval"].ToString()) * 1000).ToString("0.## ms") : ((float)infoRow["SamplingInterval"] * 1000).ToString("0.####") + " ms"));
                    // As in the classic layout, an empty stored value gives a line ending in ':k'
                    // with no value.
                    if (infoRow["MeasureTime"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String147") + ":k");
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String147") + ": \t" + (measurementParameterChanges.ContainsKey("MeasureTime") ? (Convert.ToDouble(measurementParameterChanges["MeasureTime"].ToString()) * 1000).ToString("0.## ms") : ((float)infoRow["MeasureTime"] * 1000).ToString("0.##") + " ms"));
                    }
                    writer.WriteLine(LocalText.getLocalString("String148") + ": \t" + (measurementParameterChanges.ContainsKey("MaxMeasuringCurrent") ? measurementParameterChanges["MaxMeasuringCurrent"] : infoRow["MaxMeasuringCurrent"]) + " A");
                    writer.WriteLine(LocalText.getLocalString("String149") + ": \t" + (measurementParameterChanges.ContainsKey("MinMeasuringCurrent") ? measurementParameterChanges["MinMeasuringCurrent"] : infoRow["MinMeasuringCurrent"]) + " A");
                    if (infoRow["BridgeBalancingFeedbackSwitch"].ToString() == "0")
                    {
                        writer.WriteLine(LocalText.getLocalString("String150") + ": \t" + (measurementParameterChanges.ContainsKey("CustomBridgeBalanceCurrent") ? measurementParameterChanges["CustomBridgeBalanceCurrent"] : infoRow["CustomBridgeBalanceCurrent"]) + " V");
                    }
                    else if (infoRow["BridgeBalancingFeedbackSwitch"].ToString() == "3")
                    {
                        writer.WriteLine(LocalText.getLocalString("String151") + ": \t" + (measurementParameterChanges.ContainsKey("CustomBridgeBalanceCurrent") ? measurementParameterChanges["CustomBridgeBalanceCurrent"] : infoRow["CustomBridgeBalanceCurrent"]) + " A");
                    }
                    if (infoRow["BridgeBalancingDelay"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String152") + ":k");
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String152") + ": \t" + (measurementParameterChanges.ContainsKey("BridgeBalancingDelay") ? (Convert.ToDouble(measurementParameterChanges["BridgeBalancingDelay"].ToString()) * 1000).ToString("0.## ms") : ((float)infoRow["BridgeBalancingDelay"] / 1000).ToString("0.###") + " s"));
                    }
                    if (infoRow["InternalResistance"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String153") + ":k");
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String153") + ": \t" + ((float)infoRow["InternalResistance"]).ToString("0.###") + " Ohm");
                    }
                    if ((MessTyp)infoRow["ChoseConnection"] == MessTyp.Magnetsystem)
                    {
                        if (infoRow["MeasuredResistance"].ToString() == "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":k");
                        }
                        else
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":" + valueSeparator + RoundNumberValues(infoRow["MeasuredResistance"].ToString(), 3) + " Ohm");
                        }
                    }
                    if ((MessTyp)infoRow["ChoseConnection"] != MessTyp.Magnetsystem)
                    {
                        if (infoRow["RemanenceFluxDensity"].ToString() != "")
                        {
                            // The summary values here use the configured separator instead of the
                            // tab.
                            writer.WriteLine(LocalText.getLocalString("String155") + ":" + valueSeparator + infoRow["RemanenceFluxDensity"] + " T");
                        }
                        if (infoRow["CoerciveFieldStrength"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String156") + ":" + valueSeparator + infoRow["CoerciveFieldStrength"] + " A/m");
                        }
                        if (infoRow["MaxFieldStrength"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String157") + ":" + valueSeparator + infoRow["MaxFieldStrength"] + " A/m");
                        }
                        if (infoRow["MaxFluxDensity"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String158") + ":" + valueSeparator + infoRow["MaxFluxDensity"] + " T");
                        }
                        if (infoRow["MaxMagneticPolarisation"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String159") + ":" + valueSeparator + infoRow["MaxMagneticPolarisation"] + " T");
                        }
                    }
                }
                else
                {
                    // Any parent that is not a hysteresis module node is treated as a
                    // step-response measurement.
                    meansure = "SRM";
                    if (node.Parent is DBStepResponseModuleTreeNode)
                    {
                        infoRow = DataBase.ReadRow("StepResponseModule", (node.Parent as DBStepResponseModuleTreeNode).DataBaseGUID);
                        charOrMeasurementCollection = DataBase.ReadRows("Metadata", "measurement_guid", (node.Parent as DBStepResponseModuleTreeNode).DataBaseGUID.ToString());
                    }
                    else
                    {
                        infoRow = DataBase.ReadRow("StepResponseModule", (node.Parent as StepResponseModuleTreeNode).DataBaseGUID);
                        charOrMeasurementCollection = DataBase.ReadRows("Metadata", "measurement_guid", (node.Parent as StepResponseModuleTreeNode).DataBaseGUID.ToString());
                    }

                    Dictionary<string, string> measurementParameterChanges = new Dictionary<string, string>();
                    if (infoRow["postMeasurementParameterChange"] != DBNull.Value)
                    {
                        Dictionary<string, string> label = new Dictionary<string, string>()
                        {
                            {"dt", "SamplingInterval" },
                            {"t", "MeasureTime" },
                            {"t2", "MeasureTime2" },
                            {"u_t", "" },
                            {"i_S", "" },
                            {"N", "" },
                            {"i_max", "MaxCurrent" },
                            {"u_max", "Voltage" },
                            {"multi", "seriesName" },
                            {"multi_check", "seriesUsed" }
                        };
                        string[] changes = infoRow["postMeasurementParameterChange"].ToString().Split('|');
                        foreach (string s in changes)
                        {
                            string[] a = s.Split(':');
                            measurementParameterChanges.Add(label[a[0]], a[1]);
                        }
                    }

                    // SeriesUsed is converted from the column object here, so a DBNull throws
                    // InvalidCastException.
                    if (Convert.ToBoolean(infoRow["SeriesUsed"]) || (measurementParameterChanges.ContainsKey("seriesUsed") && measurementParameterChanges["seriesUsed"] == "true"))
                    {
                        // The multi-step header lists the current, the sampling interval and the
                        // resistance, followed by a voltage or current line and a time line for
                        // each entry.
                        writer.WriteLine(LocalText.getLocalString("String148") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("MaxCurrent") ? measurementParameterChanges["MaxCurrent"] : infoRow["MaxCurrent"]) + " A");
                        // Changed values go through Convert.ToDecimal with the current culture,
                        // while stored values are floats. Both are scaled to ms and printed with
                        // up to four decimals.
                        writer.WriteLine(LocalText.getLocalString("String146") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("SamplingInterval") ? (Convert.ToDecimal(measurementParameterChanges["SamplingInterval"])*1000).ToString("0.####") : ((float)infoRow["SamplingInterval"] * 1000).ToString("0.####")) + " ms");
                        // Written in every multi-step case. An empty stored value prints as empty
                        // text followed by ' Ohm'.
                        writer.WriteLine(LocalText.getLocalString("String154") + ":" + valueSeparator + RoundNumberValues(infoRow["MeasuredResistance"].ToString(), 3) + " Ohm");

                        // Uses the same entry grammar as the exchange layout. "12@50" gives
                        // voltage 1 as 12 V and time 1 as 50 ms. "I;2;30" gives current 1 as 2 A
                        // and time 1 as 30 ms. Entries with other part counts or tags are skipped.
                        String[] u_tAsetMulti = (measurementParameterChanges.ContainsKey("seriesName") ? measurementParameterChanges["seriesName"].Split('\r') : infoRow["SeriesName"].ToString().Split('\r'));
                        int u_tAsetNummer = 1;
                        // Each entry that matches a rule adds one numbered pair of lines. Entries
                        // that match no rule are skipped without using up a number.
                        foreach (String wert in u_tAsetMulti)
                        {
                            String entry = wert.Replace("\n", "");
                            String[] entryParts = entry.Split('+', '@', ';');
                            if (entryParts.Length == 2 || entryParts.Length == 4)
                            {
                                writer.WriteLine(LocalText.getLocalString("String27") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[0] + " V");
                                writer.WriteLine(LocalText.getLocalString("String302") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[1] + " ms");
                                u_tAsetNummer++;
                            }
                            else if (entryParts.Length == 3 || entryParts.Length == 5)
                            {
                                // Only upper-case tags are accepted here; the multi-column layout
                                // also accepts lower case.
                                if (entryParts[0] == "U")
                                {
                                    writer.WriteLine(LocalText.getLocalString("String27") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[1] + " V");
                                    writer.WriteLine(LocalText.getLocalString("String302") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[2] + " ms");
                                    u_tAsetNummer++;
                                }
                                else if (entryParts[0] == "I")
                                {
                                    writer.WriteLine(LocalText.getLocalString("String18") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[1] + " A");
                                    writer.WriteLine(LocalText.getLocalString("String302") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[2] + " ms");
                                    u_tAsetNummer++;
                                }
                            }
                        }
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String148") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("MaxCurrent") ? measurementParameterChanges["MaxCurrent"] : infoRow["MaxCurrent"]) + " A");
                        writer.WriteLine(LocalText.getLocalString("String160") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("Voltage") ? measurementParameterChanges["Voltage"] : infoRow["Voltage"]) + " V");
                        writer.WriteLine(LocalText.getLocalString("String146") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("SamplingInterval") ? (Convert.ToDecimal(measurementParameterChanges["SamplingInterval"])*1000).ToString("0.####") : ((float)infoRow["SamplingInterval"] * 1000).ToString("0.####")) + " ms");
                        writer.WriteLine(LocalText.getLocalString("String147") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("MeasureTime") ? (Convert.ToDecimal(measurementParameterChanges["MeasureTime"])*1000).ToString("0.##") : ((float)infoRow["MeasureTime"] * 1000).ToString("0.##")) + " ms");
                        if (infoRow["MeasuredResistance"].ToString() == "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":r");
                        }
                        else
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":" + valueSeparator + RoundNumberValues(infoRow["MeasuredResistance"].ToString(), 3) + " Ohm");
                        }
                    }
                }
                i = 1;
                foreach (Series serie in exportCharacteristic)
                {
                    // Writes one line per segment with its point count.
                    writer.WriteLine(String.Format(LocalText.getLocalString("String306"), meansure) + " " + i + ": " + valueSeparator + (serie.X.Count).ToString());
                    i++;
                }
                writer.WriteLine("");

                // Unlike the exchange layout, rows with an empty value are kept.
                foreach (DataRow measurement in charOrMeasurementCollection)
                {
                    writer.WriteLine(measurement[1] + ":" + valueSeparator + measurement[2]);
                }
            }

            // The closing marker is written even without a header, so the data always starts after
            // it.
            writer.WriteLine("»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»");

            // Labels come from the first segment only, and an empty collection throws here.
            writer.Write(exportCharacteristic[0].XLabel);
            writer.Write(valueSeparator);
            writer.Write(exportCharacteristic[0].YLabel);
            writer.Write(lineSeperator);

            // Segments are stacked with no marker between them; the point counts in the header
            // tell where each one starts.
            foreach (Series serie in exportCharacteristic)
            {
                for (i = 0; i < serie.X.Count; i++)
                {
                    writer.Write(serie.X[i]);
                    writer.Write(valueSeparator);
                    writer.Write(serie.Y[i]);
                    writer.Write(lineSeperator);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Writes all child characteristics of a module node side by side, with one row per point
        /// of the reference segment. Returns the number of data rows.
        /// </summary>
        private int writeMultiColumnTxtExportFile(StreamWriter writer, BaseTreeNode node)
        {
            Int32 count = 0;
            
            string characteristicDiffrenceLegend = "U(t)";
            
            Dictionary<string, SeriesCollection> exportCharacteristics = new Dictionary<string, SeriesCollection>();
            string dTimeExport;
            string dTime;
            string meansure = "";
            DataRow infoRow;
            DataRowCollection charOrMeasurementCollection;

            dTimeExport = DateTime.Now.ToString("dd.MM.yyyy HH:mm");
            // Time of the module node itself, without seconds.
            dTime = node.ChangeDate.ToString("dd.MM.yyyy HH:mm");

            //loading export characteristics of requested characteristic type AND all associeted measurements to include in export
            foreach (TreeNode childNode in node.Nodes)
            {
                // Each child needs a Characteristic row under its GUID. Children are loaded in
                // tree order.
                CharacteristicManipulation characteristicManipulation = new CharacteristicManipulation(childNode, DataBase.ReadRow("Characteristic", ((childNode as BaseTreeNode).DataBaseGUID)));
                SeriesCollection CalcCharTMP;
                characteristicManipulation.LoadCalcCharacteristicFromDatabase(out CalcCharTMP);
                try
                {
                    // Same rule as in the exchange layout: children are keyed by text, and
                    // duplicates are dropped.
                    exportCharacteristics.Add((childNode as BaseTreeNode).Text, CalcCharTMP);
                }
                catch (Exception) { }
            }

            // Reads the setting as loaded at construction or by the last LoadData call.
            if (Convert.ToBoolean(userSettings["ExportHeader"].ToString()))
            {
                //write header
                writer.WriteLine("««««««««««««««««««««««««««««««««");
                writer.WriteLine(LocalText.getLocalString("String134") + ":" + valueSeparator + fileName);
                writer.WriteLine(LocalText.getLocalString("String135") + ":" + valueSeparator + dTimeExport);
                writer.WriteLine(LocalText.getLocalString("String136") + ":" + valueSeparator + dTime);
                writer.WriteLine("");

                // Here the node is the module itself, so the lookups that the two-column layout
                // makes on the parent are made on this node.
                if (node is HysteresisModuleTreeNode || node is DBHysteresisModuleTreeNode)
                {
                    if (node is HysteresisModuleTreeNode)
                    {
                        infoRow = DataBase.ReadRow("HysteresisModule", (node as HysteresisModuleTreeNode).DataBaseGUID);
                        charOrMeasurementCollection = DataBase.ReadRows("Metadata", "measurement_guid", (node as HysteresisModuleTreeNode).DataBaseGUID.ToString());
                    }
                    else
                    {
                        infoRow = DataBase.ReadRow("HysteresisModule", (node as DBHysteresisModuleTreeNode).DataBaseGUID);
                        charOrMeasurementCollection = DataBase.ReadRows("Metadata", "measurement_guid", (node as DBHysteresisModuleTreeNode).DataBaseGUID.ToString());
                    }

                    Dictionary<string, string> measurementParameterChanges = new Dictionary<string, string>();
                    if (infoRow["postMeasurementParameterChange"] != DBNull.Value)
                    {
                        Dictionary<string, string> label = new Dictionary<string, string>()
                        {
                            {"WP", "PrimaryWindingCount" },
                            {"I_max", "MaxMeasuringCurrent" },
                            {"I_min", "MinMeasuringCurrent" },
                            {"WS", "SecondaryWindingCount" },
                            {"da", "OuterDiameter" },
                            {"di", "InnerDiameter" },
                            {"h", "HeightOrLength" },
                            {"Uind", "InductiveVoltage" },
                            {"dt", "SamplingInterval" },
                            {"hall", "HallCoefficient" },
                            {"bb_U", "CustomBridgeBalanceCurrent" },
                            {"timeout", "MeasurementTimeout" },
                            {"bb_t", "BridgeBalancingDelay" },
                            {"bb_sample1", "" },
                            {"bb_sample2", "" },
                            {"stray", "StrayFieldCoefficient" },
                            {"coil_windings", "" },
                            {"U_nom", "NominalVoltage" }
                        };
                        string[] changes = infoRow["postMeasurementParameterChange"].ToString().Split('|');
                        foreach (string s in changes)
                        {
                            string[] a = s.Split(':');
                            measurementParameterChanges.Add(label[a[0]], a[1]);
                        }
                    }

                    meansure = "QSM";
                    // MH parameters
                    writer.WriteLine("«« " + LocalText.getLocalString("String137") + " »»");
                    // Same test as in the two-column layout: the magnet system skips the geometry
                    // lines.
                    if ((MessTyp)infoRow["ChoseConnection"] != MessTyp.Magnetsystem)
                    {
                        writer.WriteLine(LocalText.getLocalString("String138") + ": \t" + (measurementParameterChanges.ContainsKey("OuterDiameter") ? (Convert.ToDouble(measurementParameterChanges["OuterDiameter"].ToString()) * 1000).ToString("0.## mm") : (((float)infoRow["OuterDiameter"]) * 1000).ToString("0.##") + " mm"));
                        writer.WriteLine(LocalText.getLocalString("String139") + ": \t" + (measurementParameterChanges.ContainsKey("InnerDiameter") ? (Convert.ToDouble(measurementParameterChanges["InnerDiameter"].ToString()) * 1000).ToString("0.## mm") : (((float)infoRow["InnerDiameter"]) * 1000).ToString("0.##") + " mm"));
                        writer.WriteLine(LocalText.getLocalString("String140") + ": \t" + (measurementParameterChanges.ContainsKey("HeightOrLength") ? (Convert.ToDouble(measurementParameterChanges["HeightOrLength"].ToString()) * 1000).ToString("0.## mm") : (((float)infoRow["HeightOrLength"]) * 1000).ToString("0.##") + " mm"));
                        double ironTrackLength = 0;
                        switch (Convert.ToInt16(infoRow["ChoseConnection"].ToString()))      // 1=Magnetsystem, 2=Ringkern, 3=Stab, 4=Blechstreifen
                        {
                            case 2:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                    ironTrackLength = (dOut - (dOut - dIn) / 2) * Math.PI;
                                }
                                else
                                {
                                    ironTrackLength = (float)infoRow["IronTrackLength"];
                                }
                                break;
                        }
                        writer.WriteLine(LocalText.getLocalString("String141") + ": \t" + (ironTrackLength * 1000).ToString("0.##") + " mm");
                        double ironCrossSectionArea = 0;
                        switch (Convert.ToInt16(infoRow["ChoseConnection"].ToString()))      // 1=Magnetsystem, 2=Ringkern, 3=Stab, 4=Blechstreifen
                        {
                            case 2:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter") || measurementParameterChanges.ContainsKey("HeightOrLength"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                    double h = measurementParameterChanges.ContainsKey("HeightOrLength") ? Convert.ToDouble(measurementParameterChanges["HeightOrLength"]) : (float)infoRow["HeightOrLength"];
                                    ironCrossSectionArea = (dOut - dIn) / 2 * h;
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                                }
                                break;
                            case 3:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                    ironCrossSectionArea = Math.PI / 4 * Math.Pow(dOut, 2) - Math.PI / 4 * Math.Pow(dIn, 2);
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                                }
                                break;
                            case 4:
                                if (measurementParameterChanges.ContainsKey("OuterDiameter") || measurementParameterChanges.ContainsKey("InnerDiameter"))
                                {
                                    double dOut = measurementParameterChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(measurementParameterChanges["OuterDiameter"]) : (float)infoRow["OuterDiameter"];
                                    double dIn = measurementParameterChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(measurementParameterChanges["InnerDiameter"]) : (float)infoRow["InnerDiameter"];
                                    ironCrossSectionArea = dOut * dIn;
                                }
                                else
                                {
                                    ironCrossSectionArea = (float)infoRow["IronCrossSectionArea"];
                                }
                                break;
                        }
                        writer.WriteLine(LocalText.getLocalString("String142") + ": \t" + (ironCrossSectionArea * 1000000).ToString("0.##") + " mm²");
                        writer.WriteLine(LocalText.getLocalString("String143") + ": \t" + (measurementParameterChanges.ContainsKey("PrimaryWindingCount") ? measurementParameterChanges["PrimaryWindingCount"] : infoRow["PrimaryWindingCount"]));
                        writer.WriteLine(LocalText.getLocalString("String144") + ": \t" + (measurementParameterChanges.ContainsKey("SecondaryWindingCount") ? measurementParameterChanges["SecondaryWindingCount"] : infoRow["SecondaryWindingCount"]));
                    }
                    writer.WriteLine(LocalText.getLocalString("String145") + ": \t" + (measurementParameterChanges.ContainsKey("InductiveVoltage") ? measurementParameterChanges["InductiveVoltage"] : infoRow["InductiveVoltage"]) + " V");
                    writer.WriteLine(LocalText.getLocalString("String146") + ": \t" + (measurementParameterChanges.ContainsKey("SamplingInterval") ? (Convert.ToDouble(measurementParameterChanges["SamplingInterval"].ToString()) * 1000).ToString("0.## ms") : ((float)infoRow["SamplingInterval"] * 1000).ToString("0.####") + " ms"));
                    if (infoRow["MeasureTime"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String147") + ":k");
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String147") + ": \t" + (measurementParameterChanges.ContainsKey("MeasureTime") ? (Convert.ToDouble(measurementParameterChanges["MeasureTime"].ToString()) * 1000).ToString("0.## ms") : ((float)infoRow["MeasureTime"] * 1000).ToString("0.##") + " ms"));
                    }
                    writer.WriteLine(LocalText.getLocalString("String148") + ": \t" + (measurementParameterChanges.ContainsKey("MaxMeasuringCurrent") ? measurementParameterChanges["MaxMeasuringCurrent"] : infoRow["MaxMeasuringCurrent"]) + " A");
                    writer.WriteLine(LocalText.getLocalString("String149") + ": \t" + (measurementParameterChanges.ContainsKey("MinMeasuringCurrent") ? measurementParameterChanges["MinMeasuringCurrent"] : infoRow["MinMeasuringCurrent"]) + " A");
                    if (infoRow["BridgeBalancingFeedbackSwitch"].ToString() == "0")
                    {
                        writer.WriteLine(LocalText.getLocalString("String150") + ": \t" + (measurementParameterChanges.ContainsKey("CustomBridgeBalanceCurrent") ? measurementParameterChanges["CustomBridgeBalanceCurrent"] : infoRow["CustomBridgeBalanceCurrent"]) + " V");
                    }
                    else if (infoRow["BridgeBalancingFeedbackSwitch"].ToString() == "3")
                    {
                        writer.WriteLine(LocalText.getLocalString("String151") + ": \t" + (measurementParameterChanges.ContainsKey("CustomBridgeBalanceCurrent") ? measurementParameterChanges["CustomBridgeBalanceCurrent"] : infoRow["CustomBridgeBalanceCurrent"]) + " A");
                    }
                    if (infoRow["BridgeBalancingDelay"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String152") + ":k");
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String152") + ": \t" + (measurementParameterChanges.ContainsKey("BridgeBalancingDelay") ? (Convert.ToDouble(measurementParameterChanges["BridgeBalancingDelay"].ToString()) * 1000).ToString("0.## ms") : ((float)infoRow["BridgeBalancingDelay"] / 1000).ToString("0.###") + " s"));
                    }
                    if (infoRow["InternalResistance"].ToString() == "")
                    {
                        writer.WriteLine(LocalText.getLocalString("String153") + ":k");
                    }
                    else
                    {
                        // Here the internal resistance uses the configured separator, while the
                        // classic and two-column layouts use ': ' and a tab.
                        writer.WriteLine(LocalText.getLocalString("String153") + ":" + valueSeparator + ((float)infoRow["InternalResistance"]).ToString("0.###") + " Ohm");
                    }
                    if ((MessTyp)infoRow["ChoseConnection"] == MessTyp.Magnetsystem)
                    {
                        if (infoRow["MeasuredResistance"].ToString() == "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":k");
                        }
                        else
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":" + valueSeparator + RoundNumberValues(infoRow["MeasuredResistance"].ToString(), 3) + " Ohm");
                        }
                    }
                    if ((MessTyp)infoRow["ChoseConnection"] != MessTyp.Magnetsystem)
                    {
                        if (infoRow["RemanenceFluxDensity"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String155") + ":" + valueSeparator + infoRow["RemanenceFluxDensity"] + " T");
                        }
                        if (infoRow["CoerciveFieldStrength"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String156") + ":" + valueSeparator + infoRow["CoerciveFieldStrength"] + " A/m");
                        }
                        if (infoRow["MaxFieldStrength"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String157") + ":" + valueSeparator + infoRow["MaxFieldStrength"] + " A/m");
                        }
                        if (infoRow["MaxFluxDensity"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String158") + ":" + valueSeparator + infoRow["MaxFluxDensity"] + " T");
                        }
                        if (infoRow["MaxMagneticPolarisation"].ToString() != "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String159") + ":" + valueSeparator + infoRow["MaxMagneticPolarisation"] + " T");
                        }
                    }
                }
                else
                {
                    if (node is DBStepResponseModuleTreeNode)
                    {
                        infoRow = DataBase.ReadRow("StepResponseModule", (node as DBStepResponseModuleTreeNode).DataBaseGUID);
                        charOrMeasurementCollection = DataBase.ReadRows("Metadata", "measurement_guid", (node as DBStepResponseModuleTreeNode).DataBaseGUID.ToString());
                    }
                    else
                    {
                        infoRow = DataBase.ReadRow("StepResponseModule", (node as StepResponseModuleTreeNode).DataBaseGUID);
                        charOrMeasurementCollection = DataBase.ReadRows("Metadata", "measurement_guid", (node as StepResponseModuleTreeNode).DataBaseGUID.ToString());
                    }

                    Dictionary<string, string> measurementParameterChanges = new Dictionary<string, string>();
                    if (infoRow["postMeasurementParameterChange"] != DBNull.Value)
                    {
                        Dictionary<string, string> label = new Dictionary<string, string>()
                        {
                            {"dt", "SamplingInterval" },
                            {"t", "MeasureTime" },
                            {"t2", "MeasureTime2" },
                            {"u_t", "" },
                            {"i_S", "" },
                            {"N", "" },
                            {"i_max", "MaxCurrent" },
                            {"u_max", "Voltage" },
                            {"multi", "seriesName" },
                            {"multi_check", "seriesUsed" }
                        };
                        string[] changes = infoRow["postMeasurementParameterChange"].ToString().Split('|');
                        foreach (string s in changes)
                        {
                            string[] a = s.Split(':');
                            measurementParameterChanges.Add(label[a[0]], a[1]);
                        }
                    }

                    meansure = "SRM";
                    // SeriesUsed is converted from the column object, so a DBNull throws
                    // InvalidCastException here, as in the two-column layout.
                    if (Convert.ToBoolean(infoRow["SeriesUsed"]) || (measurementParameterChanges.ContainsKey("seriesUsed") && measurementParameterChanges["seriesUsed"] == "true"))
                    {
                        writer.WriteLine(LocalText.getLocalString("String148") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("MaxCurrent") ? measurementParameterChanges["MaxCurrent"] : infoRow["MaxCurrent"]) + " A");
                        writer.WriteLine(LocalText.getLocalString("String146") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("SamplingInterval") ? (Convert.ToDecimal(measurementParameterChanges["SamplingInterval"]) * 1000).ToString("0.####") : ((float)infoRow["SamplingInterval"] * 1000).ToString("0.####")) + " ms");
                        writer.WriteLine(LocalText.getLocalString("String154") + ":" + valueSeparator + RoundNumberValues(infoRow["MeasuredResistance"].ToString(), 3) + " Ohm");

                        String[] u_tAsetMulti = (measurementParameterChanges.ContainsKey("seriesName") ? measurementParameterChanges["seriesName"].Split('\r') : infoRow["SeriesName"].ToString().Split('\r'));
                        int u_tAsetNummer = 1;
                        // Same entry grammar and numbering as in the two-column layout.
                        foreach (String wert in u_tAsetMulti)
                        {
                            String entry = wert.Replace("\n", "");
                            String[] entryParts = entry.Split('+', '@', ';');
                            if (entryParts.Length == 2 || entryParts.Length == 4)
                            {
                                writer.WriteLine(LocalText.getLocalString("String27") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[0] + " V");
                                writer.WriteLine(LocalText.getLocalString("String302") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[1] + " ms");
                                u_tAsetNummer++;
                            }
                            else if (entryParts.Length == 3 || entryParts.Length == 5)
                            {
                                // Lower-case tags are accepted here as well.
                                if (entryParts[0] == "U" || entryParts[0] == "u")
                                {
                                    writer.WriteLine(LocalText.getLocalString("String27") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[1] + " V");
                                    writer.WriteLine(LocalText.getLocalString("String302") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[2] + " ms");
                                    u_tAsetNummer++;
                                }
                                else if (entryParts[0] == "I" || entryParts[0] == "i")
                                {
                                    writer.WriteLine(LocalText.getLocalString("String18") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[1] + " A");
                                    writer.WriteLine(LocalText.getLocalString("String302") + " " + u_tAsetNummer + ":" + valueSeparator + entryParts[2] + " ms");
                                    u_tAsetNummer++;
                                }
                            }
                        }
                    }
                    else
                    {
                        writer.WriteLine(LocalText.getLocalString("String148") + ":" + valueSeparator +  (measurementParameterChanges.ContainsKey("MaxCurrent") ? measurementParameterChanges["MaxCurrent"] : infoRow["MaxCurrent"]) + " A");
                        writer.WriteLine(LocalText.getLocalString("String160") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("Voltage") ? measurementParameterChanges["Voltage"] : infoRow["Voltage"]) + " V");
                        writer.WriteLine(LocalText.getLocalString("String146") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("SamplingInterval") ? (Convert.ToDecimal(measurementParameterChanges["SamplingInterval"]) *1000).ToString("0.####") : ((float)infoRow["SamplingInterval"] * 1000).ToString("0.####")) + " ms");
                        writer.WriteLine(LocalText.getLocalString("String147") + ":" + valueSeparator + (measurementParameterChanges.ContainsKey("MeasureTime") ? (Convert.ToDecimal(measurementParameterChanges["MeasureTime"])*1000).ToString("0.##") : ((float)infoRow["MeasureTime"] * 1000).ToString("0.##")) + " ms");
                        if (infoRow["MeasuredResistance"].ToString() == "")
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":k");
                        }
                        else
                        {
                            writer.WriteLine(LocalText.getLocalString("String154") + ":" + valueSeparator + RoundNumberValues(infoRow["MeasuredResistance"].ToString(), 3) + " Ohm");
                        }
                    }
                }
                int i = 1;
                // The segment counts come from the child named literally "U(t)", not from a
                // localized name. Without that child, no segment counts are written.
                bool hasMagnetCalcChar = exportCharacteristics.TryGetValue(characteristicDiffrenceLegend, out SeriesCollection Calc_H_B);
                // Without braces, the if guards only the foreach that follows.
                if (hasMagnetCalcChar)
                foreach (Series serie in Calc_H_B)
                {
                    writer.WriteLine(String.Format(LocalText.getLocalString("String306"), meansure) + " " + i + ": " + valueSeparator + (serie.X.Count).ToString());
                    i++;
                }
                writer.WriteLine("");

                foreach (DataRow measurement in charOrMeasurementCollection)
                {
                    writer.WriteLine(measurement[1] + ":" + valueSeparator + measurement[2]);
                }
            }

            // The closing marker is written even without a header.
            writer.WriteLine("»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»»");

            // These lookups use the same localized names as the exchange layout.
            bool hasMagnetCalcCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String22"), out SeriesCollection Calc_H_BEx);
            bool hasInducedVoltages1CharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String30"), out SeriesCollection Calc_t_phiEx);
            bool hasVoltage1CharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String23"), out SeriesCollection Calc_t_U1Ex);
            bool hasInducedVoltage1CharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String24"), out SeriesCollection Calc_t_Uind1Ex);
            bool hasInducedVoltage1CCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String24") + "c", out SeriesCollection Calc_t_Uind1cEx);
            bool hasFieldStrengthCalcCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String29"), out SeriesCollection Calc_t_HEx);
            bool hasMagneticFluxCalcCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String12"), out SeriesCollection Calc_t_psiEx);
            bool hasMagneticFlux2CalcCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String322"), out SeriesCollection Calc_t_psi2Ex);
            bool hasMagneticFluxPolarisationCalcCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String13"), out SeriesCollection Calc_t_phi18kEx);
            bool hasAbsolutePermeabilityCalcCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String11"), out SeriesCollection Calc_H_murEx);
            bool hasInductivityCalcCharEx = exportCharacteristics.TryGetValue("L(i)", out SeriesCollection Calc_i_LEx);
            bool hasCurrentDensityCalcCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String31"), out SeriesCollection Calc_t_H18kEx);
            bool hasZMagneticFluxCalcCharEx = exportCharacteristics.TryGetValue(LocalText.getLocalString("String33"), out SeriesCollection Calc_PhiEx);
            bool hasMeasuredResistanceChar = exportCharacteristics.TryGetValue(LocalText.getLocalString("String345"), out SeriesCollection Calc_t_R);

            // Counts data rows; this is the number reported to the user.
            Int32 totalAmountOfWrittenLines = 0;
            // id counts the reference segments and selects the same segment in every channel.
            int id = 0;

            SeriesCollection referenceSerie = null;

            // Header columns must follow the same order as the data loop below. Flags are cleared
            // for empty collections, so both skip the same columns.
            if (hasMagnetCalcCharEx)
            {
                if (Calc_H_BEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_H_BEx;
                    }
                    // Each title is a quantity text, the word in, and a unit text.
                    writer.Write(LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"));
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28"));
                }
                else
                {
                    hasMagnetCalcCharEx = false;
                }
            }
            if (hasInducedVoltages1CharEx)
            {
                if (Calc_t_phiEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_phiEx;
                    }
                    // Every title after the first pair starts with the separator, so without the
                    // first characteristic the title row starts with a separator.
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"));
                }
                else
                {
                    hasInducedVoltages1CharEx = false;
                }
            }
            if (hasVoltage1CharEx)
            {
                if (Calc_t_U1Ex.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_U1Ex;
                    }
                    writer.Write(valueSeparator);
                    // The same String309 format is filled with different suffixes to label the
                    // voltage columns.
                    writer.Write(string.Format(LocalText.getLocalString("String309"), " 2") + " in " + LocalText.getLocalString("String28"));
                }
                else
                {
                    hasVoltage1CharEx = false;
                }
            }
            if (hasInducedVoltage1CharEx)
            {
                if (Calc_t_Uind1Ex.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_Uind1Ex;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(string.Format(LocalText.getLocalString("String309"), " 1") + " in " + LocalText.getLocalString("String28"));
                }
                else
                {
                    hasInducedVoltage1CharEx = false;
                }
            }
            if (hasInducedVoltage1CCharEx)
            {
                if (Calc_t_Uind1cEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_Uind1cEx;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(string.Format(LocalText.getLocalString("String309"), " 1") + " in " + LocalText.getLocalString("String28"));
                }
                else
                {
                    hasInducedVoltage1CCharEx = false;
                }
            }
            if (hasFieldStrengthCalcCharEx)
            {
                if (Calc_t_HEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_HEx;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15"));
                }
                else
                {
                    hasFieldStrengthCalcCharEx = false;
                }
            }
            if (hasMagneticFluxCalcCharEx)
            {
                if (Calc_t_psiEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_psiEx;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21"));
                    if (!hasInducedVoltages1CharEx)
                    {
                        writer.Write(valueSeparator);
                        writer.Write(LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"));
                    }
                }
                else
                {
                    hasMagneticFluxCalcCharEx = false;
                }
            }
            if (hasMagneticFlux2CalcCharEx)
            {
                if (Calc_t_psi2Ex.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_psi2Ex;
                    }
                    writer.Write(valueSeparator);
                    // The second flux column uses the flux title with ' 2' inserted before ' in '.
                    writer.Write(LocalText.getLocalString("String20") + " 2 in " + LocalText.getLocalString("String21"));
                    if (!hasInducedVoltages1CharEx)
                    {
                        writer.Write(valueSeparator);
                        writer.Write(LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"));
                    }
                }
                else
                {
                    hasMagneticFlux2CalcCharEx = false;
                }
            }
            if (hasMagneticFluxPolarisationCalcCharEx)
            {
                if (Calc_t_phi18kEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_phi18kEx;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String312") + " in " + LocalText.getLocalString("String19"));
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String311") + " in " + LocalText.getLocalString("String21"));
                }
                else
                {
                    hasMagneticFluxPolarisationCalcCharEx = false;
                }
            }
            // Here H is written before B, which is the reverse of the exchange layout.
            if (hasAbsolutePermeabilityCalcCharEx)
            {
                if (Calc_H_murEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_H_murEx;
                    }
                    if (!hasFieldStrengthCalcCharEx)
                    {
                        writer.Write(valueSeparator);
                        writer.Write(LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15"));
                    }
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String16") + " in " + LocalText.getLocalString("String17"));
                }
                else
                {
                    hasAbsolutePermeabilityCalcCharEx = false;
                }
            }
            if (hasCurrentDensityCalcCharEx)
            {
                if (Calc_t_H18kEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_H18kEx;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String32") + " in " + LocalText.getLocalString("String21"));
                    if (!hasFieldStrengthCalcCharEx && !hasAbsolutePermeabilityCalcCharEx)
                    {
                        writer.Write(valueSeparator);
                        writer.Write(LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15"));
                    }
                }
                else
                {
                    hasCurrentDensityCalcCharEx = false;
                }
            }
            if (hasZMagneticFluxCalcCharEx && !hasMagneticFluxCalcCharEx)
            {
                if (Calc_PhiEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_PhiEx;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21"));
                }
                else
                {
                    hasZMagneticFluxCalcCharEx = false;
                }
            }
            if (hasInductivityCalcCharEx)
            {
                if (Calc_i_LEx.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_i_LEx;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String314") + " in " + LocalText.getLocalString("String313"));
                }
                else
                {
                    hasInductivityCalcCharEx = false;
                }
            }
            // This flag is not cleared for an empty resistance collection. The Count checks in
            // both the header and the data loop keep the columns aligned.
            if (hasMeasuredResistanceChar)
            {
                if (Calc_t_R.Count > 0)
                {
                    if (referenceSerie == null)
                    {
                        referenceSerie = Calc_t_R;
                    }
                    writer.Write(valueSeparator);
                    writer.Write(LocalText.getLocalString("String153") + " in " + LocalText.getLocalString("String348"));
                    if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350"), out SeriesCollection Calc_t_Uind_R))
                    {
                        if (Calc_t_Uind_R.Count > 0)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(string.Format(LocalText.getLocalString("String309"), " (R)") + " in " + LocalText.getLocalString("String28"));
                            if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351"), out SeriesCollection Calc_t_psi_R))
                            {
                                if (Calc_t_psi_R.Count > 0)
                                {
                                    writer.Write(valueSeparator);
                                    // String20 is used here as a format with the bracketed suffix
                                    // as its argument; elsewhere it is used as plain text.
                                    writer.Write(string.Format(LocalText.getLocalString("String20"), "(R)") + " in " + LocalText.getLocalString("String21"));
                                }
                            }
                        }
                    }
                }
                for (int index = 1; exportCharacteristics.TryGetValue(LocalText.getLocalString("String345") + " " + index.ToString(), out SeriesCollection Calc_t_R_2); index++)
                {
                    if (Calc_t_R_2.Count > 0)
                    {
                        writer.Write(valueSeparator);
                        writer.Write(LocalText.getLocalString("String153") + " " + index.ToString() + " in " + LocalText.getLocalString("String348"));
                        if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350") + " " + index.ToString(), out SeriesCollection Calc_t_Uind_R2))
                        {
                            if (Calc_t_Uind_R2.Count > 0)
                            {
                                writer.Write(valueSeparator);
                                writer.Write(string.Format(LocalText.getLocalString("String309"), " (R" + index.ToString() + ")") + " in " + LocalText.getLocalString("String28"));
                                if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351") + " " + index.ToString(), out SeriesCollection Calc_t_psi_R2))
                                {
                                    if (Calc_t_psi_R2.Count > 0)
                                    {
                                        writer.Write(valueSeparator);
                                        writer.Write(string.Format(LocalText.getLocalString("String20"), "(R" + index.ToString() + ")") + " in " + LocalText.getLocalString("String21"));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Ends the title row with the configured line separator.
            writer.Write(lineSeperator);

            // Channels are indexed directly, so each one needs at least as many segments and
            // points as the reference. Otherwise ArgumentOutOfRangeException ends the export and
            // Export_Complete_Node reports it. Only L(i) tolerates missing points.
            if (referenceSerie != null)
            {
                foreach (Series serie in referenceSerie)
                {
                    for (int i = 0; i < serie.X.Count; i++)
                    {
                        if (hasMagnetCalcCharEx)
                        {
                            // This pair writes X then Y with no leading separator, matching its
                            // pair of titles.
                            writer.Write(Calc_H_BEx[id].X[i]);
                            writer.Write(valueSeparator);
                            writer.Write(Calc_H_BEx[id].Y[i]);
                        }
                        if (hasInducedVoltages1CharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_phiEx[id].Y[i]);
                        }
                        if (hasVoltage1CharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_U1Ex[id].Y[i]);
                        }
                        if (hasInducedVoltage1CharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_Uind1Ex[id].Y[i]);
                        }
                        if (hasInducedVoltage1CCharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_Uind1cEx[id].Y[i]);
                        }
                        if (hasFieldStrengthCalcCharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_HEx[id].Y[i]);
                        }
                        if (hasMagneticFluxCalcCharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_psiEx[id].Y[i]);
                            if (!hasInducedVoltages1CharEx)
                            {
                                writer.Write(valueSeparator);
                                writer.Write(Calc_t_psiEx[id].X[i]);
                            }
                        }
                        if (hasMagneticFlux2CalcCharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_psi2Ex[id].Y[i]);
                            if (!hasInducedVoltages1CharEx)
                            {
                                writer.Write(valueSeparator);
                                writer.Write(Calc_t_psi2Ex[id].X[i]);
                            }
                        }
                        // The order X then Y matches the two header labels above.
                        if (hasMagneticFluxPolarisationCalcCharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_phi18kEx[id].X[i]);
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_phi18kEx[id].Y[i]);
                        }
                        if (hasAbsolutePermeabilityCalcCharEx)
                        {
                            if (!hasFieldStrengthCalcCharEx)
                            {
                                writer.Write(valueSeparator);
                                writer.Write(Calc_H_murEx[id].X[i]);
                            }
                            writer.Write(valueSeparator);
                            writer.Write(Calc_H_murEx[id].Y[i]);
                        }
                        if (hasCurrentDensityCalcCharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_t_H18kEx[id].Y[i]);
                            if (!hasFieldStrengthCalcCharEx && !hasAbsolutePermeabilityCalcCharEx)
                            {
                                writer.Write(valueSeparator);
                                writer.Write(Calc_t_H18kEx[id].X[i]);
                            }
                        }
                        if (hasZMagneticFluxCalcCharEx && !hasMagneticFluxCalcCharEx)
                        {
                            writer.Write(valueSeparator);
                            writer.Write(Calc_PhiEx[id].Y[i]);
                        }
                        if (hasInductivityCalcCharEx)
                        {
                            try
                            {
                                writer.Write(valueSeparator);
                                // The separator is written before the value, so a swallowed
                                // failure leaves an empty field and the later columns stay
                                // aligned.
                                writer.Write(Calc_i_LEx[id].Y[i]);
                            }
                            catch (ArgumentOutOfRangeException) { }
                        }
                        if (hasMeasuredResistanceChar)
                        {
                            if (Calc_t_R.Count > 0)
                            {
                                writer.Write(valueSeparator);
                                writer.Write(Calc_t_R[id].Y[i]);
                                if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350"), out SeriesCollection Calc_t_Uind_R))
                                {
                                    if (Calc_t_Uind_R.Count > 0)
                                    {
                                        writer.Write(valueSeparator);
                                        writer.Write(Calc_t_Uind_R[id].Y[i]);
                                        if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351"), out SeriesCollection Calc_t_psi_R))
                                        {
                                            if (Calc_t_psi_R.Count > 0)
                                            {
                                                writer.Write(valueSeparator);
                                                writer.Write(Calc_t_psi_R[id].Y[i]);
                                            }
                                        }
                                    }
                                }
                            }
                            for (int index = 1; exportCharacteristics.TryGetValue(LocalText.getLocalString("String345") + " " + index.ToString(), out SeriesCollection Calc_t_R_2); index++)
                            {
                                if (Calc_t_R_2.Count > 0)
                                {
                                    writer.Write(valueSeparator);
                                    writer.Write(Calc_t_R_2[id].Y[i]);
                                    if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String350") + " " + index.ToString(), out SeriesCollection Calc_t_Uind_R2))
                                    {
                                        if (Calc_t_Uind_R2.Count > 0)
                                        {
                                            writer.Write(valueSeparator);
                                            writer.Write(Calc_t_Uind_R2[id].Y[i]);
                                            if (exportCharacteristics.TryGetValue(LocalText.getLocalString("String351") + " " + index.ToString(), out SeriesCollection Calc_t_psi_R2))
                                            {
                                                if (Calc_t_psi_R2.Count > 0)
                                                {
                                                    writer.Write(valueSeparator);
                                                    writer.Write(Calc_t_psi_R2[id].Y[i]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        writer.Write(lineSeperator);
                        totalAmountOfWrittenLines++;
                    }
                    // Moves every channel on to the next segment.
                    id++;
                }
            }
            // Returns 0 when no channel had data; the title row is still written in that case.
            return totalAmountOfWrittenLines;
        }
    }
}
