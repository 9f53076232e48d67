/*
 * Shows and saves a datasheet for the hysteresis-module measurement selected in the tree view, and
 * handles that tree's copy, paste, export and print commands for such nodes. When the tree-view
 * service reports a new selection, the panel reloads user settings, sets the UI thread culture and
 * builds one HTML string. That string combines the database row, embedded templates, optional
 * files under APPDATA and chart images rendered to base64 PNG, and it is loaded into a freshly
 * created WebBrowser that the print handlers later use. Saving puts that HTML into a queue of
 * argument lists, which a single BackgroundWorker drains one job at a time by writing an HTML or
 * PDF file into the configured folder. Building and saving share the HTML field, so a save must
 * follow the build for the same node. Copy, paste and export pass the node to DataBase helpers.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using RegExp= System.Text.RegularExpressions;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using RaldeVel.RAM;
using Microsoft.Data.SqlClient;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using System.Globalization;
using System.Threading;
using SelectPdf;
using SYTARA.Mechatronik.MagHyst.Properties;
using System.Reflection;

namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    public class DBHysteresisModulePanel : BaseWorkingPanel
    {
        /// <summary>
        /// Source of the localized texts used for messages, the page title, measured-object labels
        /// and axis titles; keys are passed to it as they stand.
        /// </summary>
        private readonly myString LocalText = new myString();
        /// <summary>
        /// Settings object taken from MainForm in the constructor. Each entry point calls LoadData
        /// before reading from it, so values changed elsewhere are picked up.
        /// </summary>
        private readonly UserSettingsStorage userSettings;
        /// <summary>
        /// Single worker that writes datasheet files off the UI thread. It reports no progress and
        /// cannot be cancelled, and it is created only when both the tree-view service and MainForm
        /// resolve.
        /// </summary>
        private readonly BackgroundWorker bgWorkerSaveDataSheet;
        /// <summary>
        /// Pending save jobs, each a four-item List&lt;object&gt; built by SaveDatasheet. Jobs run
        /// in arrival order because the worker's completion handler dequeues the next one.
        /// </summary>
        private readonly Queue<object> DatasheetQueue = new Queue<object>();
        /// <summary>
        /// Target path without extension, chosen in DoWork on the worker thread. It gains a " (n)"
        /// suffix when the plain name is already taken.
        /// </summary>
        private string dataSheetName;
        /// <summary>
        /// HTML of the most recent build, or an empty string when BuildDataSheet found nothing to
        /// show. SaveDatasheet copies the current reference into each job, so later rebuilds do not
        /// alter jobs that are already queued.
        /// </summary>
        private string datasheetContent;
        /// <summary>
        /// Browser showing the datasheet. It is replaced on every build and is null until the first
        /// one, so the print and page-setup handlers rely on a node having been selected before.
        /// </summary>
        private System.Windows.Forms.WebBrowser webBrowser1;
        /// <summary>
        /// Display text of the characteristic last passed to SetCharacteristicsAxisTitle.
        /// </summary>
        private string characteristicTitle;
        /// <summary>
        /// Axis label computed by SetCharacteristicsAxisTitle and read right after that call for
        /// the combined series; it holds the value for the last characteristic processed.
        /// </summary>
        private string characteristicTitleX;
        /// <summary>
        /// Y-axis counterpart of characteristicTitleX, set and read in the same pairing.
        /// </summary>
        private string characteristicTitleY;
        /// <summary>
        /// Designer container; it stays null here, and Dispose only disposes it when it has been
        /// set.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the layout and connects the panel to the tree-view service. If that service
        /// cannot be resolved, no handler is attached. If MainForm cannot be resolved, the handlers
        /// are attached but the save worker and the settings stay unset.
        /// </summary>
        public DBHysteresisModulePanel()
        {
            InitializeComponent();
            TabIndex = 4;

            // Services are looked up by interface type and registration name; the as cast yields
            // null when the factory returns nothing usable.
            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (treeViewService == null)
                return;
            // Ten commands are handled. Each handler filters for hysteresis-module nodes itself,
            // either on the passed node, on the service's current selection or on the clipboard
            // source.
            treeViewService.OnSelectionChanged += TreeViewService_OnSelectionChanged;
            treeViewService.OnPrint += TreeViewService_OnPrint;
            treeViewService.OnPrintPreview += TreeViewService_OnPrintPreview;
            treeViewService.OnPageSetup += TreeViewService_OnPageSetup;
            treeViewService.OnCopy += TreeViewService_OnCopy;
            treeViewService.OnPaste += TreeViewService_OnPaste;
            treeViewService.OnSaveDatasheet += TreeViewService_OnSaveDatasheet;
            treeViewService.OnExportData += TreeViewService_OnExportData;
            treeViewService.OnCopyParameters += TreeViewService_OnCopyParameters;
            treeViewService.OnExportXML += TreeViewService_OnExportXML;

            // Resolved after the subscriptions, so a missing MainForm still leaves the handlers
            // attached.
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            if (mainForm == null)
                return;

            // Because the completion handler starts the next queued job, it is what drains
            // DatasheetQueue.
            bgWorkerSaveDataSheet = new();
            bgWorkerSaveDataSheet.WorkerReportsProgress = false;
            bgWorkerSaveDataSheet.WorkerSupportsCancellation = false;
            bgWorkerSaveDataSheet.DoWork += BgWorkerSaveDataSheet_DoWork;
            bgWorkerSaveDataSheet.RunWorkerCompleted += BgWorkerSaveDataSheet_RunWorkerCompleted;

            // The panel uses MainForm's own settings instance rather than creating one.
            userSettings = mainForm.userSettings;
        }

        /// <summary>
        /// Explicit save command. It passes true, so when a file of the same name already exists, a
        /// numbered copy is written instead of nothing.
        /// </summary>
        private void TreeViewService_OnSaveDatasheet(object sender, TreeNode treeNode)
        {
            if (treeNode is not DBHysteresisModuleTreeNode)
                return;

            SaveDatasheet(true, treeNode);
        }

        /// <summary>
        /// Queues one save job and starts the worker only when that job is the sole entry and the
        /// worker is idle; otherwise RunWorkerCompleted starts it later. Example with three quick
        /// saves: the first is dequeued at once, the second waits because the worker is busy, the
        /// third raises Count to 2, and each completion dequeues one more.
        /// </summary>
        private void SaveDatasheet(bool create_new_if_exist, TreeNode treeNode)
        { //create_new_if_exist: keine Feedback-Meldungen im sich gerade aktualisierenden Web-Browser

            // Daten, die den Thread bestimmen:
            // - Argument: Name des neuen Elements
            // - Argument: Änderungsdatum des Mess-Elements
            // - Argument: Inhalt des Datenblatts

            List<object> argument = new();
            // DoWork reads the four items back by position, so their order and types (bool,
            // string, DateTime, string) must stay in step with it.
            argument.Add(create_new_if_exist);
            argument.Add(treeNode.Text);
            // The change date becomes the prefix of the file name; treeNode must be a BaseTreeNode
            // for this cast to give a value.
            argument.Add((treeNode as BaseTreeNode).ChangeDate);
            argument.Add(datasheetContent);

            DatasheetQueue.Enqueue(argument);

            // Count == 1 means the queue held nothing before this job. IsBusy guards against
            // starting a worker that is still running, which RunWorkerAsync would reject with an
            // exception.
            if (DatasheetQueue.Count == 1 && !bgWorkerSaveDataSheet.IsBusy)
            {
                bgWorkerSaveDataSheet.RunWorkerAsync(DatasheetQueue.Dequeue());
            }
        }

        /// <summary>
        /// Runs on the UI thread after a job ends. The worker is already idle at this point, so it
        /// can be restarted with the next job.
        /// </summary>
        private void BgWorkerSaveDataSheet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in DoWork arrives here as e.Error. Its message is posted, and
            // the rest of the queue is still processed.
            if (e.Error != null)
            {
                var ms = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                ms?.Add(enumMessageTypes.ERROR, e.Error.Message, "", "");
            }

            if (DatasheetQueue.Count > 0)
            {
                bgWorkerSaveDataSheet.RunWorkerAsync(DatasheetQueue.Dequeue());
            }
        }

        /// <summary>
        /// Runs on a pool thread with one job from the queue. It reloads settings, makes sure the
        /// folder exists, picks a free or skipped file name and writes the datasheet in the
        /// configured format.
        /// </summary>
        private void BgWorkerSaveDataSheet_DoWork(object sender, DoWorkEventArgs e)
        {
            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (treeViewService == null)
                return;

            // Unpacks the job in the same order SaveDatasheet added the items.
            List<object> argument = e.Argument as List<object>;
            bool create_new_if_exist = (bool)argument[0];
            string SelectedTreeNode_Text = (string)argument[1];
            DateTime SelectedTreeNode_ChangeDate = (DateTime)argument[2];
            // This local shadows the field, so the job writes the HTML captured when it was
            // queued, not the HTML of a later build.
            string datasheetContent = (string)argument[3];

            // Download settings user settings from memory
            userSettings.LoadData();

            // The folder setting is read fresh for each job.
            string DatasheetPath = userSettings["DatasheetPath"].ToString();

            // bei Erstverwendung von Datenblatt mit MagHyst erstelle Verzeichnis
            if (!Directory.Exists(DatasheetPath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(DatasheetPath);
            }
            // bei Erstverwendung von Datenblatt wähle HTML-Format
            string ds_format = ".html";
            // Without a stored format the file is written as HTML. A stored value is used verbatim
            // as the extension, dot included, and only ".html" and ".pdf" reach a writer below.
            if (userSettings["DatasheetFormat"] != null)
            {
                ds_format = userSettings["DatasheetFormat"].ToString(); // neues Datenblatt im zuletzt genutzen Format
            }

            // Dateireferenz
            string ds_filename = DatasheetPath + "\\" + SelectedTreeNode_ChangeDate.ToString("yyyyMMdd_HHmmss") + "_" + SelectedTreeNode_Text;
            // Counter for the name suffix. The base name is the folder, the change date formatted
            // yyyyMMdd_HHmmss, an underscore and the node text.
            int i = 0;
            dataSheetName = ds_filename;
            // When create_new_if_exist is true, the names " (1)", " (2)" and so on are tried until
            // one is free. For example, with "X.html" and "X (1).html" present, i ends at 2 and "X
            // (2).html" is written. When it is false, the job ends without writing, so auto-saving
            // on reselecting a node does not pile up copies.
            while (File.Exists(dataSheetName + ds_format))
            {
                if (create_new_if_exist)
                {
                    i++;
                    dataSheetName = ds_filename + " (" + i.ToString() + ")";
                }
                else
                {
                    return;
                }
            }

            // Datenblatt erstellen
            switch (ds_format)
            {
                // The HTML text is written unchanged.
                case ".html":
                    File.WriteAllText(dataSheetName + ds_format, datasheetContent);
                    break;
                // SelectPdf renders the same HTML into a PDF with top and bottom margins of 20 and
                // images kept whole across page breaks. The document is closed after saving.
                case ".pdf":
                    HtmlToPdf HTML2PDFConverter = new HtmlToPdf();
                    HTML2PDFConverter.Options.KeepImagesTogether = true;
                    HTML2PDFConverter.Options.MarginTop = 20;
                    HTML2PDFConverter.Options.MarginBottom = 20;
                    PdfDocument pdfDoc = HTML2PDFConverter.ConvertHtmlString(datasheetContent);
                    pdfDoc.Save(dataSheetName + ds_format);
                    pdfDoc.Close();
                    break;
            }
        }

        /// <summary>
        /// Copies the module parameters only for nodes that are both BaseTreeNode and
        /// hysteresis-module nodes, passing the fixed text "HysteresisModule" to DataBase.
        /// </summary>
        private void TreeViewService_OnCopyParameters(object sender, TreeNode treeNode)
        {
            BaseTreeNode baseTreeNode = treeNode as BaseTreeNode;

            if (baseTreeNode == null || treeNode is not DBHysteresisModuleTreeNode)
                return;

            DataBase.CopyParametersFromDatabaseToClipboard(baseTreeNode, "HysteresisModule");
        }

        /// <summary>
        /// The type check looks at the service's current selection, while the node passed in is the
        /// one that gets exported.
        /// </summary>
        private void TreeViewService_OnExportData(object sender, TreeNode treeNode)
        {
            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (treeViewService.Selected is not DBHysteresisModuleTreeNode)
                return;

            BaseTreeNode baseTreeNode = treeNode as BaseTreeNode;

            // Download settings user settings from memory
            userSettings.LoadData();

            // An ASCII format setting of "multicolumn" or "se" passes true to ExportASCIIData, and
            // any other value passes false. The setting must exist, because ToString is called on
            // it directly.
            if (userSettings["AsciiFormatSelect"].ToString() == "multicolumn" || userSettings["AsciiFormatSelect"].ToString() == "se")
                DataBase.ExportASCIIData(baseTreeNode, true);
            else
                DataBase.ExportASCIIData(baseTreeNode, false);
        }

        /// <summary>
        /// Uses the same selection gate as the data export, then exports the passed node as XML.
        /// </summary>
        private void TreeViewService_OnExportXML(object sender, TreeNode treeNode)
        {
            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (treeViewService.Selected is not DBHysteresisModuleTreeNode)
                return;

            BaseTreeNode baseTreeNode = treeNode as BaseTreeNode;
            DataBase.ExportXMLData(baseTreeNode);
        }

        /// <summary>
        /// Paste only proceeds when the clipboard holds a MeasuringClipboardObject, stored under
        /// its full type name, whose source is a hysteresis-module node. The target node itself is
        /// not type-checked here.
        /// </summary>
        private void TreeViewService_OnPaste(object sender, TreeNode treeNode)
        {
            IDataObject objData = Clipboard.GetDataObject();
            string format = typeof(MeasuringClipboardObject).FullName;

            if (!objData.GetDataPresent(format))
            {
                // Shown when the clipboard holds no object of that format.
                MessageBox.Show(LocalText.getLocalString("String1"));
                return;
            }

            //Aus der Zwischenablage das Objekt holen.
            MeasuringClipboardObject data = Clipboard.GetData(format) as MeasuringClipboardObject;

            // A source from any other module is ignored without a message.
            if (data.SourceTreeNode == null || data.SourceTreeNode is not DBHysteresisModuleTreeNode)
            {
                return;
            }

            DataBase.PasteMeasuringFromClipboard(treeNode, "HysteresisModule");
        }

        /// <summary>
        /// Copies the whole measurement to the clipboard, only for hysteresis-module nodes.
        /// </summary>
        private void TreeViewService_OnCopy(object sender, TreeNode treeNode)
        {
            BaseTreeNode baseTreeNode = treeNode as BaseTreeNode;

            if (baseTreeNode == null || treeNode is not DBHysteresisModuleTreeNode)
                return;

            DataBase.CopyMeasuringFromDatabaseToClipboard(baseTreeNode, "HysteresisModule");
        }

        /// <summary>
        /// Acts on the browser created by the last build; the dialog prints whatever document that
        /// browser holds.
        /// </summary>
        private void TreeViewService_OnPrint(object sender, TreeNode treeNode)
        {
            if (treeNode == null || treeNode is not DBHysteresisModuleTreeNode)
                return;

            webBrowser1.ShowPrintDialog();
        }

        /// <summary>
        /// Page setup applies to printing from that same browser.
        /// </summary>
        private void TreeViewService_OnPageSetup(object sender, TreeNode treeNode)
        {
            if (treeNode == null || treeNode is not DBHysteresisModuleTreeNode)
                return;

            webBrowser1.ShowPageSetupDialog();
        }

        /// <summary>
        /// Previews the document currently held by the browser.
        /// </summary>
        private void TreeViewService_OnPrintPreview(object sender, TreeNode treeNode)
        {
            if (treeNode == null || treeNode is not DBHysteresisModuleTreeNode)
                return;

            webBrowser1.ShowPrintPreviewDialog();
        }

        /// <summary>
        /// Rebuilds the view for a newly selected hysteresis-module node, although the build reads
        /// the service's selection rather than the passed node. A node without child nodes gets an
        /// information message and no save. Otherwise auto-save runs with false, so an existing
        /// file is left alone.
        /// </summary>
        private void TreeViewService_OnSelectionChanged(object sender, TreeNode treeNode)
        {
            if (treeNode == null || treeNode is not DBHysteresisModuleTreeNode)
                return;

            // Runs before the child check, so the browser is replaced even for a node without
            // children; in that case BuildDataSheet returns "" and the view is empty.
            BuildDatasheetContent();

            if (treeNode.Nodes.Count == 0)
            {
                IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                if (messageService != null)
                    messageService.Add(enumMessageTypes.Information, LocalText.getLocalString("String10"), "", "");
                return;
            }

            // Download settings user settings from memory
            userSettings.LoadData();

            // Datasheet automatically save 
            if (Convert.ToBoolean(userSettings["DatasheetAutoSave"].ToString()))
            {
                // Auto-save requires the setting text to parse as a boolean ("True" or "False" in
                // any case). Passing false keeps an existing file instead of writing a numbered
                // copy.
                SaveDatasheet(false, treeNode);
            }
        }

        /// <summary>
        /// Reloads settings, applies the language, builds the HTML and swaps in a new browser that
        /// shows it. The culture must be set before the build, because numbers are formatted and
        /// parsed with the current culture there.
        /// </summary>
        private void BuildDatasheetContent()
        {
            // Download settings user settings from memory
            userSettings.LoadData();
            Thread.CurrentThread.CurrentCulture = new CultureInfo(userSettings["Language"].ToString());
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(userSettings["Language"].ToString());

            datasheetContent = BuildDataSheet();

            // Ends the waiting indicator once the HTML exists.
            IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
            if (statusbarService is not null)
                statusbarService.WaitingBarEndWaiting();

            // The old browser is disposed before a new one replaces it; on the first call the
            // field is null and nothing happens.
            webBrowser1?.Dispose();
            // Navigation, drag-and-drop, the context menu and shortcuts are turned off, so the
            // view only shows the HTML it is given.
            webBrowser1 = new()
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
                WebBrowserShortcutsEnabled = false
            };

            // Removes every child control, including the disposed browser, before adding the new
            // one.
            Controls.Clear();
            Controls.Add(webBrowser1);

            // The string is loaded as the browser's document, which the print dialogs use later.
            webBrowser1.DocumentText = datasheetContent;
            webBrowser1.Refresh();

            this.webBrowser1.Show();
        }

        /// <summary>
        /// Builds the full datasheet HTML for the selected node. It returns "" when the service is
        /// missing, when the node has no children, or when the node's query does not yield exactly
        /// one row; in the last case it also posts an error. It fills the common template, then
        /// fills the module template with database values, post-measurement overrides and computed
        /// geometry, hides unused sections and appends one image block per characteristic. A
        /// section is hidden by rewriting its closed marker comment into one without the closing
        /// arrow, which leaves the comment open until the template's next closing sequence.
        /// </summary>
        private string BuildDataSheet()
        {
            // use to determine templates
            string sqlQuery;
            DataSet dataSet;

            // get treenode
            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (treeViewService == null)
                return "";
            // Uses the service's current selection, not a node passed by the caller.
            TreeNode treeNode = treeViewService.Selected;
            if (treeNode.Nodes.Count == 0)
                return "";
            // open database
            SqlConnection connection = new(DataBase.ConnectionString);

            // Get Datasheet Data
            sqlQuery = (treeNode as BaseTreeNode).SqlQuery;
            // The node supplies its own SQL. Fill opens and closes the connection itself when the
            // connection is closed.
            SqlDataAdapter adapter = new(sqlQuery, connection);
            dataSet = new DataSet();
            adapter.Fill(dataSet);

            // DBName stays "" unless one of the branches below sets it.
            string DBName = "";
            if (!Convert.ToBoolean(userSettings["showCompleteDBPath"].ToString()))
            {
                // Only the last path segment is kept, so "a\b\c.mdf" or "a/b/c.mdf" becomes
                // "c.mdf". A path without a separator leaves DBName empty.
                string[] DBNameSplitted = DataBase.GetDatabaseFilePathFromConnectionString().Split('\\', '/');
                if (DBNameSplitted.Length > 1)
                {
                    DBName = DBNameSplitted[DBNameSplitted.Length - 1];
                }
            }
            else
            {
                // The full path is used when the setting is true.
                DBName = DataBase.GetDatabaseFilePathFromConnectionString();
            }

            // Exactly one row is expected; any other count skips to the error message at the end.
            if (dataSet.Tables[0].Rows.Count == 1) //charakteristics
            {
                DataRow dataRow = dataSet.Tables[0].Rows[0];

                //Datenblatt Template_Common
                string datasheetHTML = Resources.DatasheetTemplate;          //Allgemeines Template für Datenblätter

                // The common template is filled first: the page title, default CSS, user CSS and
                // header are substituted before the module section.
                datasheetHTML = datasheetHTML.Replace("<!-- Pagetitle -->", LocalText.getLocalString("String9"));

                //Default CSS Style: Text, Layout, etc.
                datasheetHTML = datasheetHTML.Replace("<!-- cssData -->", "<style type=\"text/css\">" + Resources.DatasheetStyle + "</style>");

                //User CSS Style: Text, Layout, etc.
                string cssUserDatasheetFile = System.Environment.GetEnvironmentVariable("APPDATA") + "\\MagHyst modular\\datasheet.css";
                // When the user file is absent, an empty style element is inserted.
                string cssUserDatasheetHTML = "";
                if (File.Exists(cssUserDatasheetFile))
                {
                    cssUserDatasheetHTML = File.ReadAllText(cssUserDatasheetFile);
                }
                datasheetHTML = datasheetHTML.Replace("<!-- cssData_user -->", "<style type=\"text/css\">" + cssUserDatasheetHTML + "</style>");


                //Kopf mit Firmendaten
                string headerHTML;
                // A user header file replaces the default header completely, and its image sources
                // are inlined below.
                string userDatasheetHeadFile = System.Environment.GetEnvironmentVariable("APPDATA") + "\\MagHyst modular\\datasheet_header.html";
                if (File.Exists(userDatasheetHeadFile))
                {
                    String header_substring;
                    headerHTML = "<div id=\"header\">" + File.ReadAllText(userDatasheetHeadFile) + "</div>";

                    // Captures the src value: an optional quote, then characters up to a quote,
                    // space or closing bracket, which must be followed by a space or a quote. For
                    // example, an img tag with src="logo.png" followed by further attributes
                    // yields logo.png, but an unquoted src that ends directly at the closing
                    // bracket is not matched.
                    String pattern = @"<img[^>]*?src\s*=\s*[""']?([^'"" >]+?)[ '""][^>]*?>";
                    RegExp.MatchCollection matches = RegExp.Regex.Matches(headerHTML, pattern, RegExp.RegexOptions.IgnoreCase | RegExp.RegexOptions.Singleline);
                    foreach (RegExp.Match match in matches)
                    {
                        header_substring = match.Groups[1].Value;
                        string datasheetFilesPath = "\\MagHyst modular";
                        // Each src is resolved relative to APPDATA\MagHyst modular; references to
                        // files that do not exist there are left untouched.
                        if (File.Exists(System.Environment.GetEnvironmentVariable("APPDATA") + datasheetFilesPath + @"\" + header_substring))
                        {
                            string imagestring = Convert.ToBase64String(File.ReadAllBytes(System.Environment.GetEnvironmentVariable("APPDATA") + datasheetFilesPath + @"\" + header_substring));
                            // Only names ending exactly in ".png" or ".jpg" become data URIs.
                            // EndsWith is case-sensitive, so "LOGO.PNG" stays a file reference.
                            // Replace swaps every occurrence of the src text in the header.
                            if (header_substring.EndsWith(".png"))
                            {
                                headerHTML = headerHTML.Replace(header_substring, @"data:image/png;base64, " + imagestring);
                            }
                            else if (header_substring.EndsWith(".jpg"))
                            {
                                headerHTML = headerHTML.Replace(header_substring, @"data:image/jpg;base64, " + imagestring);
                            }
                        }
                    }
                }
                else
                { //Standardkopf mit Firmendaten
                    // Default header: a user logo named datasheet_logo.png is tried before .jpg,
                    // and the built-in image is the fallback.
                    headerHTML = Resources.CompanyHeader;
                    string userDatasheetLogoFile = System.Environment.GetEnvironmentVariable("APPDATA") + "\\MagHyst modular\\datasheet_logo";
                    if (File.Exists(userDatasheetLogoFile + ".png"))
                    {
                        headerHTML = headerHTML.Replace("<!-- header_image -->", @"<img src=""data:image/png;base64, " + Convert.ToBase64String(File.ReadAllBytes(userDatasheetLogoFile + ".png")) + @""" />");
                    }
                    else if (File.Exists(userDatasheetLogoFile + ".jpg"))
                    {
                        headerHTML = headerHTML.Replace("<!-- header_image -->", @"<img src=""data:image/jpg;base64, " + Convert.ToBase64String(File.ReadAllBytes(userDatasheetLogoFile + ".jpg")) + @""" />");
                    }
                    else
                    { //Absturzsicher, falls Bild aus irgendwelchen Gründen weg sein sollte
                        // The built-in image is encoded to PNG in memory and inlined.
                        System.IO.MemoryStream memoryStream = new();
                        Resources.maghyst_modular.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                        headerHTML = headerHTML.Replace("<!-- header_image -->", @"<img src=""data:image/png;base64, " + Convert.ToBase64String(memoryStream.GetBuffer()) + @""" />");
                    }
                }
                datasheetHTML = datasheetHTML.Replace("<!-- CompanyHeader -->", headerHTML);


                //Datenblatt Hysterese-Modul
                string ds_HysteresisModule;
                // Daten-Template lokalisiert laden
                if (userSettings["Language"].ToString() == "de-DE")
                {
                    // Only the exact value "de-DE" selects the German module template; any other
                    // language gets the English one.
                    ds_HysteresisModule = Resources.DataSheetHysteresis_de;
                }
                else
                {
                    ds_HysteresisModule = Resources.DataSheetHysteresis_en;
                }

                //Datenblatt Eigenschaften
                string ds_characteristics = Resources.DataSheetCharts;

                // Prüfe, ob Parameter postactive geändert worden sind
                Dictionary<string, string> dsChanges = new Dictionary<string, string>();
                // Overrides exist only when the column is present and its value is not DBNull.
                if (dataRow.Table.Columns.Contains("postMeasurementParameterChange") && dataRow["postMeasurementParameterChange"] != DBNull.Value)
                {
                    // Maps the short keys in the change text to the column names used as
                    // placeholders. Keys mapped to "" land under an empty key that none of the
                    // lists below ever looks up.
                    Dictionary<string, string> parMap = new Dictionary<string, string>
                    {
                        { "WP", "PrimaryWindingCount" },
                        { "I_max", "MaxMeasuringCurrent" },
                        { "I_min", "MinMeasuringCurrent" },
                        { "WS", "SecondaryWindingCount" },
                        { "da", "OuterDiameter" },
                        { "di", "InnerDiameter" },
                        { "h", "HeightOrLength" },
                        { "Uind", "InductiveVoltage" },
                        { "dt", "SamplingInterval" },
                        { "hall", "HallCoefficient" },
                        { "bb_U", "CustomBridgeBalanceCurrent" },
                        { "timeout", "MeasurementTimeout" },
                        { "bb_t", "BridgeBalancingDelay" },
                        { "bb_sample1", "" },
                        { "bb_sample2", "" },
                        { "stray", "StrayFieldCoefficient" },
                        { "coil_windings", "" },
                        { "U_nom", "NominalVoltage" },
                        { "addChannels", "addChannels" }
                    };
                    // The text holds "key:value" pairs separated by '|'. For example,
                    // "WP:200|da:0.05" gives PrimaryWindingCount = "200" and OuterDiameter =
                    // "0.05". Unknown keys, pairs without ':' and repeated targets throw inside
                    // the try and are dropped, so the first value for a target wins. Both sample
                    // keys map to "", so the second one is dropped. A second ':' and anything
                    // after it are ignored.
                    string[] dsChangesArray = dataRow["postMeasurementParameterChange"].ToString().Split('|');
                    foreach (string change in dsChangesArray)
                    {
                        string[] par = change.Split(':');
                        try
                        {
                            dsChanges.Add(parMap[par[0]], par[1]);
                        }
                        catch (Exception)
                        { }
                    }
                }

                // Prozeduren für die Namensersetzung
                List<string> parameter = new List<string>();

                // Namensersetzung ganzzahliger Variablen
                parameter.Add("PrimaryWindingCount");
                parameter.Add("SecondaryWindingCount");
                parameter.Add("MaxRelativePermeability");
                parameter.Add("FieldStrengthMyMax");
                parameter.Add("MaxFieldStrength");
                // Placeholders are "db.HysteresisModule." followed by the column name. An override
                // is shown with up to three decimals, while a stored value is rounded to a whole
                // number. A stored value that is not a Single, DBNull included, throws
                // InvalidCastException; the catch then opens that quantity's Beginn marker, which
                // hides the following block while the placeholder stays inside the comment.
                foreach (string par in parameter)
                {
                    try
                    {
                        ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, dsChanges.ContainsKey(par) ? Convert.ToDouble(dsChanges[par]).ToString("0.###") : ((Single)dataRow[par]).ToString("0"));
                    }
                    // nicht für Brückenschaltung
                    catch (InvalidCastException)
                    {
                        ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn " + par + " -->", "<!-- Beginn " + par);
                    }
                }

                // Namensersetzung gleitkommazahliger Variablen: Festkommastellen auf 2
                parameter.Clear();
                parameter.Add("RemanenceFluxDensity");
                parameter.Add("CoerciveFieldStrength");
                parameter.Add("MaxFluxDensity");
                parameter.Add("MaxMagneticPolarisation");

                // These quantities are shown as magnitudes. For example, a stored -0.456 appears
                // as "0.46", and an override of "-0.4567" appears as "0.457".
                foreach (string par in parameter)
                {
                    try
                    {
                        ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, dsChanges.ContainsKey(par) ? Math.Abs(Convert.ToDouble(dsChanges[par])).ToString("0.###") : (Math.Abs((Single)dataRow[par]).ToString("0.##")));
                    }
                    // nicht für Brückenschaltung
                    catch (InvalidCastException)
                    {
                        ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn " + par + " -->", "<!-- Beginn " + par);
                    }
                }

                // Namensersetzung der sonstigen Messgrößen: alles mit 3 Nachkommastellen
                parameter.Clear();
                parameter.Add("InductiveVoltage");
                parameter.Add("MinMeasuringCurrent");
                parameter.Add("MaxMeasuringCurrent");
                parameter.Add("HallCoefficient");
                parameter.Add("StrayFieldCoefficient");
                parameter.Add("MeasurementTimeout");
                parameter.Add("BridgeBalancingDelay");
                parameter.Add("CustomBridgeBalanceCurrent");

                // The remaining measured quantities keep their sign and show up to three decimals,
                // whether they come from an override or from the database. A failed cast hides
                // their block in the same way as above.
                foreach (string par in parameter)
                {
                    try
                    {
                        ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, dsChanges.ContainsKey(par) ? Convert.ToDouble(dsChanges[par]).ToString("0.###") : ((Single)dataRow[par]).ToString("0.###"));
                    }
                    // nicht codiert
                    catch (InvalidCastException)
                    {
                        ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn " + par + " -->", "<!-- Beginn " + par);
                    }
                }

                // The list is emptied here and refilled with the geometry and timing names below.
                parameter.Clear();

                // Namensersetzung des Anzeigetyps und Auswahl, welcher Anzeigeinhalt des High-Speed Brückenabgleich angezeigt werden soll
                ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule.Display", dataRow["Display"].ToString());
                // A feedback switch of "0" fills the R_ placeholders, both the German and the
                // English names, with voltage texts, and "3" fills them with current texts. Any
                // other value opens the bridge-balancing marker and hides that section.
                if (dataRow["BridgeBalancingFeedbackSwitch"].ToString() == "0")
                {
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_groesse", "Spannung");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_zeichen", @"U<sub>R</sub>");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_einheit", "V");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_parameter", "Voltage");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_sign", @"U<sub>R</sub>");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_unit", "V");
                }
                else if (dataRow["BridgeBalancingFeedbackSwitch"].ToString() == "3")
                {
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_groesse", "Strom");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_zeichen", @"I<sub>R</sub>");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_einheit", "A");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_parameter", "Current");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_sign", @"I<sub>R</sub>");
                    ds_HysteresisModule = ds_HysteresisModule.Replace("R_unit", "A");
                }
                else
                {
                    ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Brückenabgleich -->", "<!-- Brückenabgleich");
                }

                // Namensersetzung der Geometriegrößen: alles mit 3 Nachkommastellen tIM in mm(^2), Eisengütemessung in mOhm
                parameter.Add("OuterDiameter");
                parameter.Add("InnerDiameter");
                parameter.Add("HeightOrLength");

                parameter.Add("IronTrackLength");
                parameter.Add("IronCrossSectionArea");

                parameter.Add("SamplingInterval");
                parameter.Add("MeasureTime");
                parameter.Add("MeasuredResistance");

                foreach (string par in parameter)
                {
                    // The factor defaults to 1. The default case sets 1000 for the diameters,
                    // height, sampling interval and measure time; the area uses 1000000, the track
                    // length 1000, and the resistance keeps 1.
                    double factorm2mm = 1; //keine Umrechnung
                    switch (par)
                    {
                        // For types 2 to 4 the area is written here with one decimal, and the
                        // shared step afterwards finds nothing left to replace. For connection
                        // types without a case, including 1, the shared step formats the stored
                        // value times 1000000 with up to three decimals.
                        case "IronCrossSectionArea":
                            factorm2mm = 1000000; //Umrechnung von m nach mm^2
                            try
                            {
                                short choseConnection = Convert.ToInt16(dataRow["ChoseConnection"].ToString());
                                switch (choseConnection)
                                {
                                    // Example with overrides da 0.05, di 0.03 and h 0.01: (0.05 -
                                    // 0.03) / 2 * 0.01 = 0.0001 m², which times 1000000 is shown
                                    // as "100". Without any override, the stored area is used
                                    // instead.
                                    case 2:
                                        // Ringkern: (Außendurchmesser - Innendurchmesser)/2 * Höhe
                                        if (dsChanges.ContainsKey("OuterDiameter") || dsChanges.ContainsKey("InnerDiameter") || dsChanges.ContainsKey("HeightOrLength"))
                                        {
                                            double da = dsChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(dsChanges["OuterDiameter"]) : (Single)dataRow["OuterDiameter"];
                                            double di = dsChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(dsChanges["InnerDiameter"]) : (Single)dataRow["InnerDiameter"];
                                            double h = dsChanges.ContainsKey("HeightOrLength") ? Convert.ToDouble(dsChanges["HeightOrLength"]) : (Single)dataRow["HeightOrLength"];
                                            double A_Fe = ((da - di) / 2) * h;
                                            ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, (A_Fe * factorm2mm).ToString("0.#"));
                                        }
                                        else
                                        {
                                            ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, (((Single)dataRow[par]) * factorm2mm).ToString("0.#"));
                                        }
                                        break;
                                    // The constant equals π/4. For example, da 0.01 and di 0 give
                                    // about 0.0000785 m², shown as "78.5". A height override on
                                    // its own does not trigger a recompute for this type.
                                    case 3:
                                        // Stabkern: PI/4 * Außendurchmesser^2 - PI/4 * Innendurchmesser^2 
                                        if (dsChanges.ContainsKey("OuterDiameter") || dsChanges.ContainsKey("InnerDiameter"))
                                        {
                                            double da = dsChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(dsChanges["OuterDiameter"]) : (Single)dataRow["OuterDiameter"];
                                            double di = dsChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(dsChanges["InnerDiameter"]) : (Single)dataRow["InnerDiameter"];
                                            double A_Fe = 0.7853981633974483 * Math.Pow(da, 2) - 0.7853981633974483 * Math.Pow(di, 2);
                                            ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, (A_Fe * factorm2mm).ToString("0.#"));
                                        }
                                        else
                                        {
                                            ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, (((Single)dataRow[par]) * factorm2mm).ToString("0.#"));
                                        }
                                        break;
                                    // The outer and inner diameter columns serve as the two sides.
                                    // For example, 0.02 × 0.01 = 0.0002 m², shown as "200".
                                    case 4:
                                        // Joch: Breite * Höhe
                                        if (dsChanges.ContainsKey("OuterDiameter") || dsChanges.ContainsKey("InnerDiameter"))
                                        {
                                            double da = dsChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(dsChanges["OuterDiameter"]) : (Single)dataRow["OuterDiameter"];
                                            double di = dsChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(dsChanges["InnerDiameter"]) : (Single)dataRow["InnerDiameter"];
                                            double A_Fe = da * di;
                                            ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, (A_Fe * factorm2mm).ToString("0.#"));
                                        }
                                        else
                                        {
                                            ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, (((Single)dataRow[par]) * factorm2mm).ToString("0.#"));
                                        }
                                        break;
                                }
                            }
                            catch (InvalidCastException)
                            {
                                // A value that is not a Single empties the area placeholder
                                // instead of hiding a block.
                                ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, "");
                            }
                            break;
                        // Only connection type 2 computes the length here; other types leave the
                        // placeholder to the shared step with factor 1000.
                        case "IronTrackLength":
                            factorm2mm = 1000; //Umrechnung von m nach mm
                            try
                            {
                                short choseConnection = Convert.ToInt16(dataRow["ChoseConnection"].ToString());
                                if (choseConnection == 2)
                                {
                                    // Ringkern: (Außendurchmesser - (Außendurchmesser - Innendurchmesser) / 2) * 3.141592653589793
                                    if (dsChanges.ContainsKey("OuterDiameter") || dsChanges.ContainsKey("InnerDiameter"))
                                    {
                                        double da = dsChanges.ContainsKey("OuterDiameter") ? Convert.ToDouble(dsChanges["OuterDiameter"]) : (Single)dataRow["OuterDiameter"];
                                        double di = dsChanges.ContainsKey("InnerDiameter") ? Convert.ToDouble(dsChanges["InnerDiameter"]) : (Single)dataRow["InnerDiameter"];
                                        // Mean diameter times π. For example, da 0.05 and di 0.03
                                        // give (0.05 - 0.01) × π ≈ 0.1257 m, shown as "125.7".
                                        double l_Fe = (da - ((da - di) / 2)) * Math.PI;
                                        ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, (l_Fe * factorm2mm).ToString("0.#"));
                                    }
                                    else
                                    {
                                        ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, (((Single)dataRow[par]) * factorm2mm).ToString("0.#"));
                                    }
                                }
                            }
                            // kein Ringkern nicht codiert
                            catch (InvalidCastException)
                            {
                                ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, "");
                            }
                            break;
                        case "MeasuredResistance":
                            try
                            {
                                // The unit placeholder is replaced before the value placeholder,
                                // because the value's placeholder is a prefix of the unit's and
                                // would otherwise break it. Stored values below 1 are shown in
                                // mOhm, so 0.25 becomes "250". Values of 1 or more keep Ohm, and
                                // the shared step writes them with factor 1, so 2.5 appears as
                                // "2.5".
                                if (((Single)dataRow[par]) < 1)
                                {
                                    ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par + "Unit", "mOhm");
                                    ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, dsChanges.ContainsKey(par) ? (Convert.ToDouble(dsChanges[par]) * factorm2mm).ToString("0.###") : (((Single)dataRow[par]) * 1000).ToString("0"));
                                }
                                else
                                {
                                    ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par + "Unit", "Ohm");
                                }
                            }
                            catch (InvalidCastException)
                            {
                                // On a cast failure, both the unit placeholder and the value
                                // placeholder are emptied.
                                ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par + "Unit", "");
                                ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, "");
                            }
                            break;
                        default:
                            factorm2mm = 1000; //Umrechnung von m nach mm
                            break;
                    }
                    try
                    {
                        // Shared step: the override or stored value times the factor, shown with
                        // up to three decimals. For example, a stored OuterDiameter of 0.05 m
                        // becomes "50". A failed cast empties the placeholder rather than hiding a
                        // block.
                        ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, dsChanges.ContainsKey(par) ? (Convert.ToDouble(dsChanges[par]) * factorm2mm).ToString("0.###") : (((Single)dataRow[par]) * factorm2mm).ToString("0.###"));
                    }
                    // nicht codiert
                    catch (InvalidCastException)
                    {
                        ds_HysteresisModule = ds_HysteresisModule.Replace("db.HysteresisModule." + par, "");
                    }


                }

                //Korrekturen je nach Anschluss
                try
                {
                    // Hides sections and fills the measured-object label according to the
                    // connection type. Any exception, including an unparsable ChoseConnection, is
                    // swallowed, and types without a case leave the template unchanged.
                    switch (Convert.ToInt16(dataRow["ChoseConnection"].ToString()))
                    {
                        // Type 1 hides the geometry, winding and material parameters. Markers that
                        // were already opened earlier no longer match, so repeating them here has
                        // no effect.
                        case 1:
                            // Integrand Rohr: Geometrie- und Materialparameter ausblenden
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Geometrie, Windungszahl -->", "<!-- Geometrie, Windungszahl");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Materialparameter -->", "<!-- Materialparameter");

                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn HeightOrLength -->", "<!-- Beginn HeightOrLength");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn IronTrackLength -->", "<!-- Beginn IronTrackLength");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn IronCrossSectionArea -->", "<!-- Beginn IronCrossSectionArea");

                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn PrimaryWindingCount -->", "<!-- Beginn PrimaryWindingCount");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn SecondaryWindingCount -->", "<!-- Beginn SecondaryWindingCount");

                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn HallCoefficient -->", "<!-- Beginn HallCoefficient");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn StrayFieldCoefficient -->", "<!-- Beginn StrayFieldCoefficient");

                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn RemanenceFluxDensity -->", "<!-- Beginn RemanenceFluxDensity");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn CoerciveFieldStrength -->", "<!-- Beginn CoerciveFieldStrength");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn MaxRelativePermeability -->", "<!-- Beginn MaxRelativePermeability");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn FieldStrengthMyMax -->", "<!-- Beginn FieldStrengthMyMax");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn MaxFieldStrength -->", "<!-- Beginn MaxFieldStrength");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn MaxFluxDensity -->", "<!-- Beginn MaxFluxDensity");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn MaxMagneticPolarisation -->", "<!-- Beginn MaxMagneticPolarisation");

                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Messobjekt -->", LocalText.getLocalString("String334"));
                            break;
                        // Types 2 to 4 hide the resistance section and the parameters that do not
                        // apply to that arrangement.
                        case 2:
                            // Ringkern
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Widerstand -->", "<!-- Widerstand");
                            // Normierungsparameter redundant
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn HallCoefficient -->", "<!-- Beginn HallCoefficient");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn StrayFieldCoefficient -->", "<!-- Beginn StrayFieldCoefficient");
                            // Normierungsparameter der Brückenschaltung redundant
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn CustomBridgeBalanceCurrent -->", "<!-- Beginn CustomBridgeBalanceCurrent");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn BridgeBalancingDelay -->", "<!-- Beginn BridgeBalancingDelay");

                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Messobjekt -->", LocalText.getLocalString("String335"));
                            break;
                        case 3:
                            // einzeln U-Kern
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Widerstand -->", "<!-- Widerstand");
                            // Normierungsparameter redundant
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn HeightOrLength -->", "<!-- Beginn HeightOrLength");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn IronTrackLength -->", "<!-- Beginn IronTrackLength");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn StrayFieldCoefficient -->", "<!-- Beginn StrayFieldCoefficient");
                            // Normierungsparameter der Brückenschaltung redundant
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn CustomBridgeBalanceCurrent -->", "<!-- Beginn CustomBridgeBalanceCurrent");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn BridgeBalancingDelay -->", "<!-- Beginn BridgeBalancingDelay");

                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Messobjekt -->", LocalText.getLocalString("String336"));
                            break;
                        case 4:
                            // Joch
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Widerstand -->", "<!-- Widerstand");
                            // Normierungsparameter der Brückenschaltung redundant
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn CustomBridgeBalanceCurrent -->", "<!-- Beginn CustomBridgeBalanceCurrent");
                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Beginn BridgeBalancingDelay -->", "<!-- Beginn BridgeBalancingDelay");

                            ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Messobjekt -->", LocalText.getLocalString("String337"));
                            break;
                    }
                }
                catch (Exception)
                { }


                //Metadata der Messreihe einfügen
                // zusätzlich angelegte Parameter: tabVariParMd
                sqlQuery = "SELECT parameter,value FROM Metadata WHERE measurement_guid = @guid ORDER BY parameter ASC";
                // Loads the metadata rows for the node's GUID, sorted by parameter name, with the
                // GUID passed as a query parameter.
                adapter = new SqlDataAdapter(sqlQuery, connection);
                adapter.SelectCommand.Parameters.AddWithValue("@guid", (treeNode as BaseTreeNode).DataBaseGUID.ToString());
                dataSet = new DataSet();
                adapter.Fill(dataSet);
                string metaData = "";
                // The placeholder is only replaced when rows exist. "Color" entries are left out,
                // so if every row is "Color" the placeholder becomes empty. Parameter names and
                // values are inserted into the table as they are.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        if (row.ItemArray[0].ToString() != "Color")
                            metaData = metaData + "<tr><td class=\"parameter\">" + row.ItemArray[0].ToString() + "</td><td class=\"value\">" + row.ItemArray[1].ToString() + "</td></tr>\n\t";
                    }

                    ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Metadata -->", metaData);
                }



                // Bottom information: the database name chosen above, the project name looked up
                // by Project_ID, and a localized method label.
                ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- DBName -->", DBName);
                ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- DBProject -->", DataBase.GetProjectNameForID(dataRow["Project_ID"].ToString()));
                ds_HysteresisModule = ds_HysteresisModule.Replace("<!-- Method -->", LocalText.getLocalString("String273"));

                //Charakteristika ermitteln
                String imageHTML = "";

                //Charakteristika in das Datenblatt einfügen
                sqlQuery = "SELECT * FROM Characteristic WHERE ModuleGUID = @guid AND PartOfDataSheet = 'TRUE' ORDER BY (CASE Display WHEN 'B(H)' THEN '1' WHEN 'Psi(i)' THEN '2'ELSE Display END) ASC";
                // Selects only characteristics flagged for the datasheet. B(H) sorts first and
                // Psi(i) second because the CASE maps them to '1' and '2'; the rest sort by their
                // Display text.
                adapter = new SqlDataAdapter(sqlQuery, connection);
                adapter.SelectCommand.Parameters.AddWithValue("@guid", (treeNode as BaseTreeNode).DataBaseGUID.ToString());
                dataSet = new DataSet();
                adapter.Fill(dataSet);
                // The connection is closed after the last query of this method.
                connection.Close();

                // One chart control is created per flagged row. The plot area sits 3% and 8% in
                // from the parent and covers 94% by 89% of it.
                foreach (DataRow characteristicDataRow in dataSet.Tables[0].Rows)
                {
                    ChartControl chartContol = new()
                    {
                        BackgroundColorFrom = Color.White,
                        BackgroundColorTo = Color.White,
                        Dock = DockStyle.None,
                        Location = new Point(0, 0),
                        Name = "chartControl1",
                        Size = new Size(690, 390),
                        TabIndex = 0
                    };
                    chartContol.Chart.Location = new Nevron.GraphicsCore.NPointL(new Nevron.GraphicsCore.NLength(3, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage), new Nevron.GraphicsCore.NLength(8, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage));
                    chartContol.Chart.Size = new Nevron.GraphicsCore.NSizeL(new Nevron.GraphicsCore.NLength(94, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage), new Nevron.GraphicsCore.NLength(89, Nevron.GraphicsCore.NRelativeUnit.ParentPercentage));
                    Nevron.GraphicsCore.NStandardFrameStyle frameStyle1 = chartContol.nChartControl.BackgroundStyle.FrameStyle as Nevron.GraphicsCore.NStandardFrameStyle;
                    frameStyle1.InnerBorderColor = Color.White;
                    chartContol.Refresh();


                    // A row produces images only when a child node's GUID matches its
                    // CharacteristicGUID; otherwise nothing is added for that row.
                    foreach (TreeNode node in treeNode.Nodes)
                    {
                        if ((node as BaseTreeNode).DataBaseGUID.ToString() == characteristicDataRow["CharacteristicGUID"].ToString())
                        {
                            CharacteristicManipulation characteristicManipulation = new(node, characteristicDataRow);
                            // Loads the computed series for that characteristic.
                            characteristicManipulation.LoadCalcCharacteristicFromDatabase(out SeriesCollection seriesCollection);

                            //x u. y-Daten sammeln
                            List<double> listX = new List<double>();
                            List<double> listY = new List<double>();

                            // The X and Y values of all series are appended in collection order to
                            // build one series, so the chart shows a single series.
                            foreach (Series series in seriesCollection)
                            {
                                listX.AddRange(series.X);
                                listY.AddRange(series.Y);
                            }

                            //alle Charakteristiken in eine packen
                            Series singleSeries = new Series();
                            singleSeries.SetData(listX, listY, "", "", "");

                            // set x- and y-axes title
                            SetCharacteristicsAxisTitle(characteristicDataRow);

                            // These fields are set by the SetCharacteristicsAxisTitle call just
                            // before, so that call must stay ahead of these lines.
                            singleSeries.XLabel = characteristicTitleX;
                            singleSeries.YLabel = characteristicTitleY;

                            //Kurve im Chart
                            chartContol.SeriesCollection.Add(singleSeries);

                            //Legende im Bild ausblenden
                            chartContol.Legend.Visible = false;

                            //Skalierung
                            chartContol.nChartControl.Charts[0].BoundsMode = Nevron.GraphicsCore.BoundsMode.Fit;

                            //move to front
                            chartContol.Legend.BringToFront();
                            chartContol.nChartControl.Charts[0].Refresh();

                            //Titel --> leer
                            chartContol.HeaderText = "";

                            //Bild.Png von Chart-Control erstellen
                            Bitmap bitmap = new Bitmap(690, 390, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                            // The bitmap is 690 × 390, the same size as the control, so the whole
                            // chart is captured.
                            chartContol.nChartControl.ImageExporter.RenderToBitmap(bitmap, false);
                            String imageFilename = Guid.NewGuid() + ".png";
                            byte[] imageBuffer;
                            // Encodes the rendered bitmap as PNG bytes.
                            using (System.IO.MemoryStream memoryStream = new())
                            {
                                bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                                imageBuffer = memoryStream.ToArray();
                            }
                            // Each image appends a fresh copy of the chart template. Earlier
                            // copies have already lost their placeholders, so these Replace calls
                            // only fill the new copy.
                            imageHTML += ds_characteristics;
                            imageHTML = imageHTML.Replace("db.characteristics1", @"<img src=""data:image/png;base64, " + Convert.ToBase64String(imageBuffer) + @""">");
                            imageHTML = imageHTML.Replace("db.Characteristic.Comment", characteristicDataRow["Comment"].ToString());
                            imageHTML = imageHTML.Replace("db.Characteristic.Title", characteristicDataRow["Display"].ToString());

                            //Achsen-Skalierung anpassen
                            if (characteristicDataRow["Display"].ToString() == LocalText.getLocalString("String11")) //B/H
                            {
                                chartContol.Chart.Axis(Nevron.Chart.StandardAxis.PrimaryX).View = new Nevron.Chart.NRangeAxisView(new Nevron.GraphicsCore.NRange1DD(-4000, 4000), true, true);

                                //nochmal als 2 Bild aufbereiten
                                chartContol.nChartControl.ImageExporter.RenderToBitmap(bitmap, false);
                                imageFilename = Guid.NewGuid() + ".png";
                                using (System.IO.MemoryStream memoryStream = new())
                                {
                                    bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                                    imageBuffer = memoryStream.ToArray();
                                }
                                imageHTML += ds_characteristics;
                                imageHTML = imageHTML.Replace("db.characteristics1", @"<img src=""data:image/png;base64, " + Convert.ToBase64String(imageBuffer) + @""">");
                                imageHTML = imageHTML.Replace("db.Characteristic.Comment", LocalText.getLocalString("String34"));
                                imageHTML = imageHTML.Replace("db.Characteristic.Title", characteristicDataRow["Display"].ToString());
                            }

                            // Disposed after its images have been taken.
                            chartContol.Dispose();
                        }
                    }
                }

                //Ablage
                ds_HysteresisModule = ds_HysteresisModule.Replace("db.Characteristic.ChangeDate", (treeNode as BaseTreeNode).ChangeDate.ToString());

                // The module section and the images go into the common template, and the executing
                // assembly's version is added.
                datasheetHTML = datasheetHTML.Replace("<!-- MainData -->", ds_HysteresisModule);
                datasheetHTML = datasheetHTML.Replace("<!-- ImageData -->", imageHTML);
                datasheetHTML = datasheetHTML.Replace("<!-- MagHystVersion -->", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                return (datasheetHTML);
            }
            // datasheet generation obsolete
            IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            if (messageService == null)
                return "";
            messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String8"), "", "");
            dataSet.Dispose();
            adapter.Dispose();
            return "";
        }

        /// <summary>
        /// Picks axis titles by comparing the Display text with localized characteristic names in a
        /// fixed order, where the first match wins. The equality checks are exact, while the
        /// StartsWith branches also accept titles followed by further text. Titles that match
        /// nothing fall back to the row's TitleX and TitleY columns.
        /// </summary>
        private void SetCharacteristicsAxisTitle(DataRow characteristicDataRow)
        {
            characteristicTitle = Convert.ToString(characteristicDataRow["Display"]);

            if (characteristicTitle == LocalText.getLocalString("String11")) //B(H)
            {
                characteristicTitleX = LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15");
                characteristicTitleY = LocalText.getLocalString("String16") + " in " + LocalText.getLocalString("String17");
            }
            else if (characteristicTitle == LocalText.getLocalString("String12")) //mue(H)
            {
                characteristicTitleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"); //"H in A/m"
                characteristicTitleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21"); //"mue in (Vs)/(Am)"
            }
            else if (characteristicTitle == LocalText.getLocalString("String13")) //mue(B)
            {
                characteristicTitleX = LocalText.getLocalString("String312") + " in " + LocalText.getLocalString("String19"); //"B in T"
                characteristicTitleY = LocalText.getLocalString("String311") + " in " + LocalText.getLocalString("String21"); //"mue in (Vs)/(Am)"
            }
            else if (characteristicTitle == LocalText.getLocalString("String22") //I(t)
                || characteristicTitle == LocalText.getLocalString("String23") //B(t)
                || characteristicTitle == LocalText.getLocalString("String24") //H(t) curve-wise calculated from current
                || characteristicTitle == LocalText.getLocalString("String24") + "c") //H(t) timewise interpolated from setpoint
            {
                // The four time curves share one label pair; the "c" variant of String24 is
                // matched as a separate title.
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //"t in s"
                characteristicTitleY = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28"); //"y in A bzw T bzw. A/m"
            }
            else if (characteristicTitle == LocalText.getLocalString("String29")) //B(I)
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //"t in s"
                characteristicTitleY = LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15");
            }
            else if (characteristicTitle == LocalText.getLocalString("String30"))//H(t)
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //"t in s"
                characteristicTitleY = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"); //"H in A/m"
            }
            else if (characteristicTitle == LocalText.getLocalString("String31")) //Psi(t)
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //"t in s"
                characteristicTitleY = LocalText.getLocalString("String32") + " in " + LocalText.getLocalString("String17"); //"Psi in Wb bzw mWb"
            }
            else if (characteristicTitle == LocalText.getLocalString("String33")) //I(Phi)
            {
                characteristicTitleX = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28"); //"I in A"
                characteristicTitleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21");//"Phi in Vs"
            }
            else if (characteristicTitle == LocalText.getLocalString("String322")) //Psi(H)
            {
                characteristicTitleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"); //"H in A/m"
                characteristicTitleY = LocalText.getLocalString("String20") + " 2 in " + LocalText.getLocalString("String21"); //"Psi in Vs^2"
            }
            else if (characteristicTitle == LocalText.getLocalString("String343")) //I(t) curve-wise
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //"t in s"
                characteristicTitleY = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28"); //"I in A"
            }
            else if (characteristicTitle.StartsWith(LocalText.getLocalString("String345"))) //ueber die Frequenz kommt noch k, M, G, T
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //"t in s"
                characteristicTitleY = LocalText.getLocalString("String153") + " in " + LocalText.getLocalString("String348"); //"Harmonische ... in 1"
            }
            else if (characteristicTitle.StartsWith(LocalText.getLocalString("String350"))) //Kommutierung Spulenspannung Uind und Strom ueber die Zeit
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //"t in s"
                // String309 is used as a format string, with its first item filled by an empty
                // string.
                characteristicTitleY = String.Format(LocalText.getLocalString("String309"), "") + " in " + LocalText.getLocalString("String28"); //"_1_(_2_) in A bzw V"
            }
            else if (characteristicTitle.StartsWith(LocalText.getLocalString("String351"))) //ueber die Frequenz und Feldstärke kommt noch k, M, G, T
            {
                characteristicTitleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"); //"H in A/m"
                characteristicTitleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21"); //"mu in Vs/(Am)"
            }
            else
            {
                // Fallback for any title not listed above.
                characteristicTitleX = Convert.ToString(characteristicDataRow["TitleX"]); //unbekannt
                characteristicTitleY = Convert.ToString(characteristicDataRow["TitleY"]); //unbekannt
            }
        }

        /// <summary>
        /// Only components is disposed here; base.Dispose disposes the child controls, including
        /// the current browser.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies resource settings and locks the panel in place: no docking, dragging, floating,
        /// hiding, maximizing or editing, with a preferred size of 620 × 200.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DBHysteresisModulePanel));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            Permissions.AllowAutoHide = false;
            Permissions.AllowDock = false;
            Permissions.AllowDrag = false;
            Permissions.AllowedDockAreas = Nevron.UI.WinForm.Docking.DockAreaMask.None;
            Permissions.AllowFloat = false;
            Permissions.AllowHide = false;
            Permissions.AllowMaximize = false;
            Permissions.Editable = false;
            SizeInfo.PrefferedSize = new Size(620, 200);
            SizeInfo.SizeLogic = (Nevron.UI.WinForm.Docking.SizeLogic)3;
            ResumeLayout(false);
        }
    }
}
