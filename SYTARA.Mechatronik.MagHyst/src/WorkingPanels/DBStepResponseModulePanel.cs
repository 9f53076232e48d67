/*
 * Shows a datasheet for a selected step-response measurement in an embedded browser and saves it
 * as HTML or PDF. The constructor subscribes the panel to tree-view service events. On a selection
 * change, BuildDatasheetContent calls BuildDataSheet, which fills HTML templates from database
 * rows, user style and header files and charts rendered to inline PNG images, then swaps in a new
 * browser showing the result. Saving copies the current datasheetContent into a queue that one
 * BackgroundWorker drains, so a datasheet must be built before it can be saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MagHyst.Properties;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    #region class DBStepResponseModulePanel
    /// <summary>
    /// A working panel for showing a step-response-database file
    /// </summary>
    public class DBStepResponseModulePanel : BaseWorkingPanel
    {

        #region Privat fields
        /// <summary>
        /// Looks up localized strings by key for messages, labels and axis titles.
        /// </summary>
        private readonly myString LocalText = new myString();
        /// <summary>
        /// Path of the datasheet file being written, without extension; set by the save worker
        /// while it probes for a free name.
        /// </summary>
        private string dataSheetName;
        /// <summary>
        /// HTML of the datasheet last built for the selected node; SaveDatasheet captures it when
        /// it enqueues a save, so later rebuilds do not change a queued save.
        /// </summary>
        private string datasheetContent;
        /// <summary>
        /// Settings shared with the main form; most methods call LoadData before reading so that
        /// changes made while the program runs are seen.
        /// </summary>
        private readonly UserSettingsStorage userSettings;
        /// <summary>
        /// Replaced by a new instance on every rebuild; the print, preview and page setup handlers
        /// act on whichever instance is current.
        /// </summary>
        private WebBrowser webBrowser1;
        private IContainer components;
        /// <summary>
        /// Writes one queued datasheet at a time; another run starts only from the completion
        /// handler or when the queue was empty.
        /// </summary>
        private readonly BackgroundWorker bgWorkerSaveDataSheet;
        /// <summary>
        /// Pending save requests, each a list of [create-new flag, node text, change date, HTML
        /// content] in that order, as BgWorkerSaveDataSheet_DoWork reads them.
        /// </summary>
        private readonly Queue<object> DatasheetQueue = new Queue<object>();

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public DBStepResponseModulePanel()
        {
            this.InitializeComponent();
            this.TabIndex = 4;

            // Without a tree-view service the panel subscribes to no events and returns before
            // taking settings or creating the save worker.
            var service = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (service == null) { return; }

            // Every handler below first checks that the node is a step-response node, because the
            // service raises its events to all panels.
            service.OnSelectionChanged += this.TreeViewService_OnSelectionChanged;
            service.OnPrint += this.TreeViewService_OnPrint;
            service.OnPrintPreview += this.TreeViewService_OnPrintPreview;
            service.OnPageSetup += this.TreeViewService_OnPageSetup;
            service.OnCopy += this.TreeViewService_OnCopy;
            service.OnPaste += this.TreeViewService_OnPaste;
            service.OnSaveDatasheet += this.TreeViewService_OnSaveDatasheet;
            service.OnExportData += this.TreeViewService_OnExportData;
            service.OnCopyParameters += this.TreeViewService_OnCopyParameters;
            service.OnExportXML += TreeViewService_OnExportXML;

            // The settings and the save worker come from the main form, so both are set only when
            // it can be found.
            if (!(ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") is MainForm main)) { return; }

            this.userSettings = main.userSettings;

            this.bgWorkerSaveDataSheet = new BackgroundWorker { WorkerReportsProgress = false, WorkerSupportsCancellation = false };
            this.bgWorkerSaveDataSheet.DoWork += this.BgWorkerSaveDataSheet_DoWork;
            this.bgWorkerSaveDataSheet.RunWorkerCompleted += this.BgWorkerSaveDataSheet_RunWorkerCompleted;
        }

        /// <summary>
        /// Manual save: passes true so an existing file with the same name gets a numbered copy
        /// next to it instead of being skipped.
        /// </summary>
        private void TreeViewService_OnSaveDatasheet(object sender, TreeNode treeNode)
        {
            if (!(treeNode is DBStepResponseModuleTreeNode)) return;
            this.SaveDatasheet(true, treeNode);
        }

        /// <summary>
        /// Packs the request values now, on the calling thread, because the worker must not read
        /// panel fields that a later selection change overwrites.
        /// </summary>
        private void SaveDatasheet(bool create_new_if_exist, TreeNode treeNode)
        {
            var parameters = new List<object>
            {
                create_new_if_exist,
                treeNode.Text,
                (treeNode as BaseTreeNode).ChangeDate,
                this.datasheetContent
            };

            this.DatasheetQueue.Enqueue(parameters);

            // Starts the worker only if this request is the sole entry and nothing is running;
            // otherwise the completion handler picks it up later. Dequeuing right away leaves the
            // queue empty while the worker runs.
            if (this.DatasheetQueue.Count == 1 && !this.bgWorkerSaveDataSheet.IsBusy)
            {
                this.bgWorkerSaveDataSheet.RunWorkerAsync(this.DatasheetQueue.Dequeue());
            }
        }

        /// <summary>
        /// Reports a failed save through the message service, then starts the next queued request,
        /// so the saves run one after another in enqueue order.
        /// </summary>
        private void BgWorkerSaveDataSheet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                var ms = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                ms?.Add(enumMessageTypes.ERROR, e.Error.Message, "", "");
            }

            if (this.DatasheetQueue.Count > 0)
                this.bgWorkerSaveDataSheet.RunWorkerAsync(this.DatasheetQueue.Dequeue());
        }

        /// <summary>
        /// Worker body: reads the packed request, works out a free file name in the configured
        /// folder and writes the content as HTML or converts it to PDF.
        /// </summary>
        private void BgWorkerSaveDataSheet_DoWork(object sender, DoWorkEventArgs e)
        {
            // Without the tree-view service nothing is written; the service is not used further
            // here.
            var service = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (service == null)
            {
                return;
            }

            var parameters = e.Argument as List<object>;

            var create_new_if_exist = (bool)parameters[0];
            var nodeText = (string)parameters[1];

            var ChangeDate = (DateTime)parameters[2];
            var _datasheetContent = (string)parameters[3];

            // Reloads settings so a folder or format changed since the request was queued still
            // applies.
            this.userSettings.LoadData();
            var dsPath = this.userSettings["DatasheetPath"].ToString();

            // Creates the datasheet folder on first use, including missing parent folders.
            if (!Directory.Exists(dsPath))
            {
                Directory.CreateDirectory(dsPath);
            }

            // Uses HTML when no format setting exists; a format other than ".html" or ".pdf" falls
            // through to the default case and writes nothing.
            var format = ".html";
            if (this.userSettings["DatasheetFormat"] != null)
            {
                format = this.userSettings["DatasheetFormat"].ToString();
            }

            // The name is the node's change date as yyyyMMdd_HHmmss, an underscore and the node
            // text, so every save of one node at one change date gets the same base name.
            var _dataSheetName = dsPath + "\\" + ChangeDate.ToString("yyyyMMdd_HHmmss") + "_" + nodeText;

            var count = 0;
            this.dataSheetName = _dataSheetName;
            // With create_new_if_exist, the first free name wins: if "base.html" exists, "base
            // (1).html" is tried, then "base (2).html", and so on. Without it, for auto-save, an
            // existing file ends the work, so reselecting a node does not create duplicates.
            while (File.Exists(this.dataSheetName + format))
            {
                if (create_new_if_exist)
                {
                    count += 1;
                    this.dataSheetName = _dataSheetName + " (" + count.ToString() + ")";
                }
                else
                {
                    return;
                }
            }
            switch (format)
            {
                case ".html":
                    File.WriteAllText(this.dataSheetName + format, _datasheetContent);
                    break;
                case ".pdf":
                    // Converts the stored HTML to a PDF with 20-point top and bottom margins and
                    // keeps images from being split across pages.
                    var converter = new SelectPdf.HtmlToPdf();

                    converter.Options.KeepImagesTogether = true;
                    converter.Options.MarginTop = 20;
                    converter.Options.MarginBottom = 20;

                    var doc = converter.ConvertHtmlString(_datasheetContent);

                    doc.Save(this.dataSheetName + format);

                    doc.Close();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Copies the parameters of the measurement behind this node to the clipboard through the
        /// database helper.
        /// </summary>
        private void TreeViewService_OnCopyParameters(object sender, TreeNode treeNode)
        {
            if (!(treeNode is BaseTreeNode tnode) || !(tnode is DBStepResponseModuleTreeNode)) return;
            DataBase.CopyParametersFromDatabaseToClipboard(tnode, "StepResponseModule");
        }

        /// <summary>
        /// Checks the service's selected node rather than the node passed in, then exports the
        /// passed node as ASCII.
        /// </summary>
        private void TreeViewService_OnExportData(object sender, TreeNode treeNode)
        {
            var tnode = treeNode as BaseTreeNode;
            var service = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (!(service.Selected is DBStepResponseModuleTreeNode)) return;
            userSettings.LoadData();

            // The ASCII format setting "multicolumn" or "se" selects the true flag of the export;
            // any other value selects false.
            if (this.userSettings["AsciiFormatSelect"].ToString() == "multicolumn" || this.userSettings["AsciiFormatSelect"].ToString() == "se")
                DataBase.ExportASCIIData(tnode, true);
            else
                DataBase.ExportASCIIData(tnode, false);
        }

        /// <summary>
        /// XML export, guarded by the type of the selected node in the same way as the ASCII
        /// export.
        /// </summary>
        private void TreeViewService_OnExportXML(object sender, TreeNode treeNode)
        {
            var tnode = treeNode as BaseTreeNode;
            var service = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (!(service.Selected is DBStepResponseModuleTreeNode)) return;
            DataBase.ExportXMLData(tnode);
        }


        /// <summary>
        /// Paste only proceeds if the clipboard holds data in the format named after the measuring
        /// clipboard object's full type name; otherwise a localized message is shown.
        /// </summary>
        private void TreeViewService_OnPaste(object sender, TreeNode treeNode)
        {
            var d = Clipboard.GetDataObject();
            var dataFormat = typeof(MeasuringClipboardObject).FullName;

            if (!d.GetDataPresent(dataFormat))
            {
                MessageBox.Show(LocalText.getLocalString("String1"));
                return;
            }

            var mcbo = Clipboard.GetData(dataFormat) as MeasuringClipboardObject;

            // Data copied from a step-response node is pasted here; clipboard data from other node
            // types is ignored silently.
            if (mcbo.SourceTreeNode == null) return;

            if (mcbo.SourceTreeNode is DBStepResponseModuleTreeNode)
            {
                DataBase.PasteMeasuringFromClipboard(treeNode, "StepResponseModule");
            }
        }

        /// <summary>
        /// Copies the measurement behind this node to the clipboard in the clipboard object format
        /// checked by the paste handler.
        /// </summary>
        private void TreeViewService_OnCopy(object sender, TreeNode treeNode)
        {
            if (!(treeNode is BaseTreeNode tnode) || !(tnode is DBStepResponseModuleTreeNode)) return;
            DataBase.CopyMeasuringFromDatabaseToClipboard(tnode, "StepResponseModule");
        }

        /// <summary>
        /// Prints the browser content, i.e. the datasheet built for the current selection.
        /// </summary>
        private void TreeViewService_OnPrint(object sender, TreeNode treeNode)
        {
            if (treeNode == null || !(treeNode is DBStepResponseModuleTreeNode)) return;
            webBrowser1.ShowPrintDialog();
        }

        /// <summary>
        /// Opens the browser's page setup dialog, which applies to later print and preview calls.
        /// </summary>
        private void TreeViewService_OnPageSetup(object sender, TreeNode treeNode)
        {
            if (treeNode == null || !(treeNode is DBStepResponseModuleTreeNode)) return;
            webBrowser1.ShowPageSetupDialog();
        }

        /// <summary>
        /// Shows a print preview of the browser's current datasheet.
        /// </summary>
        private void TreeViewService_OnPrintPreview(object sender, TreeNode treeNode)
        {
            if (treeNode == null || !(treeNode is DBStepResponseModuleTreeNode)) return;
            webBrowser1.ShowPrintPreviewDialog();
        }

        /// <summary>
        /// Rebuilds and shows the datasheet before checking for child nodes, so a node without
        /// children ends with an empty page and a conflict message.
        /// </summary>
        private void TreeViewService_OnSelectionChanged(object sender, TreeNode treeNode)
        {
            if (treeNode == null || !(treeNode is DBStepResponseModuleTreeNode)) return;

            this.BuildDatasheetContent();
            if (treeNode.Nodes.Count == 0)
            {
                var service = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                service?.Add(enumMessageTypes.CONFLICT, LocalText.getLocalString("String10"), "", "");
                return;
            }

            // Auto-save passes false, so a datasheet already saved under the same name is left as
            // it is.
            this.userSettings.LoadData();
            if (Convert.ToBoolean(this.userSettings["DatasheetAutoSave"].ToString()))
                SaveDatasheet(false, treeNode);
        }

        /// <summary>
        /// Will be called on selection changed for generating the datasheet.
        /// The output depends on the User-Setting about the language.
        /// If his option will be changed during the program run the new setting
        /// is used too. This new loading of settings is not very good, but the
        /// application flow don't allow a better variant.
        /// </summary>
        private void BuildDatasheetContent()
        {
            // Reloading here also makes later reads in BuildDataSheet, such as showCompleteDBPath,
            // see current values.
            this.userSettings.LoadData();

            Thread.CurrentThread.CurrentCulture = new CultureInfo(this.userSettings["Language"].ToString());
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(this.userSettings["Language"].ToString());

            // Builds the HTML from the database; an empty string means there is nothing to show or
            // the row was not found.
            this.datasheetContent = this.BuildDataSheet();

            // Ends the status bar's waiting indicator once the datasheet is built.
            var service = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
            service?.WaitingBarEndWaiting();

            // Control.Dispose removes the old browser from the panel's controls before a new
            // instance is created with the same layout settings.
            this.webBrowser1?.Dispose();
            this.webBrowser1 = new WebBrowser
            {
                AllowNavigation = false,
                AllowWebBrowserDrop = false,
                Dock = DockStyle.Fill,
                IsWebBrowserContextMenuEnabled = false,
                Location = new Point(0, 0),
                MinimumSize = new Size(20, 20),
                Name = "webBrowser1",
                Size = new Size(447, 348),
                TabIndex = 0,
                WebBrowserShortcutsEnabled = false,
            };

            // The previous browser control was disposed above, and the new one becomes the target
            // for print, preview and page setup.
            this.Controls.Clear();
            // The panel holds only this browser, which fills it.
            this.Controls.Add(this.webBrowser1);

            // Setting DocumentText loads the HTML directly; AllowNavigation is false so links in
            // the datasheet do not move the browser away from it.
            this.webBrowser1.DocumentText = this.datasheetContent;
            this.webBrowser1.Refresh();
            this.webBrowser1.Show();
        }

        /// <summary>
        /// Builds the full datasheet HTML for the service's selected node: one row from the node's
        /// own query, metadata rows, characteristic charts and the user's style and header files,
        /// all merged into the resource templates by replacing placeholder strings. Placeholders
        /// that are not replaced stay in the HTML, and the comment-form ones among them are not
        /// displayed.
        /// </summary>
        private string BuildDataSheet()
        {
            // get the selected node
            var service = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            // The tree-view service supplies the selected node; without it there is nothing to
            // show.
            if (service == null)
            {
                return "";
            }

            var node = service.Selected;
            if (node.Nodes.Count == 0) return ""; // nothing to show for nodes without children

            // One connection serves all queries; SqlDataAdapter.Fill opens a closed connection
            // itself and closes it again afterwards.
            var mySqlConnection = new SqlConnection(DataBase.ConnectionString);

            // Each tree node carries the query that reads its own measurement row.
            var sqlQuery = ((BaseTreeNode)node).SqlQuery;
            var mySqlDataAdapter = new SqlDataAdapter(sqlQuery, mySqlConnection);
            var dataSet1 = new DataSet();

            // Fill raises an exception on a database error; it is not caught here.
            mySqlDataAdapter.Fill(dataSet1);

            // get the database filename
            var DBFilePath = "";
            // With the full path turned off, only the file name after the last backslash or slash
            // is shown, e.g. "D:\Data\Measure.mdf" becomes "Measure.mdf". A path without a
            // separator leaves the name empty.
            if (!Convert.ToBoolean(this.userSettings["showCompleteDBPath"].ToString()))
            {
                // Splits on both separators so forward and backward slash paths are handled alike.
                var FilePath = DataBase.GetDatabaseFilePathFromConnectionString().Split('\\', '/');
                if (FilePath.Length > 1)
                    DBFilePath = FilePath[FilePath.Length - 1];
            }
            else
                DBFilePath = DataBase.GetDatabaseFilePathFromConnectionString();


            // Exactly one row is required; no row or several rows lead to the error message in the
            // else branch.
            if (dataSet1.Tables[0].Rows.Count == 1) // only if data available
            {
                var item = dataSet1.Tables[0].Rows[0];

                // The page template holds HTML comment placeholders that the following steps
                // replace one by one.
                string datasheetHTML = Resources.DatasheetTemplate;

                datasheetHTML = datasheetHTML.Replace(
                    "<!-- Pagetitle -->",
                    this.LocalText.getLocalString("String9")
                    );
                // The built-in style goes in first; user styles inserted after it win over it
                // where selectors are equally specific.
                datasheetHTML = datasheetHTML.Replace(
                    "<!-- cssData -->",
                    "<style type=\"text/css\">" + Resources.DatasheetStyle + "</style>"
                    );

                var cssfile = "";
                // An optional datasheet.css in the application's folder under APPDATA; when it is
                // missing an empty style block is inserted.
                var user_css_path = Environment.GetEnvironmentVariable("APPDATA") + "\\MagHyst modular\\datasheet.css";
                if (File.Exists(user_css_path))
                {
                    cssfile = File.ReadAllText(user_css_path);
                }
                datasheetHTML = datasheetHTML.Replace(
                    "<!-- cssData_user -->",
                    "<style type=\"text/css\">" + cssfile + "</style>"
                    );

                string companyheader;
                // A user header file in the same folder replaces the built-in header entirely.
                var user_header_path = Environment.GetEnvironmentVariable("APPDATA") + "\\MagHyst modular\\datasheet_header.html";
                if (File.Exists(user_header_path))
                {
                    companyheader = "<div id=\"header\">" + File.ReadAllText(user_header_path) + "</div>";
                    // Captures the src value of every img tag, with or without quotes; e.g. "<img
                    // src=\"logo.png\" />" yields "logo.png".
                    var pattern = "<img[^>]*?src\\s*=\\s*[\"']?([^'\" >]+?)[ '\"][^>]*?>";

                    var regex_results = Regex.Matches(companyheader, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    foreach (Match match in regex_results)
                    {
                        var filename = match.Groups[1].Value;

                        // Only image names that exist as files in the APPDATA folder are inlined,
                        // so the datasheet stays self-contained when saved elsewhere.
                        if (File.Exists(Environment.GetEnvironmentVariable("APPDATA") + "\\MagHyst modular\\" + filename))
                        {
                            var base64 = Convert.ToBase64String(File.ReadAllBytes(Environment.GetEnvironmentVariable("APPDATA") + "\\MagHyst modular\\" + filename));
                            if (filename.EndsWith(".png"))
                            {
                                // Replace changes every occurrence of the file name in the header,
                                // not only the one in the src attribute.
                                companyheader = companyheader.Replace(filename, "data:image/png;base64, " + base64);
                            }
                            else if (filename.EndsWith(".jpg"))
                            {
                                companyheader = companyheader.Replace(filename, "data:image/jpg;base64, " + base64);
                            }
                        }
                    }
                }
                else
                {
                    // Without a user header, the built-in header gets a logo: datasheet_logo.png,
                    // else datasheet_logo.jpg from the APPDATA folder, else the embedded
                    // application image.
                    companyheader = Resources.CompanyHeader;

                    var header_logo_path = Environment.GetEnvironmentVariable("APPDATA") + "\\MagHyst modular\\datasheet_logo";
                    if (File.Exists(header_logo_path + ".png"))
                    {
                        companyheader = companyheader.Replace("<!-- header_image -->",
                            "<img src=\"data:image/png;base64, " + Convert.ToBase64String(File.ReadAllBytes(header_logo_path + ".png")) + "\" />"
                        );
                    }
                    else if (File.Exists(header_logo_path + ".jpg"))
                    {
                        companyheader = companyheader.Replace("<!-- header_image -->",
                            "<img src=\"data:image/jpg;base64, " + Convert.ToBase64String(File.ReadAllBytes(header_logo_path + ".jpg")) + "\" />"
                        );
                    }
                    else
                    {
                        // The embedded image is written as PNG into memory so it can be inlined as
                        // a base64 data URI.
                        var img = new MemoryStream();
                        Resources.maghyst_modular.Save(img, ImageFormat.Png);

                        companyheader = companyheader.Replace("<!-- header_image -->",
                            "<img src=\"data:image/png;base64, " + Convert.ToBase64String(img.GetBuffer()) + "\" />"
                        );
                    }
                }
                datasheetHTML = datasheetHTML.Replace(
                    "<!-- CompanyHeader -->",
                    companyheader
                    );

                // Add the main data
                string moduleHTML = "";
                // Only "de-DE" selects the German module template; every other language setting
                // uses the English one.
                if (this.userSettings["Language"].ToString() == "de-DE")
                {
                    moduleHTML = Resources.DataSheetStepResponse_de;
                }
                else
                {
                    moduleHTML = Resources.DataSheetStepResponse_en;
                }

                // add pictures
                var DataSheetPictures = Resources.DataSheetCharts;

                // add the user defined postMeasurementParameterChange values
                var parameterChanges = new Dictionary<string, string>();
                // Edits stored after measuring are text such as "dt:0.0005|i_max:2", which becomes
                // SamplingInterval = "0.0005" and MaxCurrent = "2".
                if ((item.Table.Columns.Contains("postMeasurementParameterChange")) &&
                    (item["postMeasurementParameterChange"] != System.DBNull.Value))
                {
                    // Short keys in the stored text mapped to the placeholder names used below;
                    // keys mapped to an empty name are kept under the empty key, which no later
                    // step reads.
                    var parameterChangeAssignment = new Dictionary<string, string>
                    { { "dt", "SamplingInterval" }, { "t", "MeasureTime" }, { "t2", "MeasureTime2" }, { "u_t", "" }, { "i_S", "" }, { "N", "" }, { "i_max", "MaxCurrent" }, { "u_max", "Voltage" }, { "multi", "seriesName" }, { "multi_check", "seriesUsed" }, { "addChannels", "addChannels" }, { "coilWindings", "" } };

                    var changeEntries = item["postMeasurementParameterChange"].ToString().Split('|');
                    foreach (var measurementChangeValue in changeEntries)
                    {
                        var changedValuePair = measurementChangeValue.Split(':');
                        try
                        {
                            // An unknown key, an entry without a colon or a repeated name throws,
                            // and the catch drops that entry while keeping the rest.
                            parameterChanges.Add(parameterChangeAssignment[changedValuePair[0]], changedValuePair[1]);
                        }
                        catch (Exception) { }
                    }
                }

                // get single parameters of multi pulse measurement
                // and replace the single values by the multi pulse values                
                if (item["SeriesUsed"].ToString() != string.Empty)
                {
                    // A series counts as used if the stored flag is true or an edit set seriesUsed
                    // to "true"; an empty stored flag skips this block even if the edit says so.
                    if (Convert.ToBoolean(item["SeriesUsed"]) || (parameterChanges.ContainsKey("seriesUsed") && parameterChanges["seriesUsed"] == "true") )
                    {
                        // An edited series list replaces the stored one. Entries are lines, ended by
                        // "\r\n" or "\n"; the empty entries between '\r' and '\n' are skipped below.
                        string[] seriesTexts = parameterChanges.ContainsKey("seriesName") ?
                              parameterChanges["seriesName"].Split('\r', '\n')
                            : item["SeriesName"].ToString().Split('\r', '\n');

                        // Builds the table rows for each series segment that replace the
                        // single-segment parameters.
                        string multiString = "";
                        multiString += "<td colspan=\"4\" class=\"groesse\">" + LocalText.getLocalString("String303") + "</td>";

                        int Counter = 1;
                        foreach (var item1 in seriesTexts)
                        {
                            // Entries have 2 to 5 parts split on '+', '@' and ';'. E.g. "12@100"
                            // gives U1 = 12 V for t1 = 100 ms, and "I+2@50" gives I1 = 2 A for t1
                            // = 50 ms.
                            var entry = item1.Replace("\n", "");
                            var entryParts = entry.Split(new char[] { '+', '@', ';' });
                            var quantityName = "U";
                            var quantityUnit_U = "V";
                            var value = "";
                            var time = "";
                            // U
                            if ((entryParts.Length == 2) || (entryParts.Length == 4))
                            {
                                value = entryParts[0];
                                time = entryParts[1];
                            }
                            // I
                            if (entryParts.Length == 3 || entryParts.Length == 5)
                            {
                                if (entryParts[0] == "I" || entryParts[0] == "i")
                                {
                                    quantityName = "I";
                                    quantityUnit_U = "A";
                                }
                                value = entryParts[1];
                                time = entryParts[2];
                            }
                            // Entries with another part count, such as empty lines, add no rows
                            // and do not advance the segment number.
                            if (entryParts.Length == 2 || entryParts.Length == 3 || entryParts.Length == 4 || entryParts.Length == 5)
                            {
                                multiString += "<tr>" +
                                               "<td class=\"groesse\">Segment " + Counter.ToString() + " " + LocalText.getLocalString("String27") + ":</td>" +
                                               "<td class=\"zeichen\">" + quantityName + "<sub>" + Counter.ToString() + "</sub></td>" +
                                               "<td class=\"wert\">" + value + "</td>" +
                                               "<td class=\"einheit\">" + quantityUnit_U + "</td>" +
                                               "</tr>";
                                multiString += "<tr>" +
                                               "<td class=\"groesse\">Segment " + Counter.ToString() + " " + LocalText.getLocalString("String302") + ":</td>" +
                                               "<td class=\"zeichen\">t<sub>" + Counter.ToString() + "</sub></td>" +
                                               "<td class=\"wert\">" + time + "</td>" +
                                               "<td class=\"einheit\">ms</td>" +
                                               "</tr>";

                                Counter += 1;
                            }

                        }

                        // Removing the end of this comment marker leaves it open, so the
                        // single-segment block after it is commented out up to the template's next
                        // comment end.
                        moduleHTML = moduleHTML.Replace("<!-- Start Parameter SingleSRM -->", "<!-- Start Parameter SingleSRM ");
                        moduleHTML = moduleHTML.Replace("<!-- Platzhalter MultiSRM -->", multiString);
                    }
                }

                // now replace the default values by the user set values

                var changed_values = new List<string>
                {
                    "Voltage",
                    "MaxCurrent",
                    "SamplingInterval",
                    "MeasureTime2",
                    "MeasureTime",
                    "MeasuredResistance"
                };

                // Voltage, MaxCurrent and MeasuredResistance are shown as stored; the times and
                // the sampling interval are multiplied by 1000, e.g. a stored 0.0005 becomes
                // "0.5". MeasureTime2 comes before MeasureTime in the list because the shorter
                // placeholder is a prefix of the longer one and would otherwise break it.
                foreach (var current_comm in changed_values)
                {
                    var corrected_value_group = 1.0;

                    if (!(current_comm == "Voltage" || current_comm == "MaxCurrent" || current_comm == "MeasuredResistance"))
                    {
                        corrected_value_group = 1000.0;
                    }

                    try
                    {
                        if (current_comm == "MeasuredResistance")
                        {
                            // Resistance below 1 is shown in mOhm rounded to whole numbers, e.g.
                            // 0.0473 becomes "47"; from 1 upward in Ohm with up to three decimals;
                            // a negative value leaves value and unit blank.
                            if ((float)item[current_comm] < 1.0)
                            {
                                if ((float)item[current_comm] < 0.0)
                                {
                                    // The unit placeholder is replaced before the value
                                    // placeholder because the value placeholder is its prefix.
                                    moduleHTML = moduleHTML.Replace("db." + "StepResponseModule" + "." + current_comm + "Unit", "");
                                    moduleHTML = moduleHTML.Replace("db." + "StepResponseModule" + "." + current_comm, "");
                                }
                                else
                                {
                                    moduleHTML = moduleHTML.Replace("db." + "StepResponseModule" + "." + current_comm + "Unit", "mOhm");
                                    moduleHTML = moduleHTML.Replace("db." + "StepResponseModule" + "." + current_comm, ((float)item[current_comm] * 1000).ToString("0"));
                                }
                            }
                            else
                            {
                                moduleHTML = moduleHTML.Replace("db." + "StepResponseModule" + "." + current_comm + "Unit", "Ohm");
                                moduleHTML = moduleHTML.Replace("db." + "StepResponseModule" + "." + current_comm, ((float)item[current_comm] * corrected_value_group).ToString("0.###"));
                            }
                        }
                        else
                        {
                            // An edited value wins over the stored one; edits to
                            // MeasuredResistance are not applied because that case is handled
                            // above.
                            moduleHTML = moduleHTML.Replace("db." + "StepResponseModule" + "." + current_comm, 
                                parameterChanges.ContainsKey(current_comm) ?
                                ((Convert.ToDouble(parameterChanges[current_comm])) * corrected_value_group).ToString("0.###")
                                : ((float)item[current_comm] * corrected_value_group).ToString("0.###")
                            );
                        }
                    }
                    catch (InvalidCastException)
                    {
                        // A null or non-float database value makes the cast throw, and the value
                        // is left blank.
                        moduleHTML = moduleHTML.Replace("db." + "StepResponseModule" + "." + current_comm, "");
                    }
                }

                // Before we continue let replace the <!-- Display "Not specified" --> with the saved value
                moduleHTML = moduleHTML.Replace(
                    "db." + "StepResponseModule" + ".Display",
                    item["Display"].ToString());

                // Now generate the Metadata-entries
                var queryMetadata = "SELECT parameter,value FROM Metadata WHERE measurement_guid = @measurementGuid ORDER BY parameter ASC";
                // Metadata rows of this measurement, sorted by parameter name; the GUID is passed
                // as a query parameter.
                var mySqlDataAdapterMetadata = new SqlDataAdapter(queryMetadata, mySqlConnection);
                mySqlDataAdapterMetadata.SelectCommand.Parameters.AddWithValue("@measurementGuid", ((BaseTreeNode)node).DataBaseGUID.ToString());
                var dataSet1Metadata = new DataSet();

                mySqlDataAdapterMetadata.Fill(dataSet1Metadata);

                var metadataString = "";
                // Without metadata rows the Metadata placeholder stays in the template.
                if (dataSet1Metadata.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet1Metadata.Tables[0].Rows)
                    {
                        // Color is not meant for users
                        if (row.ItemArray[0].ToString() != "Color")
                            metadataString += "<tr><td class=\"parameter\">" + row.ItemArray[0] + "</td><td class=\"value\">" + row.ItemArray[1] + "</td></tr>\n\t";
                    }
                    moduleHTML = moduleHTML.Replace("<!-- Metadata -->", metadataString);
                }

                // Before we continue let replace the <!-- DBName --> and <!-- DBProject --> with the saved value
                moduleHTML = moduleHTML.Replace("<!-- DBName -->", DBFilePath);
                // The project name is looked up from the row's project ID.
                moduleHTML = moduleHTML.Replace("<!-- DBProject -->", DataBase.GetProjectNameForID(item["Project_ID"].ToString()));

                // Before we continue let replace the <!-- Method --> with the saved value

                if (item["SeriesUsed"].ToString() != string.Empty)
                {
                    // Same series test as above, choosing the localized name of the multi-segment
                    // or single-segment method; an empty stored flag leaves the Method placeholder
                    // in place.
                    if (Convert.ToBoolean(item["SeriesUsed"]) || (parameterChanges.ContainsKey("seriesUsed") && parameterChanges["seriesUsed"] == "true") )
                        moduleHTML = moduleHTML.Replace(
                        "<!-- Method -->",
                        LocalText.getLocalString("String333")
                        );
                    else
                    {
                        moduleHTML = moduleHTML.Replace(
                        "<!-- Method -->",
                        LocalText.getLocalString("String274")
                        );
                    }
                }

                // Now include the characteristics
                var DataSheetContentCharts = "";
                // Only characteristics marked for the datasheet; the CASE puts B(H) first, Psi(i)
                // second and sorts the rest by display name, because '1' and '2' sort before
                // letters.
                var queryCharts = "SELECT * FROM Characteristic WHERE ModuleGUID = @moduleGuid AND PartOfDataSheet = 'TRUE' ORDER BY (CASE Display WHEN 'B(H)' THEN '1' WHEN 'Psi(i)' THEN '2'ELSE Display END) ASC";
                var mySqlDataAdapterCharts = new SqlDataAdapter(queryCharts, mySqlConnection);
                mySqlDataAdapterCharts.SelectCommand.Parameters.AddWithValue("@moduleGuid", ((BaseTreeNode)node).DataBaseGUID.ToString());
                var dataSet1Charts = new DataSet();

                mySqlDataAdapterCharts.Fill(dataSet1Charts);

                foreach (DataRow chart in dataSet1Charts.Tables[0].Rows)
                {
                    // Each characteristic is drawn on its own off-screen chart control, which is
                    // never added to a form.
                    var chartCtrl = new ChartControl
                    {
                        BackgroundColorFrom = Color.White,
                        BackgroundColorTo = Color.White,
                        Dock = DockStyle.None,
                        Location = new Point(0, 0),
                        Name = "chartControl1",
                        Size = new Size(681, 341),
                        TabIndex = 0,
                        AutoSeriesColor = false
                    };

                    ((Nevron.GraphicsCore.NStandardFrameStyle)chartCtrl.nChartControl.BackgroundStyle.FrameStyle).InnerBorderColor = Color.White;


                    chartCtrl.Legend.Visible = false;
                    // The plot area starts 3% from the left and 8% from the top and spans 94% by
                    // 89% of the control.
                    int x1 = 3;
                    int y1 = 8;
                    int x2 = 97;
                    int y2 = 97;
                    chartCtrl.Chart.Location = new Nevron.GraphicsCore.NPointL(new Nevron.GraphicsCore.NLength(x1, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage), new Nevron.GraphicsCore.NLength(y1, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage));
                    chartCtrl.Chart.Size = new Nevron.GraphicsCore.NSizeL(new Nevron.GraphicsCore.NLength(x2 - x1, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage), new Nevron.GraphicsCore.NLength(y2 - y1, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage));
                    chartCtrl.Refresh();

                    // The characteristic row gives the number of series; each series is read with
                    // its own query.
                    var seriesCount = Convert.ToInt16(chart["SeriesCount"].ToString());

                    for (var i = 0; i < seriesCount; i++)
                    {
                        // The series number comes from the loop counter, while the chart GUID is
                        // passed as a parameter; points are read in Counter order.
                        var queryChartsValues = "SELECT * FROM Charts WHERE [Charts].[ChartsGUID] = @chartsGuid AND [Charts].[SeriesID] = " + i.ToString() + " ORDER BY [Charts].[Counter] ASC";
                        var mySqlDataAdapterChartsValues = new SqlDataAdapter(queryChartsValues, mySqlConnection);
                        mySqlDataAdapterChartsValues.SelectCommand.Parameters.AddWithValue("@chartsGuid", chart["CharacteristicGUID"].ToString());
                        var dataSet1ChartsValues = new DataSet();

                        mySqlDataAdapterChartsValues.Fill(dataSet1ChartsValues);

                        var series1 = new Series();

                        series1.Legend = LocalText.getLocalString("String4") + " " + i.ToString();
                        series1.Color = Color.Black;


                        // X and Y values are converted with the current culture set in
                        // BuildDatasheetContent.
                        for (var j = 0; j < dataSet1ChartsValues.Tables[0].Rows.Count; j++)
                        {
                            var SingleData = dataSet1ChartsValues.Tables[0].Rows[j];
                            series1.X.Add(Convert.ToDouble(SingleData["xValue"].ToString()));
                            series1.Y.Add(Convert.ToDouble(SingleData["yValue"].ToString()));
                        }

                        series1.Legend = chart["Display"].ToString();

                        // Time charts label each series with the chart name and series number;
                        // other charts use three fixed localized labels for series 0 to 2 and the
                        // chart name for any further series.
                        if (chart["coChartType"].ToString() == "Time")
                            series1.Legend = chart["Display"].ToString() + " " + i.ToString();
                        else
                        {
                            switch (i)
                            {
                                case 0:
                                    series1.Legend = LocalText.getLocalString("String5");
                                    break;
                                case 1:
                                    series1.Legend = LocalText.getLocalString("String6");
                                    break;
                                case 2:
                                    series1.Legend = LocalText.getLocalString("String7");
                                    break;
                            }
                        }

                        var chartDisplayCaption = Convert.ToString(chart["Display"]);
                        string titleX;
                        string titleY;

                        // Axis titles are chosen by comparing the chart's display name with
                        // localized names; names that match none fall back to the titles stored
                        // with the characteristic.
                        if (chartDisplayCaption == LocalText.getLocalString("String11"))
                        {
                            titleX = LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15");
                            titleY = LocalText.getLocalString("String16") + " in " + LocalText.getLocalString("String17");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String12"))
                        {
                            titleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19");
                            titleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String13"))
                        {
                            titleX = LocalText.getLocalString("String312") + " in " + LocalText.getLocalString("String19");
                            titleY = LocalText.getLocalString("String311") + " in " + LocalText.getLocalString("String21");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String22") ||
                                 chartDisplayCaption == LocalText.getLocalString("String23") ||
                                 chartDisplayCaption == LocalText.getLocalString("String24") ||
                                 chartDisplayCaption == LocalText.getLocalString("String24") + "c")
                        {
                            titleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");
                            titleY = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String29"))
                        {
                            titleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");
                            titleY = LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String30"))
                        {
                            titleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");
                            titleY = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String31"))
                        {
                            titleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");
                            titleY = LocalText.getLocalString("String32") + " in " + LocalText.getLocalString("String17");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String322"))
                        {
                            titleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19");
                            titleY = LocalText.getLocalString("String20") + " 2 in " + LocalText.getLocalString("String21");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String33"))
                        {
                            titleX = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28");
                            titleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21");
                        }
                        else if (chartDisplayCaption == LocalText.getLocalString("String343"))
                        {
                            titleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");
                            titleY = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28");
                        }
                        else if (chartDisplayCaption.StartsWith(LocalText.getLocalString("String345")))
                        {
                            titleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");
                            titleY = LocalText.getLocalString("String153") + " in " + LocalText.getLocalString("String348");
                        }
                        else if (chartDisplayCaption.StartsWith(LocalText.getLocalString("String350")))
                        {
                            titleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");
                            titleY = String.Format(LocalText.getLocalString("String309"), "") + " in " + LocalText.getLocalString("String28");
                        }
                        else if (chartDisplayCaption.StartsWith(LocalText.getLocalString("String351")))
                        {
                            titleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19");
                            titleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21");
                        }
                        else
                        {
                            titleX = Convert.ToString(chart["TitleX"]);
                            titleY = Convert.ToString(chart["TitleY"]);
                        }

                        series1.XLabel = titleX;
                        series1.YLabel = titleY;
                        chartCtrl.SeriesCollection.Add(series1);
                    }

                    // An empty legend style places the legend at bottom left; otherwise the stored
                    // text must be a member name of the legend style enum, and Enum.Parse throws
                    // for any other text.
                    if (chart["LegendStyle"].ToString() == "")
                        chartCtrl.LegendPosition = Nevron.Chart.PredefinedLegendStyle.BottomLeft;
                    else
                    {
                        var _LegendStyle = (Nevron.Chart.PredefinedLegendStyle)Enum.Parse(typeof(Nevron.Chart.PredefinedLegendStyle),
                            chart["LegendStyle"].ToString());

                        chartCtrl.LegendPosition = _LegendStyle;
                    }

                    chartCtrl.Chart.Charts[0].BoundsMode = Nevron.GraphicsCore.BoundsMode.Fill;

                    chartCtrl.Legend.BringToFront();
                    chartCtrl.Chart.Charts[0].Refresh();

                    chartCtrl.HeaderText = "";

                    // Save it to a Bitmap
                    var bmp = new Bitmap(690, 390, PixelFormat.Format24bppRgb);
                    chartCtrl.nChartControl.ImageExporter.RenderToBitmap(bmp, false);

                    // Save it to a memory stream
                    byte[] imageBytes;
                    using (var m = new MemoryStream())
                    {
                        bmp.Save(m, ImageFormat.Png);
                        imageBytes = m.ToArray();
                    }

                    // Appends a fresh copy of the chart template; placeholders of earlier copies
                    // were already replaced, so the Replace calls below only change the new copy.
                    DataSheetContentCharts += DataSheetPictures;
                    DataSheetContentCharts = DataSheetContentCharts.Replace("db.characteristics1", "<img src=\"data:image/png;base64, " + Convert.ToBase64String(imageBytes) + "\">");
                    DataSheetContentCharts = DataSheetContentCharts.Replace("db.Characteristic.Comment", chart["Comment"].ToString());
                    DataSheetContentCharts = DataSheetContentCharts.Replace("db.Characteristic.Title", chart["Display"].ToString());
                }
                // The connection was opened and closed by each Fill call; this Close has nothing
                // left to close.
                mySqlConnection.Close();

                // The change date is formatted with the culture set in BuildDatasheetContent.
                moduleHTML = moduleHTML.Replace(
                    "db.Characteristic.ChangeDate",
                    ((BaseTreeNode)node).ChangeDate.ToString()
                    );

                datasheetHTML = datasheetHTML.Replace("<!-- MainData -->", moduleHTML);
                datasheetHTML = datasheetHTML.Replace("<!-- ImageData -->", DataSheetContentCharts);
                // The version shown is the one of the executing assembly.
                datasheetHTML = datasheetHTML.Replace("<!-- MagHystVersion -->", new AssemblyName(Assembly.GetExecutingAssembly().FullName).Version.ToString());

                return datasheetHTML;

            }
            else
            {
                // Reached when the node's query returns no row or more than one row.
                var ms = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                ms?.Add(enumMessageTypes.ERROR, LocalText.getLocalString("String8"), "", "");

                // Return an empty string, because we have not completely built the datasheet
                return "";
            }
        }

        /// <summary>
        /// Disposes the designer container; the browser is disposed with the panel's child controls
        /// by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DBStepResponseModulePanel));
            this.SuspendLayout();
            this.Permissions.AllowAutoHide = false;
            this.Permissions.AllowDock = false;
            this.Permissions.AllowDrag = false;
            this.Permissions.AllowedDockAreas = Nevron.UI.WinForm.Docking.DockAreaMask.None;
            this.Permissions.AllowFloat = false;
            this.Permissions.AllowHide = false;
            this.Permissions.AllowMaximize = false;
            this.Permissions.Editable = false;
            resources.ApplyResources(this, "$this");
            this.SizeInfo.PrefferedSize = new System.Drawing.Size(620, 200);
            this.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.FixedSize;
            this.ResumeLayout(false);

        }
        #endregion

    }
    #endregion
}
