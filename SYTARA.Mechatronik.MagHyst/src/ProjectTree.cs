using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RaldeVel.RAM;
using SYTARA.Mechatronik.MagHyst.Properties;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.Interfaces;
using Microsoft.Data.SqlClient;
using System.IO;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.MagHyst.MM;
using SYTARA.Mechatronik.MagHyst.PM;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Zeigt die Projektbaumstruktur an. 
    /// </summary>
    /// <remarks>
    /// Die einzelnen Messungen und anderen Datensätze inklusive Charakteristiken sind in einem hierarchischen Baum abgebildet. Der ProjectTree ermöglicht 
    /// die Manipulation der Messungen inkl. der Parameter und deren Speicherung in die Datenbank.
    ///</remarks>
    public partial class ProjectTree : NTreeView, ITreeViewService
    {
        #region Constructors
        
        /// <summary>
        /// Konstruktor der Projektbaumansicht
        /// </summary>
        public ProjectTree()
        {
            //Die Benutzereinstellungen werden vom Hauptfenster übernommen.
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            // ObjectFactory must return a MainForm here; otherwise the as-cast yields null and
            // this member access throws.
            userSettings = mainForm.userSettings;
            connected = false;

            //Registriert die Instanz als Singleton für die bessere Referenzierbarkeit, außer im Design-Modus, da sonst Fehler auftreten.
            //Im Design-Modus stellt der Designer die Referenzierung sicher. 
            if (!DesignMode)
            {
                //Registrierung der Instanz, damit andere Komponenten auf eine Instanz zugreifen können. 
                Boolean Result = ObjectFactory.RegisterInstance(typeof(ITreeViewService), "TreeViewService", this);
            }

            //Der Zeichenmodus des Projektbaumes wird auf die Grafikklasse DrawMode eingestellt. Dieser Variable Zeichenmodus wird von der Klasse TreeView benötigt und
            //verändert die Darstellungsform zur Klasse. Denn in Visual Studio verändert die Struktur der Projektmappen die Farben und wird hier abgestellt. 
            //MSDN Quelle: https://msdn.microsoft.com/de-DE/library/2xxk3ad7(v=vs.110).aspx
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            
            //Diese Eigenschaft legt fest, ob noch markierte Zweig- und Blattknoten hervorgehoben dargestellt werden, wenn das TreeView-Steuerelement den Fokus verloren hat.
            HideSelection = false;

            // InitializeComponent creates the commands and labels that Translate writes and
            // FillTreeViewRootNodes reads, so it must run before both.
            InitializeComponent();
            Translate();
            
            //Erstellt den RootTreeNode als allerersten TreeNode und befüllt den ProjektBaum mit den Datensätzen aus der Datenbank
            FillTreeViewRootNodes(); 

            //Hier werden alle relevanten Events des Projektbaumes registriert
			this.AfterSelect += new TreeViewEventHandler(ProjectTree_AfterSelect);
			// The handlers are attached after the first fill, so building the initial tree raises
			// none of them.
			this.BeforeSelect += new TreeViewCancelEventHandler(ProjectTree_BeforeSelect);
			this.AfterLabelEdit += new NodeLabelEditEventHandler(ProjectTree_AfterLabelEdit);
			this.BeforeLabelEdit += new NodeLabelEditEventHandler(ProjectTree_BeforeLabelEdit);
            this.DrawNode += new DrawTreeNodeEventHandler(ProjectTree_DrawNode); 
            // The timer drives the delayed start of label editing. A Windows Forms timer ticks on
            // the UI thread, so its handler can touch the tree.
            timer1.Tick += new EventHandler(Timer1_Tick);
            // 10 ms lets the cancelled edit finish before BeginEdit is called from the tick.
            timer1.Interval = 10;

            //Der Administratormodus wird über den Kommandozeilenparameter --adminmode aktiviert.
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            foreach (string arg in commandLineArgs)
            {
                // The argument is matched exactly and case-sensitively, so variants such as
                // "--AdminMode" do not enable admin mode. The flag cannot change after
                // construction.
                if (arg == "--adminmode")
                    adminMode = true;
            }
        }

        /// <summary>
        /// Diese Methode überschreibt die Standart-Zeichnenmethode des Baumes. Die Farben werden exakt so festgelegt, dass beim Auswählen eines neues Nodes
        /// der vorher ausgewählte Node nach den gleichen Regeln wie Standart-Einträge gezeichnet wird.
        /// </summary>
        /// <param name="sender">Der Klasse Projektbaum</param>
        /// <param name="e">Unter der Variable e.Node kann auf sämtliche Node-Variablen zugegriffen werden. Die Grafikelemente finden sich in der Variable e.Graphics.</param>
        private void ProjectTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e.Node == null)
                return;

            Boolean DrawNormal;
			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;

			// While measuring, or without a status bar service, every node is painted as
			// unselected.
			if (statusbarService == null || statusbarService.StatusPanel_Measuring())
                DrawNormal = false;
            else
			    DrawNormal = (e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected;

			// A node without its own font inherits the tree's font.
			Font nodeFont = e.Node.NodeFont ?? e.Node.TreeView.Font;

			if (DrawNormal)
            {
                //Falls ausgewählt
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, e.Bounds, SystemColors.HighlightText, TextFormatFlags.VerticalCenter);

                // Painting a selected module node also updates selected, without raising
                // OnSelectionChanged.
                if (e.Node is HysteresisModuleTreeNode || e.Node is StepResponseModuleTreeNode)
                    this.selected = e.Node; 
            }
            else
            {
                //Falls nicht ausgewählt
                e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, e.Bounds, SystemColors.ControlText, TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Alle Labels der Projektbaumansicht werden bei jeder Manipulation der Sprache neu adjustiert.
        /// </summary>
        private void Translate()
        {
            //ContextMenu Project Tree    
            hystersisCommand.Properties.Text = LocalText.getLocalString("String273");
            stepResponseCommand.Properties.Text = LocalText.getLocalString("String274");
            newCommand.Properties.Text = LocalText.getLocalString("String275");
            copyCommand.Properties.Text = LocalText.getLocalString("String276");
            pasteCommand.Properties.Text = LocalText.getLocalString("String277");
            saveDatasheetCommand.Properties.Text = LocalText.getLocalString("String278");
            exportDataCommand.Properties.Text = LocalText.getLocalString("String279");
            // exportASCIICommand and exportXMLCommand get new texts each time the context menu is
            // built, so these values hold only until then.
            exportASCIICommand.Properties.Text = LocalText.getLocalString("String280");
            exportXMLCommand.Properties.Text = LocalText.getLocalString("String281");
            exportXMLFileCommand.Properties.Text = LocalText.getLocalString("String296");
            importDataCommand.Properties.Text = LocalText.getLocalString("String282");
            copyParametersCommand.Properties.Text = LocalText.getLocalString("String283");
            changeProjectCommand.Properties.Text = LocalText.getLocalString("String284");
            pasteParametersCommand.Properties.Text = LocalText.getLocalString("String285");
            deleteCommand.Properties.Text = LocalText.getLocalString("String286");
            renameCommand.Properties.Text = LocalText.getLocalString("String287");
            insertDBCommand.Properties.Text = LocalText.getLocalString("String288");
            printCommand.Properties.Text = LocalText.getLocalString("String289");
            pageSetupCommand.Properties.Text = LocalText.getLocalString("String290");
            printPreviewCommand.Properties.Text = LocalText.getLocalString("String291");
            expandCommand.Properties.Text = LocalText.getLocalString("String292");
            collapseCommand.Properties.Text = LocalText.getLocalString("String293");
            // importDataCommand already received a text above, and this later assignment is the
            // one that stays.
            importDataCommand.Properties.Text = LocalText.getLocalString("String295");
            calcRCommand.Properties.Text = LocalText.getLocalString("String344");
       }
        #endregion

        #region Variables

        /// <summary>
        /// Referenz auf die Referenz des Benutzerverzeichnis. 
        /// </summary>
        readonly UserSettingsStorage userSettings;

        /// <summary>
        /// Referenz zum letzten ausgewählten Node. 
        /// </summary>
        public TreeNode selected;

        /// <summary>
        /// Beansprucht die Klasse Object für die Variable refMeasuringTreeNode und erstellt somit eine Unterklasse, da hier der Knoten der Messung vom Typ 
        /// MeasuringTreeNode gespeichert wird. 
        /// </summary>
        object refMeasuringTreeNode;

		/// <summary>
        /// Beansprucht die Klasse Object für die Variable refDataBaseTreeNode und erstellt somit eine Unterklasse, da hier der Knoten der Datenbank in Form vom Typ 
        /// DataBaseTreeNode gespeichert wird.
        /// </summary>
		public object refDataBaseTreeNode;

        /// <summary>
        /// Verbindungsstatus, wird im Konstruktor auf false gesetzt. 
        /// </summary>
        public Boolean connected; 

        /// <summary>
        /// Wird gesetzt, falls die Anwendung mit dem Parameter --adminmode gestartet wurde. 
        /// </summary>
        private readonly Boolean adminMode;

        /// <summary>
        /// TreeNode, der die Messung enthält. Bekannt als Messung / Messdaten. 
        /// </summary>
        MeasuringTreeNode measuringTreeNode;

        /// <summary>
        /// TreeNode, der den Root / Wurzel enthält. 
        /// </summary>
        RootTreeNode rootTreeNode;

		/// <summary>
		/// True only between a timer tick and the next BeforeLabelEdit, so exactly one edit gets
		/// through.
		/// </summary>
		private bool _TimerEdit;
		private readonly myString LocalText = new myString();
		private readonly System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer();

		/// <summary>
		/// These four dictionaries are static and shared by all ProjectTree instances, each keyed
		/// by the record's GUID.
		/// </summary>
		private static readonly Dictionary<Guid, DataRow> hysteresisModuleDBArray = new Dictionary<Guid, DataRow>();
		private static readonly Dictionary<Guid, DataRow> stepResponseModuleDBArray = new Dictionary<Guid, DataRow>();
		/// <summary>
		/// Characteristic rows link to their module through the ModuleGUID column.
		/// </summary>
		private static readonly Dictionary<Guid, DataRow> characteristicDBArray = new Dictionary<Guid, DataRow>();
		private static readonly Dictionary<Guid, DataRow> dataSheetDBArray = new Dictionary<Guid, DataRow>();

		#endregion

		#region Options for Validations and Projecttree

		/// <summary>
		/// Baut den gesamten Projektbaum inklusive der Datenbankknoten neu auf. 
		/// </summary>
		public void FillTreeView()
		{
			// The wait cursor and BeginUpdate/EndUpdate bracket the whole rebuild, so the tree
			// repaints once.
			Cursor.Current = Cursors.WaitCursor;
			BeginUpdate();
			// Root nodes must be built first. FillTreeViewRootNodes clears the tree and the
			// dictionaries and creates the database node that FillTreeViewDBNodes fills.
			FillTreeViewRootNodes();
			FillTreeViewDBNodes();
			EndUpdate();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Variante aktualisiert die Knoten für die Datenbank. 
		/// </summary>
		public void ReloadDBNodes()
		{
			Cursor.Current = Cursors.WaitCursor;
			BeginUpdate();
			// Only the children of the database node are replaced. The root and the live
			// measurement node with its children stay.
			UpdateTreeViewDBNodes();
			EndUpdate();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Setzt dem ausgewählten Node das Attribut <i>kursiv</i>.
		/// </summary>
		public void SetNodeItalic()
        {
            // selected must be set. Only nodes with children turn italic, and each call creates a
            // new Font.
            if(this.selected.Nodes.Count > 0)
                selected.NodeFont = new Font(this.Font, FontStyle.Italic);
        }

        /// <summary>
        /// Setzt dem ausgewählten Node das Attribut <i>regulär</i>.
        /// </summary>
        public void SetNodeNormal()
        {
            // Only a font that is exactly FontStyle.Italic is reset; combined styles such as bold
            // italic are left.
            if (this.selected.NodeFont != null && this.selected.NodeFont.Style == FontStyle.Italic)
                selected.NodeFont = new Font(this.Font, FontStyle.Regular);
        }

        /// <summary>
        /// Setzt dem ausgewählten SRM-Knoten das Icon einer SRM in DA. 
        /// </summary>
        /// <param name="imageIndex">Die Icon-Indexposition in der Imagelist, welche für den Projektbaum verwendet wird. Meist 14. </param>
        public void SetSRMIcon(int imageIndex)
        {
            // The ushort cast wraps negative values, so -1 becomes 65535.
            selected.ImageIndex = (ushort)imageIndex;
            // Using the same index keeps the icon unchanged while the node is selected.
            selected.SelectedImageIndex = selected.ImageIndex;
        }

        #endregion

        #region Var: rootTreeNode

        /// <summary>
        /// Leert den Projektbaum und legt den <i>rootTreeNode</i> an. Falls eine Datenbankverbindung konfiguriert ist, wird der Name des aktuellen Projektes
        /// als Label verwendet und die Knoten für die aktuelle Messung und die gespeicherten Messungen werden angelegt.  
        /// </summary>
		private void FillTreeViewRootNodes()
        {
            // Clearing also drops the live measurement node and everything under it.
            Nodes.Clear();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectTree));
            // The control's own designer resources are applied again, as InitializeComponent does.
            resources.ApplyResources(this, "$this");
			// The three structural nodes carry fixed GUIDs.
			rootTreeNode = new RootTreeNode(labelTreeRoot.Text, new Guid("{B7311DAC-5B36-4fdf-A6A6-00C499883C80}"));
            Nodes.Add(rootTreeNode);
            // Assigning Selected raises OnSelectionChanged for the root node to any subscriber
            // already registered.
            Selected = rootTreeNode;

            //Benutzereinstellungen laden
            userSettings.LoadData();
            // Without a connection string the tree holds only the root. The dictionaries keep
            // their earlier contents because the clearing below is skipped.
            if (DataBase.ConnectionString == "")
                return;
 
            rootTreeNode.Text = DataBase.GetCurrentProjectName();
            // An empty project name means no current project, so only the root is shown with a
            // localized text. RefMeasuringTreeNode and RefDataBaseTreeNode keep their earlier
            // values.
            if (rootTreeNode.Text != "")
            {
                measuringTreeNode = new MeasuringTreeNode(labelActualMeasurement.Text, new Guid("{BE50B1F2-A326-4e84-96B1-06DEF86547AF}"));
                rootTreeNode.Nodes.Add(measuringTreeNode);
                // The field measuringTreeNode and RefMeasuringTreeNode point to the same node.
                // Paste, PasteParameters and the F3, F7 and F8 keys use the field.
                RefMeasuringTreeNode = measuringTreeNode;
                DataBaseTreeNode dataBaseTreeNode = new DataBaseTreeNode(labelSavedMeasurement.Text, new Guid("{6DA1A8B6-D56F-431d-9649-CCFB643B8729}"));
                rootTreeNode.Nodes.Add(dataBaseTreeNode);
                RefDataBaseTreeNode = dataBaseTreeNode;
            }
            else
                rootTreeNode.Text = LocalText.getLocalString("String212");

            // The dictionaries are emptied so the following read starts from nothing.
            hysteresisModuleDBArray.Clear();
            stepResponseModuleDBArray.Clear();
            characteristicDBArray.Clear();
            dataSheetDBArray.Clear();
        }

		/// <summary>
		/// Lädt die Datenbankknoten neu aus der Datenbank. 
		/// </summary>
		private void UpdateTreeViewDBNodes()
        {
            //Falls die Datenbank nicht erreichbar ist, mache nichts. 
            if (DataBase.ConnectionString == "")
                return;

			//Falls ein Datenbankknoten existiert, lösche alle Datenbank-TreeNodes
			if (this.RefDataBaseTreeNode != null)
            {
                // Clearing only happens when a database node exists.
                hysteresisModuleDBArray.Clear();
                stepResponseModuleDBArray.Clear();    
                characteristicDBArray.Clear();
                dataSheetDBArray.Clear();
                (this.RefDataBaseTreeNode as TreeNode).Nodes.Clear();
            }

            //Drücke alle Datensätze der Datenbank in die dafür vorgesehenen Dictionaries. 
            if (userSettings["ShowAllMeasurements"].ToString() == "0")
            {
                // A ShowAllMeasurements value of "0" restricts modules to the current ProjectID,
                // and any other value reads all projects. The project suffix below is added only
                // for "1".
                DataBase.ReadDBTableToDictionary("HysteresisModule", hysteresisModuleDBArray, userSettings["ProjectID"].ToString());
                DataBase.ReadDBTableToDictionary("StepResponseModule", stepResponseModuleDBArray, userSettings["ProjectID"].ToString());
            }
            else
            {
                DataBase.ReadDBTableToDictionary("HysteresisModule", hysteresisModuleDBArray, false);
                DataBase.ReadDBTableToDictionary("StepResponseModule", stepResponseModuleDBArray, false);
            }
            DataBase.ReadDBTableToDictionary("Characteristic", characteristicDBArray, true);
            DataBase.ReadDBTableToDictionary("DataSheet", dataSheetDBArray, false);

			//Befülle den Projektbaum mit den <i>HysteresisModule</i>
			foreach (KeyValuePair<Guid, DataRow> kvp in hysteresisModuleDBArray)
            {
                // The Display value passed to the constructor is replaced by the Text assignment
                // below.
                string key = kvp.Value["Display"].ToString();
                Guid hysteresisModuleGUID = kvp.Key;
                DataRow hysteresisModule = kvp.Value;

                var dbInsert = new DBHysteresisModuleTreeNode(key);
                (this.RefDataBaseTreeNode as TreeNode).Nodes.Add(dbInsert);
                dbInsert.DataBaseGUID = hysteresisModuleGUID;

                // In show-all mode the label ends with " (project)", which the label-edit handlers
                // strip and restore.
                if (userSettings["ShowAllMeasurements"].ToString() == "1")
                    dbInsert.Text = hysteresisModule["Display"].ToString() + " (" + DataBase.GetProjectNameForID(hysteresisModule["Project_ID"].ToString()) + ")";
                else
                    dbInsert.Text = hysteresisModule["Display"].ToString();

                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot read.
                dbInsert.MakeDate = DateTime.Parse(hysteresisModule["MakeDate"].ToString());
                dbInsert.ChangeDate = DateTime.Parse(hysteresisModule["ChangeDate"].ToString());

                // The column is checked first because the table may lack it. Any non-null value
                // marks the record italic.
                if (hysteresisModule.Table.Columns.Contains("postMeasurementParameterChange") && hysteresisModule["postMeasurementParameterChange"] != DBNull.Value)
                    dbInsert.NodeFont = new Font(this.Font, FontStyle.Italic); 

                ReadDBCharacteristicToTreeView(dbInsert);
            }

            //Befülle den Projektbaum mit den <i>StepResponseModules</i>
            foreach (KeyValuePair<Guid, DataRow> kvp in stepResponseModuleDBArray)
            {
                string key = kvp.Value["Display"].ToString();
                Guid stepResponseModuleGUID = kvp.Key;
                DataRow stepResponseModule = kvp.Value;

                var dbInsert = new DBStepResponseModuleTreeNode(key);
                (this.RefDataBaseTreeNode as TreeNode).Nodes.Add(dbInsert);
                dbInsert.DataBaseGUID = stepResponseModuleGUID;

                if (userSettings["ShowAllMeasurements"].ToString() == "1")
                    dbInsert.Text = stepResponseModule["Display"].ToString() + " (" + DataBase.GetProjectNameForID(stepResponseModule["Project_ID"].ToString()) + ")";
                else
                    dbInsert.Text = stepResponseModule["Display"].ToString();

                dbInsert.MakeDate = DateTime.Parse(stepResponseModule["MakeDate"].ToString());
                dbInsert.ChangeDate = DateTime.Parse(stepResponseModule["ChangeDate"].ToString());

                if (stepResponseModule.Table.Columns.Contains("postMeasurementParameterChange") && stepResponseModule["postMeasurementParameterChange"] != DBNull.Value)
                    dbInsert.NodeFont = new Font(this.Font, FontStyle.Italic);

                if (stepResponseModule.Table.Columns.Contains("SeriesUsed"))
                {
                    // Convert.ToBoolean accepts "True" and "False" in any case. True selects image
                    // 14 (sprung_multi.bmp); false, null or empty selects image 13 (sprung.bmp).
                    dbInsert.ImageIndex = (String.IsNullOrEmpty(stepResponseModule["SeriesUsed"].ToString()) || !Convert.ToBoolean(stepResponseModule["SeriesUsed"].ToString())) ? 13 : 14;
                    dbInsert.SelectedImageIndex = dbInsert.ImageIndex;
                }
                else
                {
                    // Without the column every step response shows image 13.
                    dbInsert.ImageIndex = 13;
                    dbInsert.SelectedImageIndex = dbInsert.ImageIndex;
                }

				ReadDBCharacteristicToTreeView(dbInsert);
            }

            //Expandiere initial die DB-Knoten für erste Ansicht
            this.Nodes[0].Expand();
            if (this.RefDataBaseTreeNode != null)
                (this.RefDataBaseTreeNode as TreeNode).Expand();
        }
		
		/// <summary>
		/// Variante, welche die Projektbaumstruktur erstmalig aufbaut. 
		/// </summary>
		private void FillTreeViewDBNodes()
        {
            //Frage vor der Erstellung des Projektbaumes alle userSettings ab, bevor die Baumstruktur erstellt wird.  
            userSettings.LoadData();

            //Falls die Datenbank nicht erreichbar ist, mache nichts. 
            if (DataBase.ConnectionString == "")
                return;

			//Drücke alle Datensätze der Datenbank in die dafür vorgesehenen Dictionaries. 
			if (userSettings["ShowAllMeasurements"].ToString() == "0")
            {
                // This method clears neither the dictionaries nor the database node. FillTreeView
                // runs FillTreeViewRootNodes directly before it, which does both.
                DataBase.ReadDBTableToDictionary("HysteresisModule", hysteresisModuleDBArray, userSettings["ProjectID"].ToString());
                DataBase.ReadDBTableToDictionary("StepResponseModule", stepResponseModuleDBArray, userSettings["ProjectID"].ToString());
            }
            else
            {
                DataBase.ReadDBTableToDictionary("HysteresisModule", hysteresisModuleDBArray, false);
                DataBase.ReadDBTableToDictionary("StepResponseModule", stepResponseModuleDBArray, false);
            }
            DataBase.ReadDBTableToDictionary("Characteristic", characteristicDBArray, true);
            DataBase.ReadDBTableToDictionary("DataSheet", dataSheetDBArray, false);

			//Befülle den Projektbaum mit den <i>HysteresisModule</i>
			foreach (KeyValuePair<Guid, DataRow> kvp in hysteresisModuleDBArray)
            {
                string key = kvp.Value["Display"].ToString();
                Guid hysteresisModuleGUID = kvp.Key;
                DataRow hysteresisModule = kvp.Value;
                
                var dbInsert = new DBHysteresisModuleTreeNode(key);
                (this.RefDataBaseTreeNode as TreeNode).Nodes.Add(dbInsert);
                dbInsert.DataBaseGUID = hysteresisModuleGUID;
                if (userSettings["ShowAllMeasurements"].ToString() == "1")
					dbInsert.Text = hysteresisModule["Display"].ToString() + " (" + DataBase.GetProjectNameForID(hysteresisModule["Project_ID"].ToString()) + ")";
				else
                    dbInsert.Text = hysteresisModule["Display"].ToString();
                dbInsert.MakeDate = DateTime.Parse(hysteresisModule["MakeDate"].ToString());
                dbInsert.ChangeDate = DateTime.Parse(hysteresisModule["ChangeDate"].ToString());

                if (hysteresisModule.Table.Columns.Contains("postMeasurementParameterChange") && hysteresisModule["postMeasurementParameterChange"] != DBNull.Value)
                    dbInsert.NodeFont = new Font(this.Font, FontStyle.Italic); 

                ReadDBCharacteristicToTreeView(dbInsert);
            }

            //Befülle den Projektbaum mit den <i>StepResponseModules</i>
            foreach (KeyValuePair<Guid, DataRow> kvp in stepResponseModuleDBArray)
            {
                string key = kvp.Value["Display"].ToString();
                Guid stepResponseModuleGUID = kvp.Key;
                DataRow stepResponseModule = kvp.Value;

                var dbInsert = new DBStepResponseModuleTreeNode(key);
                (this.RefDataBaseTreeNode as TreeNode).Nodes.Add(dbInsert);
                dbInsert.DataBaseGUID = stepResponseModuleGUID;

                if (userSettings["ShowAllMeasurements"].ToString() == "1")
                    dbInsert.Text = stepResponseModule["Display"].ToString() + " (" + DataBase.GetProjectNameForID(stepResponseModule["Project_ID"].ToString()) + ")";
                else
                    dbInsert.Text = stepResponseModule["Display"].ToString();

                dbInsert.MakeDate = DateTime.Parse(stepResponseModule["MakeDate"].ToString());
                dbInsert.ChangeDate = DateTime.Parse(stepResponseModule["ChangeDate"].ToString());

                if (stepResponseModule.Table.Columns.Contains("postMeasurementParameterChange") && stepResponseModule["postMeasurementParameterChange"] != DBNull.Value)
                    dbInsert.NodeFont = new Font(this.Font, FontStyle.Italic);

				if (stepResponseModule.Table.Columns.Contains("SeriesUsed"))
                {
                    // Here a null or empty SeriesUsed counts as false and gives image 13.
                    dbInsert.ImageIndex = (String.IsNullOrEmpty(stepResponseModule["SeriesUsed"].ToString()) || !Convert.ToBoolean(stepResponseModule["SeriesUsed"].ToString())) ? 13 : 14;
                    dbInsert.SelectedImageIndex = dbInsert.ImageIndex;
                }
                else
                {
                    dbInsert.ImageIndex = 13;
                    dbInsert.SelectedImageIndex = dbInsert.ImageIndex;
                }

                ReadDBCharacteristicToTreeView(dbInsert);
            }

            //Expandiere initial die DB-Knoten für erste Ansicht
            this.Nodes[0].Expand();
            if (this.RefDataBaseTreeNode != null)
                (this.RefDataBaseTreeNode as TreeNode).Expand();
        }

        /// <summary>
        /// Hängt die zum Modul gehörenden Charakteristiken aus der Datenbank als Unterknoten an. 
        /// </summary>
        /// <param name="treeNode">Der jeweilige Datenbank-TreeNode</param>
        private void ReadDBCharacteristicToTreeView(BaseTreeNode treeNode)
        {
            // Every module scans all characteristics, so the work grows with modules times
            // characteristics.
            foreach (KeyValuePair<Guid, DataRow> kvp in characteristicDBArray)
            {
                // new Guid throws FormatException when ModuleGUID is not a GUID string, including
                // a DBNull value.
                Guid guid = new Guid(kvp.Value["ModuleGUID"].ToString());

				// Children are added in the dictionary's enumeration order.
				if (guid == treeNode.DataBaseGUID)
				{
					string key = kvp.Value["Display"].ToString();
					DataRow characteristic = kvp.Value;

					var dbTree = new DBCharacteristicTreeNode(key);
					treeNode.Nodes.Add(dbTree);
					dbTree.DataBaseGUID = kvp.Key;
					dbTree.Text = characteristic["Display"].ToString();
					dbTree.MakeDate = DateTime.Parse(characteristic["MakeDate"].ToString());
					dbTree.ChangeDate = DateTime.Parse(characteristic["ChangeDate"].ToString());
				}
			}
        }
        #endregion

        #region Var: selected

        /// <summary>
        /// Falls der Projektbaum noch nicht in Edit-Modus ist, wird die Bearbeitung abgebrochen und über den Timer verzögert gestartet. 
        /// Bei Anzeige aller Messungen wird vorher der angehängte Projektname aus dem Label entfernt. 
        /// </summary>
        /// <param name="sender">Der ProjektBaum</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler <i>NodeLabelEditEventHandler</i>.</param>
        private void ProjectTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Editing takes two passes. The first BeforeLabelEdit cancels and starts the timer,
            // and the tick sets _TimerEdit and calls BeginEdit. That second BeforeLabelEdit lets
            // the edit through and resets the flag.
            if (!_TimerEdit)
            {
                e.CancelEdit = true;
                timer1.Start();
                // In show-all mode the " (project)" suffix is cut before the user edits the name,
                // and AfterLabelEdit adds it back.
                if (((sender as ProjectTree).userSettings)["ShowAllMeasurements"].ToString() == "1")
                {
                    // The text is cut at the last "(" minus the space before it. Example: "Probe A
                    // (P1)" has "(" at 8, so the text becomes "Probe A". A "(" at position 0 is
                    // left alone.
                    int idx = e.Node.Text.LastIndexOf("(");
                    if (idx > 0)
                        e.Node.Text = e.Node.Text.Substring(0, idx - 1); 
                }
            }
			else
			{
				_TimerEdit = false;
			}
        }

        /// <summary>
        /// Die klassische Umbenenung innerhalb eines Nodes wird in Eigenregie dargestellt. Nach der Umbenennung wird ermittelt, 
        /// ob ein unzulässiges Zeichen eingegeben wurde, und dieses wird entfernt.
        /// </summary>
        /// <param name="sender">Der ProjektBaum</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler NodeLabelEditEventHandler bereitstellt. Die Zeile und Separation unzulässiger Zeichen wird hier bereitgehalten.</param>
        private void ProjectTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // Label is null when the user cancels the edit.
                if (e.Label != null && e.Label.Trim().Length > 0)
                {
                    // The edit is cancelled so the control does not apply the raw label; the
                    // cleaned text is set directly instead.
                    e.CancelEdit = true;
                    e.Node.Text = AdjustPath(e.Label.Trim());
                }
                // An info message is posted whenever cleaning changed the text.
                if (e.Label != null && e.Node.Text != e.Label.Trim())
                {
                    IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                    if (messageService != null)
                        messageService.Add(enumMessageTypes.Info, LocalText.getLocalString("String75"), "", "");
                }
			}
			catch (Exception)
            { }

			// Everything from here also runs for cancelled edits. Change user and date are
			// updated, and OnRename and OnSelectionChanged are raised.
			ComputerProperties computerProperties = ObjectFactory.CreateInstance(typeof(ComputerProperties), "ComputerProperties") as ComputerProperties;

			(e.Node as BaseTreeNode).ChangeUserName = computerProperties.CurrentUser;
            (e.Node as BaseTreeNode).ChangeDate = DateTime.Now;
            // OnRename fires before OnSelectionChanged, both with the edited node.
            this.Rename(this, e.Node);
            SelectionChanged(this, e.Node);

            // The project suffix is added back only for direct children of the node titled
            // String326, and only when the name contains no "(".
            if (userSettings["ShowAllMeasurements"].ToString() == "1" && e.Node.Text.LastIndexOf("(") == -1 && e.Node.Parent.Text == LocalText.getLocalString("String326"))
                e.Node.Text = e.Node.Text + " (" + DataBase.GetProjectNameForID((e.Node as BaseTreeNode).Project_ID.ToString()) + ")"; 
        }

        /// <summary>
        /// Der vorher eingestellte Timer-Intervall wird deaktiviert und der Bearbeitungsmodus <i>aktiviert</i>.
        /// </summary>
        /// <param name="sender">Der Timer.</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler EventArgsbereitstellt.</param>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per started edit.
            timer1.Stop();
            _TimerEdit = true;
            // With LabelEdit off no edit starts, but _TimerEdit stays true, so the next
            // BeforeLabelEdit passes straight through.
            if (this.LabelEdit)
                this.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// Die vergebenen TreeNode-Namen müssen dateikonform umbenannt werden. 
        /// </summary>
        /// <param name="Input">Der eingegeben Zeichenstring.</param>
        /// <returns>Der neue Zeichenstring wird nach der Prüfung bereitgestellt.</returns>
        private String AdjustPath(String Input)
        {
            // The characters \ / : * ? " < > | are removed, so "A/B:C" becomes "ABC".
            return Regex.Replace(Input, @"[\\/:*?""<>|]", string.Empty);
        }

        /// <summary>
        /// Falls der StatusPanel aktiv ist wird das Eventhandler <i>OnSelectionChanged</i> gefeuert. 
        /// </summary>
        /// <param name="sender">In diesem Fall der Projektbaum, der von der Baumview erbt.</param>
        /// <param name="e">Der TreeNode, welcher selektiert wird.</param>
		private void ProjectTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;

			// While measuring, OnBeforeSelectionChanged is not raised, but the selection change
			// itself is not cancelled.
			if (statusbarService == null || statusbarService.StatusPanel_Measuring())
                return;
            // BeforeSelectionChanged passes the stored selected node, not the node about to be
            // selected.
            BeforeSelectionChanged(this, e.Node);
        }

        /// <summary>
        /// Kontextmenü wird dynamisch modifiziert. 
        /// </summary>
        /// <param name="sender">Projektbaum.</param>
        /// <param name="e">Ereignisargumente je nach Event.</param>
        private void ProjectTree_MouseUp(object sender, MouseEventArgs e)
        {
			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;

			// While a measurement runs, or when no status bar service is registered, all click
			// handling here is skipped.
			if (statusbarService == null || statusbarService.StatusPanel_Measuring())
                return;
            if (e.Button == MouseButtons.Right)
            {
                Point p = new Point(e.X, e.Y);
                TreeNode tn = GetNodeAt(p);
                if (tn != null)
                {
                    // The root node has no context menu.
                    if (tn is RootTreeNode)
                        return;
                    // Selecting the node raises AfterSelect, which sets Selected. selected is
                    // assigned directly as well, for the case where AfterSelect returned early.
                    tn.TreeView.SelectedNode = tn;
                    selected = tn;

                    MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
                    // The menu is rebuilt on every right-click, and the order of the Add calls
                    // below is the order of the entries.
                    this.contextMenu.Commands.Clear();

                    if ((tn as BaseTreeNode).CanContextMenuNew)
                    {
                        // New measurements need at least one communication module and a configured
                        // connection string. Without a main form, the two commands keep the
                        // Enabled state of the previous opening.
                        if (mainForm != null)
                            if (mainForm.communicationModule.GetModuleCount() == 0)
                            {
                                hystersisCommand.Enabled = false;
                                stepResponseCommand.Enabled = false;
                            }
                            else if(DataBase.ConnectionString != "")
                            {
                                hystersisCommand.Enabled = true;
                                stepResponseCommand.Enabled = true;
                            }
                            else
                            {
                                hystersisCommand.Enabled = false;
                                stepResponseCommand.Enabled = false;
                            }
                            
                        this.contextMenu.Commands.Add(hystersisCommand);
                        this.contextMenu.Commands.Add(stepResponseCommand); 
                    }
                    // The module row is read to get DataSheetName. For node types other than the
                    // four module types the query text stays empty.
                    if ((tn as BaseTreeNode).CanContextMenuSaveDatasheet)
                    {
                        SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
                        string query = ""; 
                        if ((tn as BaseTreeNode).CurrentType == enumTreeNodeTypes.HysteresisModule || (tn as BaseTreeNode).CurrentType == enumTreeNodeTypes.DBHysteresisModule)
                            query = "SELECT * FROM HysteresisModule WHERE [HysteresisModule].[HysteresisModuleGUID] = @id ORDER BY [HysteresisModule].[Display] ASC";
                        if ((tn as BaseTreeNode).CurrentType == enumTreeNodeTypes.StepResponseModule || (tn as BaseTreeNode).CurrentType == enumTreeNodeTypes.DBStepResponseModule)
                            query = "SELECT * FROM StepResponseModule WHERE [StepResponseModule].[StepResponseModuleGUID] = @id ORDER BY [StepResponseModule].[Display] ASC";

                        SqlDataAdapter adapter = new SqlDataAdapter(query, connection);
                        adapter.SelectCommand.Parameters.AddWithValue("@id", (tn as BaseTreeNode).DataBaseGUID.ToString());
                        DataSet dataSet = new DataSet();
                        // Fill opens and closes the connection on its own.
                        adapter.Fill(dataSet);
                        connection.Close();

                        // Unless exactly one row is found, the handler returns here and no menu is
                        // shown at all, not even the entries already added.
                        if (dataSet.Tables[0].Rows.Count != 1)
                            return; 
                        
                        String dataSetName = dataSet.Tables[0].Rows[0]["DataSheetName"].ToString();
                        // Saving is offered only while no file exists at the stored path. A
                        // relative path resolves against the process's current directory.
                        if (System.IO.File.Exists(dataSetName))
                            saveDatasheetCommand.Enabled = false;
                        else
                            saveDatasheetCommand.Enabled = true;

						this.contextMenu.Commands.Add(saveDatasheetCommand);
                    }

					if (adminMode)
					{
						// Uind2(t) offers the flux calculation only next to a Uind1(t) or
						// Uind1(t)c sibling.
						if ((tn as BaseTreeNode).Text == "Uind2(t)")
						{
							foreach (BaseTreeNode childNode in (tn.Parent as BaseTreeNode).Nodes)
							{
								if (childNode.Text == "Uind1(t)" || childNode.Text == "Uind1(t)c")
								{
									this.contextMenu.Commands.Add(calcPsiByUind2Command);
									this.calcPsiByUind2Command.Properties.Text = LocalText.getLocalString("String316");
								}
							}
						}

						// A text of exactly four characters is treated as a name without suffix;
						// longer texts carry a " n" suffix as built by GetRTIncrementNodeName.
						// Offsets 4 and 5 take that suffix with or without its space.
						if ((tn as BaseTreeNode).Text.StartsWith(LocalText.getLocalString("String345")))
						{
							Boolean showCalcRCommand = true; 
							foreach (TreeNode childNode in (tn as BaseTreeNode).Parent.Nodes)
							{
								// The command is hidden once a sibling carries the name
								// CalcUindWithDynRCommand_Click would give its result. That is the
								// bare String350 title for an unsuffixed node, otherwise String350
								// plus the same suffix.
								if (tn.Text.Length == 4)
								{
									if (childNode.Text == LocalText.getLocalString("String350"))
									{
										showCalcRCommand = false;
										break;
									}
								}
								else if (childNode.Text.Length > 4 && childNode.Text == LocalText.getLocalString("String350") + (tn as BaseTreeNode).Text.Substring(4))
								{
									showCalcRCommand = false;
									break;
								}
							}
							if (showCalcRCommand)
							{
								this.contextMenu.Commands.Add(calcUindWithDynRCommand);
								// The menu text receives the suffix number with a leading space,
								// or nothing for an unsuffixed node.
								if ((tn as BaseTreeNode).Text.Length == 4)
									this.calcUindWithDynRCommand.Properties.Text = string.Format(LocalText.getLocalString("String349"), "");
								else
									this.calcUindWithDynRCommand.Properties.Text = string.Format(LocalText.getLocalString("String349"), " " + (tn as BaseTreeNode).Text.Substring(5));
							}
						}

						if ((tn as BaseTreeNode).Text.StartsWith(LocalText.getLocalString("String350")))
						{
							Boolean showCalcPsiCommand = true;
							foreach (TreeNode childNode in (tn as BaseTreeNode).Parent.Nodes)
							{
								// Same rule one step further: a text of exactly nine characters
								// counts as unsuffixed. A sibling named like the
								// CalcPSiWithDynRCommand_Click result, String351 plus this suffix,
								// hides the command.
								if (tn.Text.Length == 9)
								{
									if (childNode.Text == LocalText.getLocalString("String351"))
									{
										showCalcPsiCommand = false;
										break;
									}
								}
								else if (childNode.Text.Length > 9 && childNode.Text == LocalText.getLocalString("String351") + (tn as BaseTreeNode).Text.Substring(9))
								{
									showCalcPsiCommand = false;
									break;
								}
							}
							if (showCalcPsiCommand)
							{
								this.contextMenu.Commands.Add(calcPsiWithDynRCommand);
								if ((tn as BaseTreeNode).Text.Length == 9)
									this.calcPsiWithDynRCommand.Properties.Text = string.Format(LocalText.getLocalString("String352"), "");
								else
									this.calcPsiWithDynRCommand.Properties.Text = string.Format(LocalText.getLocalString("String352"), " " + (tn as BaseTreeNode).Text.Substring(10));
							}
						}
					}

					if ((tn as BaseTreeNode).Text == "Psi(i)")
					{
						if (adminMode)
						{
							this.contextMenu.Commands.Add(calcLiCommand);
							this.calcLiCommand.Properties.Text = LocalText.getLocalString("String319");
						}
						// The flag is set when a sibling named String13 exists, which is the name
						// CalcPhiThetaCommand_Click gives its result. The command is then not
						// offered again.
						Boolean hasMagnetizationCurveNode = false;
						foreach (BaseTreeNode childNode in tn.Parent.Nodes)
						{
							if (childNode.Text == LocalText.getLocalString("String13"))
								hasMagnetizationCurveNode = true;
						}
						// The winding count is read from the database on each right-click, and a
						// count of 0 hides the command.
						if(!hasMagnetizationCurveNode &&  DataBase.GetCoilWindingValue(((tn as BaseTreeNode).Parent as BaseTreeNode).DataBaseGUID) > 0)
						{
							this.contextMenu.Commands.Add(calcPhiThetaCommand);
							this.calcPhiThetaCommand.Properties.Text = LocalText.getLocalString("String364");
						}
					}
					
					// With both export flags the two formats appear as a submenu. They are enabled
					// only for nodes with children.
					if ((tn as BaseTreeNode).CanContextMenuExportData && (tn as BaseTreeNode).CanContextMenuExportXML)
                    {
                        this.contextMenu.Commands.Add(exportDataCommand);
                        this.exportDataCommand.Commands.AddRange(new NCommand[] { this.exportASCIICommand, this.exportXMLCommand });
                        this.exportASCIICommand.Properties.Text = LocalText.getLocalString("String280");
                        this.exportXMLCommand.Properties.Text = LocalText.getLocalString("String281");
                        if (tn.Nodes.Count > 0)
                        {
                            this.exportDataCommand.Enabled = true;
                            this.exportASCIICommand.Enabled = true;
                            this.exportXMLCommand.Enabled = true;
                        }
                        else
                        {
                            this.exportDataCommand.Enabled = false;
                            this.exportASCIICommand.Enabled = false;
                            this.exportXMLCommand.Enabled = false;
                        }
                    }
                    else if ((tn as BaseTreeNode).CanContextMenuExportData)
                    {
                        // The separator is drawn only when other entries precede the export entry.
                        if (this.contextMenu.Commands.Count > 0)
                            exportASCIICommand.Properties.BeginGroup = true;
                        this.contextMenu.Commands.Add(exportASCIICommand);
                        this.exportASCIICommand.Properties.Text = LocalText.getLocalString("String279");
                        // Characteristic nodes can be exported without children; other nodes need
                        // at least one.
                        if (tn.Nodes.Count > 0 || tn is DBCharacteristicTreeNode || tn is CharacteristicTreeNode)
                            this.exportASCIICommand.Enabled = true;
                        else
                            this.exportASCIICommand.Enabled = false;
                    }
                    else if ((tn as BaseTreeNode).CanContextMenuExportXML)
                    {
                        this.contextMenu.Commands.Add(exportXMLCommand);
                        this.exportXMLCommand.Properties.Text = LocalText.getLocalString("String279");
                        if (tn.Nodes.Count > 0 || tn is DBCharacteristicTreeNode || tn is CharacteristicTreeNode)
                            this.exportXMLFileCommand.Enabled = true;
                        else
                            this.exportXMLFileCommand.Enabled = false;
                    }

                    if ((tn as BaseTreeNode).CanContextChangeProject)
                    {
                        Dictionary<short, DataRow> DBProjectsArray = new Dictionary<short, DataRow>();
                        // Projects are read and sorted by name on every opening, so the list
                        // reflects the database at that moment.
                        DataBase.ReadProjects(DBProjectsArray, true);

                        //Sortiere Projekte
                        SortDBProjects(DBProjectsArray);

                        this.contextMenu.Commands.Add(changeProjectCommand);
                        this.changeProjectCommand.Commands.Clear();
                        // Detaching first keeps the dialog handler from being attached more than
                        // once across openings. It is attached again only when more than five
                        // projects exist.
                        this.changeProjectCommand.Click -= ChangeProjectCommand_Click;
                        if (DBProjectsArray.Count == 0)
                            this.changeProjectCommand.Enabled = false;
                        else
                            this.changeProjectCommand.Enabled = true; 

                        // Up to five projects are listed directly. Every handler is detached
                        // before it is attached, so repeated openings never stack handlers.
                        if (DBProjectsArray.Count <= 5)
                        {
                            this.changeProject1Command.Click -= this.ChangeProject1Command_Click;
                            this.changeProject2Command.Click -= this.ChangeProject2Command_Click;
                            this.changeProject3Command.Click -= this.ChangeProject3Command_Click;
                            this.changeProject4Command.Click -= this.ChangeProject4Command_Click;
                            this.changeProject5Command.Click -= this.ChangeProject5Command_Click;

                            this.changeProjectCommand.Commands.Add(this.changeProject1Command);
                            this.changeProject1Command.Click += this.ChangeProject1Command_Click;
                            this.changeProjectCommand.Commands.Add(this.changeProject2Command);
                            this.changeProject2Command.Click += this.ChangeProject2Command_Click;
                            this.changeProjectCommand.Commands.Add(this.changeProject3Command);
                            this.changeProject3Command.Click += this.ChangeProject3Command_Click;
                            this.changeProjectCommand.Commands.Add(this.changeProject4Command);
                            this.changeProject4Command.Click += this.ChangeProject4Command_Click;
                            this.changeProjectCommand.Commands.Add(this.changeProject5Command);
                            this.changeProject5Command.Click += this.ChangeProject5Command_Click;

                            // The cascade removes surplus entries from the top: 3 projects remove
                            // entries 5 and 4, leaving 1 to 3.
                            if (DBProjectsArray.Count <= 4)
                            {
                                this.changeProjectCommand.Commands.Remove(changeProject5Command);
                                this.changeProject5Command.Click -= this.ChangeProject5Command_Click;
                            }
                            if (DBProjectsArray.Count <= 3)
                            {
                                this.changeProjectCommand.Commands.Remove(changeProject4Command);
                                this.changeProject4Command.Click -= this.ChangeProject4Command_Click;
                            }
                            if (DBProjectsArray.Count <= 2)
                            {
                                this.changeProjectCommand.Commands.Remove(changeProject3Command);
                                this.changeProject3Command.Click -= this.ChangeProject3Command_Click;
                            }
                            if (DBProjectsArray.Count == 1)
                            {
                                this.changeProjectCommand.Commands.Remove(changeProject2Command);
                                this.changeProject2Command.Click -= this.ChangeProject2Command_Click;
                            }

                            int i = 0;
                            // Texts and Tags are assigned by position. This relies on the projects
                            // enumerating in sorted order and on the sub-commands being in order 1
                            // to 5.
                            foreach (KeyValuePair<short, DataRow> kvp in DBProjectsArray)
                            {
                                this.changeProjectCommand.Commands[i].Properties.Text = kvp.Value["projectName"].ToString() + " (" + kvp.Value["created_at"].ToString() + ")";
                                // The Tag holds the project key, which the ChangeProjectN handlers
                                // read back with Convert.ToInt16.
                                this.changeProjectCommand.Commands[i].Properties.Tag = kvp.Key;
                                i++;
                            }
                        }
                        else
                            this.changeProjectCommand.Click += this.ChangeProjectCommand_Click;
                    }

                    if ((tn as BaseTreeNode).CanContextMenuCopyParameters)
                        this.contextMenu.Commands.Add(copyParametersCommand);

                    if ((tn as BaseTreeNode).CanContextMenuPasteParameters)
                    {
                        // Pasting parameters needs clipboard data in the format named after
                        // ParameterClipboardObject and at least one communication module.
                        IDataObject data = Clipboard.GetDataObject();
                        string format = typeof(ParameterClipboardObject).FullName;
                        if (data == null || !data.GetDataPresent(format) || mainForm.communicationModule.GetModuleCount() == 0)
                            pasteParametersCommand.Enabled = false;
                        else
                            pasteParametersCommand.Enabled = true;
                        this.contextMenu.Commands.Add(pasteParametersCommand);
                    }

                    if ((tn as BaseTreeNode).CanContextMenuCopy)
                    {
                        copyCommand.Properties.BeginGroup = true;
                        this.contextMenu.Commands.Add(copyCommand);
                    }

                    if ((tn as BaseTreeNode).CanContextMenuPaste)
                    {
                        pasteCommand.Properties.BeginGroup = true;
                        IDataObject data = Clipboard.GetDataObject();
                        string format = typeof(MeasuringClipboardObject).FullName;
                        // Pasting a measurement follows the same rule with the
                        // MeasuringClipboardObject format.
                        if (data == null || !data.GetDataPresent(format) || mainForm.communicationModule.GetModuleCount() == 0)
                            pasteCommand.Enabled = false;
                        else
                            pasteCommand.Enabled = true;
                        this.contextMenu.Commands.Add(pasteCommand);
                    }

                    if ((tn as BaseTreeNode).CanContextMenuImport)
                        this.contextMenu.Commands.Add(importDataCommand);

                    if ((tn as BaseTreeNode).CanContextMenuDelete)
                    {
                        // A node whose text equals one of these localized names, or String24
                        // followed by "c", gets no delete entry unless it is a module node.
                        string[] predefinedStrings = { LocalText.getLocalString("String11"), LocalText.getLocalString("String12"), LocalText.getLocalString("String22"), LocalText.getLocalString("String23"), LocalText.getLocalString("String24"), LocalText.getLocalString("String29"), LocalText.getLocalString("String30"), LocalText.getLocalString("String31"), LocalText.getLocalString("String343"), LocalText.getLocalString("String24") + "c" };
                        if (!predefinedStrings.Contains(tn.Text) || (tn as BaseTreeNode) is DBHysteresisModuleTreeNode || (tn as BaseTreeNode) is DBStepResponseModuleTreeNode || (tn as BaseTreeNode) is HysteresisModuleTreeNode || (tn as BaseTreeNode) is StepResponseModuleTreeNode)
                            this.contextMenu.Commands.Add(this.deleteCommand);
                    }

                    if ((tn as BaseTreeNode).CanContextMenuRename)
                    {
                        this.renameCommand.Properties.BeginGroup = true;
                        this.contextMenu.Commands.Add(renameCommand);
                    }
                    if ((tn as BaseTreeNode).CanContextMenuPrint)
                    {
                        this.printCommand.Enabled = true;
                        printCommand.Properties.BeginGroup = true;
                        this.contextMenu.Commands.Add(printCommand);
                    }
                    if ((tn as BaseTreeNode).CanContextMenuPageSetup)
                    {
                        this.pageSetupCommand.Enabled = true;
                        this.contextMenu.Commands.Add(pageSetupCommand);
                    }
                    if ((tn as BaseTreeNode).CanContextMenuPrintPreview)
                    {
                        this.printPreviewCommand.Enabled = true;
                        this.contextMenu.Commands.Add(printPreviewCommand);
                    }

                    // Writing to the database is offered only for nodes that have children.
                    if ((tn as BaseTreeNode).Nodes.Count > 0 && (tn as BaseTreeNode).CanContextMenuInsertDB)
                        this.contextMenu.Commands.Add(insertDBCommand);

                    if (adminMode && (tn as BaseTreeNode).CanContextMenuCalcR)
                    {
                        this.calcRCommand.Properties.BeginGroup = true;
                        this.contextMenu.Commands.Add(calcRCommand);
                    }

                    contextMenu.Show(this, MousePosition);
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                Point p = new Point(e.X, e.Y);
                TreeNode tn = GetNodeAt(p);
                // A left click on the already selected node switches label editing off, so the
                // second click does not start an in-place rename. F2 and the rename entry switch
                // it on again.
                if (tn != null && tn == this.SelectedNode)
                    this.LabelEdit = false;
            }
        }

        /// <summary>
        /// Methode sortiert die Projekte nach Namen.
        /// </summary>
        /// <param name="DBProjectsArray">Der Arrayvariable und die gesamten Projekte werden sortiert.</param>
        private void SortDBProjects(Dictionary<short, DataRow> DBProjectsArray)
        {
            // CompareTo orders names by the current culture's rules.
            List<KeyValuePair<Int16, DataRow>> liste = DBProjectsArray.ToList();
            liste.Sort(delegate (KeyValuePair<short, DataRow> pair1, KeyValuePair<short, DataRow> pair2)
            {
                return pair1.Value["projectName"].ToString().CompareTo(pair2.Value["projectName"].ToString());
            });
            // The sorted order survives only as the dictionary's enumeration order after Clear and
            // re-adding, and the menu builder relies on it.
            DBProjectsArray.Clear();
            liste.ForEach(item => DBProjectsArray.Add(item.Key, item.Value));
        }

        /// <summary>
        /// Verschiebt den ausgewählten Datensatz in das gewählte Projekt und lädt die Datenbankknoten neu. 
        /// </summary>
        /// <param name="sender">NCommand</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void ChangeProject5Command_Click(object sender, CommandEventArgs e)
        {
            // Tag holds the project key set when the menu was built. selected must be a node
            // carrying a database GUID.
            DataBase.MoveToProject((selected as BaseTreeNode).DataBaseGUID.ToString(), Convert.ToInt16(changeProject5Command.Properties.Tag));
            // Only the database nodes are reloaded. With the project filter active, the moved
            // record leaves the list.
            ReloadDBNodes();
        }

		/// <summary>
		/// Verschiebt den ausgewählten Datensatz in das gewählte Projekt und lädt die Datenbankknoten neu. 
		/// </summary>
		/// <param name="sender">NCommand</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void ChangeProject4Command_Click(object sender, CommandEventArgs e)
        {
            DataBase.MoveToProject((selected as BaseTreeNode).DataBaseGUID.ToString(), Convert.ToInt16(changeProject4Command.Properties.Tag));
            ReloadDBNodes();
        }

		/// <summary>
		/// Verschiebt den ausgewählten Datensatz in das gewählte Projekt und lädt die Datenbankknoten neu. 
		/// </summary>
		/// <param name="sender">NCommand</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void ChangeProject3Command_Click(object sender, CommandEventArgs e)
        {
            DataBase.MoveToProject((selected as BaseTreeNode).DataBaseGUID.ToString(), Convert.ToInt16(changeProject3Command.Properties.Tag));
            ReloadDBNodes();
        }

		/// <summary>
		/// Verschiebt den ausgewählten Datensatz in das gewählte Projekt und lädt die Datenbankknoten neu. 
		/// </summary>
		/// <param name="sender">NCommand</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void ChangeProject2Command_Click(object sender, CommandEventArgs e)
        {
            DataBase.MoveToProject((selected as BaseTreeNode).DataBaseGUID.ToString(), Convert.ToInt16(changeProject2Command.Properties.Tag));
            ReloadDBNodes();
        }

		/// <summary>
		/// Verschiebt den ausgewählten Datensatz in das gewählte Projekt und lädt die Datenbankknoten neu. 
		/// </summary>
		/// <param name="sender">NCommand</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void ChangeProject1Command_Click(object sender, CommandEventArgs e)
        {
            DataBase.MoveToProject((selected as BaseTreeNode).DataBaseGUID.ToString(), Convert.ToInt16(changeProject1Command.Properties.Tag));
            ReloadDBNodes();
        }

        /// <summary>
        /// Falls die Datenbank angeschlossen ist erhält der Nutzer die Möglichkeit den Datensatz in ein vorhandenes Projekt zu verschieben.
        /// </summary>
        /// <param name="sender">Projektbaum.</param>
        /// <param name="e">leere Eventklasse.</param>
        private void ChangeProjectCommand_Click(object sender, EventArgs e)
        {
            //Öffnet das Fenster zur Projektauswahl.  
            ProjectSelectForm projectSelectForm = new ProjectSelectForm();
            DialogResult dialogResult = projectSelectForm.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // On OK the whole tree is rebuilt with FillTreeView, which also recreates the live
                // measurement node. The direct entries only reload database nodes.
                DataBase.MoveToProject((selected as BaseTreeNode).DataBaseGUID.ToString(), projectSelectForm.selectedProjectID);
                FillTreeView();
            }
        }

        /// <summary>
        /// Übernimmt die Auswahl und aktiviert das Projektfenster des Hauptfensters.
        /// </summary>
        /// <param name="sender">Projektbaum.</param>
        /// <param name="e">Ereignisargumente je nach Event.</param>
        private void ProjectTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;

			// While measuring, the control's selection moves but selected keeps the old node.
			if (statusbarService == null || statusbarService.StatusPanel_Measuring())
                return;
            else
                this.Selected = e.Node;
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            // Every accepted selection activates the project panel.
            mainForm.ProjectPanel.Activate(); 
        }
        #endregion

        #region Properties

        /// <summary>
        /// Die globale Variable <i>selected</i> wird durch den zugewiesenen Parameter bestimmt. Diese Variable entspricht immer dem letztgewählten Node. 
        /// </summary>
        public TreeNode Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // The field is set before the event and before the control's selection, so
                // handlers already see the new node in selected. Setting base.SelectedNode to
                // another node raises BeforeSelect and AfterSelect. Unless measuring, those
                // handlers pass this new node to OnBeforeSelectionChanged and call this setter
                // again, so OnSelectionChanged fires twice.
                selected = value;
                if (this.OnSelectionChanged != null)
                    this.OnSelectionChanged(this, selected); 

                base.SelectedNode = selected;
            }
        }
        /// <summary>
        /// Das ausgewählte Objekt wird als Messungsknoten <i>MeasuringTreeNode measuringTreeNode</i> nachträglich interpretiert, falls die Unterklasse den Typ MeasuringTreeNode hat. 
        /// </summary>
        public object RefMeasuringTreeNode
        {
            get
            {
                return refMeasuringTreeNode;
            }
            set
            {
                refMeasuringTreeNode = value;
            }
        }
        /// <summary>
        /// Das ausgewählte Objekt wird als Datenbankknoten <i>DataBaseTreeNode dataBaseTreeNode</i> nachträglich interpretiert, falls die Unterklasse den Typ DataBaseTreeNode hat. 
        /// </summary>
        public object RefDataBaseTreeNode
        {
            get
            {
                return refDataBaseTreeNode;
            }
            set
            {
                refDataBaseTreeNode = value;
            }
        }
#endregion

        #region ITreeViewService Members
        //Die folgenden Methoden lösen die jeweiligen Ereignisse des TreeViewService aus. 

		/// <summary>
		/// Fügt den Knoten dem ausgewählten Knoten hinzu und löst das Ereignis <i>OnInsert</i> aus.  
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void Insert(object sender, TreeNode treeNode)
        {
            // The node goes under selected, not under a node passed in, so callers set the
            // selection to the target folder first.
            selected.Nodes.Add(treeNode);
            // The event follows the Add, so handlers find the node already in the tree.
            if (this.OnInsert != null)
                this.OnInsert(this, treeNode);
        }

        /// <summary>
        /// Löst das Ereignis <i>OnCopy</i> aus.  
        /// </summary>
        /// <param name="sender">TreeViewService</param>
        /// <param name="treeNode">Der jeweilige Knoten, mit dem Service. </param>
        public void Copy(object sender, TreeNode treeNode)
        {
            if (this.OnCopy != null)
                this.OnCopy(this, treeNode);
        }

        /// <summary>
        /// Löst das Ereignis <i>OnPaste</i> aus und wählt anschließend den zuletzt eingefügten Messungsknoten aus.  
        /// </summary>
        /// <param name="sender">TreeViewService</param>
        /// <param name="treeNode">Der jeweilige Knoten.</param>
        public void Paste(object sender, TreeNode treeNode)
        {
            if (this.OnPaste != null)
                this.OnPaste(this, treeNode);
            // The last node under the live measurement node is selected, whatever the handlers
            // added. With no children the selection is cleared.
            this.SelectedNode = measuringTreeNode.LastNode; 
        }

        /// <summary>
        /// Löst das Ereignis <i>OnCopyParameters</i> aus.  
        /// </summary>
        /// <param name="sender">TreeViewService</param>
        /// <param name="treeNode">Der jeweilige Knoten, mit dem Service. </param>
        public void CopyParameters(object sender, TreeNode treeNode)
        {
            if (this.OnCopyParameters != null)
                this.OnCopyParameters(this, treeNode);
        }

		/// <summary>
		/// Löst das Ereignis <i>OnPasteParameters</i> aus und wählt anschließend den zuletzt eingefügten Messungsknoten aus.  
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void PasteParameters(object sender, TreeNode treeNode)
        {
            if (this.OnPasteParameters != null)
                this.OnPasteParameters(this, treeNode);
            // As in Paste, the measurement's last node becomes the selection.
            this.SelectedNode = measuringTreeNode.LastNode;
        }

        /// <summary>
        /// Löst das Ereignis <i>OnCreateDatasheet</i> aus.
        /// </summary>
        /// <param name="sender">TreeViewService</param>
        /// <param name="treeNode">Der jeweilige Knoten.</param>
        public void CreateDatasheet(object sender, TreeNode treeNode)
        {
            if (this.OnCreateDatasheet != null)
                this.OnCreateDatasheet(this, treeNode);
        }

        /// <summary>
        /// Löst das Ereignis <i>OnSaveDatasheet</i> aus.
        /// </summary>
        /// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
        public void SaveDatasheet(object sender, TreeNode treeNode)
        {
            if (this.OnSaveDatasheet != null)
                this.OnSaveDatasheet(this, treeNode);
        }

        /// <summary>
        /// Löst das Ereignis <i>OnExportData</i> aus.
        /// </summary>
        /// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
        public void ExportData(object sender, TreeNode treeNode)
        {
            if (this.OnExportData != null)
                this.OnExportData(this, treeNode);
        }

		/// <summary>
		/// Löst das Ereignis <i>OnImportData</i> aus.
		/// Anschließend wird die Projektbaumansicht <i>ReloadDBNodes</i> aktualisiert. 
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void ImportData(object sender, TreeNode treeNode)
        {
            if (this.OnImportData != null)
                this.OnImportData(this, treeNode);
            // The database nodes are reloaded after the handlers ran.
            this.ReloadDBNodes(); 
        }

        /// <summary>
        /// Löst das Ereignis <i>OnExportXML</i> aus.
        /// </summary>
        /// <param name="sender">TreeViewService</param>
        /// <param name="treeNode">Der jeweilige Knoten.</param>
        public void ExportXML(object sender, TreeNode treeNode)
        {
            if (this.OnExportXML != null)
                this.OnExportXML(this, treeNode);
        }

        /// <summary>
        /// Entfernt den Knoten aus dem Baum und löst das Ereignis <i>OnDelete</i> aus. 
        /// </summary>
        /// <param name="sender">TreeViewService</param>
        /// <param name="treeNode">Der jeweilige Knoten.</param>
        public void Delete(object sender, TreeNode treeNode)
        {
            treeNode.Remove();

            // The node is removed before OnDelete, so handlers receive a node already detached
            // from the tree.
            if(this.OnDelete != null)
                this.OnDelete(this, treeNode);
        }

		/// <summary>
		/// Löst das Ereignis <i>OnPrint</i> aus. 
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void Print(object sender, TreeNode treeNode)
        {
            if (this.OnPrint != null)
                this.OnPrint(this, treeNode);
        }

		/// <summary>
		/// Löst das Ereignis <i>OnPrintPreview</i> aus. 
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void PrintPreview(object sender, TreeNode treeNode)
        {
            if (this.OnPrintPreview != null)
                this.OnPrintPreview(this, treeNode);
        }

		/// <summary>
		/// Löst das Ereignis <i>OnPageSetup</i> aus. 
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void PageSetup(object sender, TreeNode treeNode)
        {
            if (this.OnPageSetup != null)
                this.OnPageSetup(this, treeNode);
        }

        /// <summary>
        /// Löst das Ereignis <i>OnWriteToDataBase</i> aus.
        /// </summary>
        /// <param name="sender">TreeViewService</param>
        /// <param name="treeNode">Der jeweilige Knoten.</param>
        public void WriteToDataBase(object sender, TreeNode treeNode)
        {
            if (this.OnWriteToDataBase != null)
                this.OnWriteToDataBase(this, treeNode);
        }

		/// <summary>
		/// Löst das Ereignis <i>OnDeleteFromDataBase</i> aus.
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void DeleteFromDataBase(object sender, TreeNode treeNode)
        {
            if (this.OnDeleteFromDataBase != null)
                this.OnDeleteFromDataBase(this, treeNode);
        }

		/// <summary>
		/// Löst das Ereignis <i>OnBeforeSelectionChanged</i> mit dem bisher ausgewählten Knoten aus.
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void BeforeSelectionChanged(object sender, TreeNode treeNode)
        {
            // The treeNode argument is ignored, and subscribers get the stored selected node.
            if (this.OnBeforeSelectionChanged != null)
                this.OnBeforeSelectionChanged(this, selected);
        }

		/// <summary>
		/// Löst das Ereignis <i>OnSelectionChanged</i> aus.
		/// </summary>
		/// <param name="sender">TreeViewService</param>
		/// <param name="treeNode">Der jeweilige Knoten.</param>
		public void SelectionChanged(object sender, TreeNode treeNode)
        {
            if (this.OnSelectionChanged != null)
                this.OnSelectionChanged(this, treeNode);
        }

        /// <summary>
        /// Löst das Ereignis <i>OnRename</i> aus.
        /// </summary>
        /// <param name="sender">TreeViewService</param>
        /// <param name="treeNode">Der jeweilige Knoten.</param>
        public void Rename(object sender, TreeNode treeNode)
        {
            if (this.OnRename != null)
                this.OnRename(this, treeNode);
        }
        #endregion

        #region Events

        /// <summary>
        /// Der EventHandler für Insert-Aktion 
        /// </summary>
        public event TreeViewServiceEventHandler OnInsert;

        /// <summary>
        /// Der EventHandler für Copy-Aktion 
        /// </summary>
        public event TreeViewServiceEventHandler OnCopy;

        /// <summary>
        /// Der EventHandler für Paste-Aktion 
        /// </summary>
        public event TreeViewServiceEventHandler OnPaste;

        /// <summary>
        /// Der Eventhandler für CopyParameter-Aktion 
        /// </summary>
		public event TreeViewServiceEventHandler OnCopyParameters;

        /// <summary>
        /// Der Eventhandler für PasteParameter-Aktion 
        /// </summary>
        public event TreeViewServiceEventHandler OnPasteParameters;

        /// <summary>
        /// Der Eventhandler bei Erstellung neuer Datenblätter 
        /// </summary>
        public event TreeViewServiceEventHandler OnCreateDatasheet;

		/// <summary>
		/// Der Eventhandler bei Speicherung der Datenblätter 
		/// </summary>
		public event TreeViewServiceEventHandler OnSaveDatasheet;

		/// <summary>
		/// Der Eventhandler bzgl. des Datenexports 
		/// </summary>
		public event TreeViewServiceEventHandler OnExportData;

        /// <summary>
        /// Der Eventhandler bzgl. des Dateneimports 
        /// </summary>
        public event TreeViewServiceEventHandler OnImportData;

        /// <summary>
        /// Der Eventhandler bzgl. des XML-Exports 
        /// </summary>
        public event TreeViewServiceEventHandler OnExportXML;

		/// <summary>
		/// Der Eventhandler bzgl. der Löschaktion 
		/// </summary>
		public event TreeViewServiceEventHandler OnDelete;

		/// <summary>
		/// Der Eventhandler bzgl. des Datenbankschreibaktion
		/// </summary>
		public event TreeViewServiceEventHandler OnWriteToDataBase;

        /// <summary>  
        /// Der Eventhandler bzgl. Löschen in der Datenbank.
        /// </summary>
        public event TreeViewServiceEventHandler OnDeleteFromDataBase;

        /// <summary>
        /// Der Eventhandler bzgl. Auswahl von Knoten
        /// </summary>
        public event TreeViewServiceEventHandler OnSelectionChanged;

        /// <summary>
        /// Der Eventhandler vor der Auswahl des Knotens 
        /// </summary>
        public event TreeViewServiceEventHandler OnBeforeSelectionChanged;

        /// <summary>
        /// Der Eventhandler bzgl. der Umbenennungsaktion 
        /// </summary>
        public event TreeViewServiceEventHandler OnRename;

        /// <summary>
        /// Der Eventhandler bzgl. der Druckaktion 
        /// </summary>
        public event TreeViewServiceEventHandler OnPrint;

        /// <summary>
        /// Der Eventhandler bzgl. der Druckvorschau 
        /// </summary>
        public event TreeViewServiceEventHandler OnPrintPreview;

        /// <summary>
        /// Der Eventhandler bzgl. der Druckvorlage 
        /// </summary>
		public event TreeViewServiceEventHandler OnPageSetup;

		#endregion

		#region Designer Events (ContextMenu)

		/// <summary>
		/// Der Projektbaumknoten wird kollabiert. 
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void CollapseCommand_Click(object sender, CommandEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.BeginUpdate();
            this.Selected.Collapse();
            this.EndUpdate();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Copy-Button
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void CopyCommand_Click(object sender, CommandEventArgs e)
        {
            Copy(this, this.Selected);
        }

        /// <summary>
        /// Paste-Button
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void PasteCommand_Click(object sender, CommandEventArgs e)
        {
            Paste(this, this.Selected);
        }

        /// <summary>
        /// Datenblatt Speicherung
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void SaveDatasheetCommand_Click(object sender, CommandEventArgs e)
        {
            SaveDatasheet(this, this.Selected);
        }

		/// <summary>
		/// Datenexport
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void ExportASCIICommand_Click(object sender, CommandEventArgs e)
        {
            ExportData(this, this.Selected);
        }

		/// <summary>
		/// XML Export
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void ExportXMLCommand_Click(object sender, CommandEventArgs e)
        {
            ExportXML(this, this.Selected);
        }

        /// <summary>
        /// XML Export
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void ExportXMLFileCommand_Click(object sender, CommandEventArgs e)
        {
			ExportXML(this, this.Selected);
        }

        /// <summary>
        /// Datenimport
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        public void ImportDataCommand_Click(object sender, CommandEventArgs e)
        {
            ImportData(this, this.Selected);
        }

		/// <summary>
		/// Parameterkopie
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void CopyParametersCommand_Click(object sender, CommandEventArgs e)
        {
            CopyParameters(this, this.Selected);
        }

		/// <summary>
		/// Parameterpaste
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void PasteParametersCommand_Click(object sender, CommandEventArgs e)
        {
            PasteParameters(this, this.Selected);
        }

        /// <summary>
        /// Löscht den ausgewählten Knoten. Danach wird die Auswahl im Projektbaum aktualisiert. 
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void DeleteCommand_Click(object sender, CommandEventArgs e)
        {
            Delete(this, this.Selected);

            // After removal the control has moved its selection, while selected still points to
            // the removed node until this line. The setter already raises OnSelectionChanged, so
            // the call below raises it a second time.
            this.Selected = this.SelectedNode;
            this.SelectionChanged(this, this.SelectedNode);

			MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
			// The main form's export menu entry is refreshed after the project content changed.
			mainForm.Set_Project_Export_MenuItem(); 
		}

		/// <summary>
		/// Aktualisierung in die Datenbank wird ausgelöst. 
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void InsertDBCommand_Click(object sender, CommandEventArgs e)
        {
            WriteToDataBase(this, this.selected);
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
			mainForm.Set_Project_Export_MenuItem(); 
		}

		/// <summary>
		/// Datenbank-Parameter löschen
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void DeleteDBCommand_Click(object sender, CommandEventArgs e)
        {
            Delete(this, this.Selected);
            this.Nodes.Remove(this.Selected);
            this.Selected = this.SelectedNode; 
        }

        /// <summary>
        /// Klappt den ausgewählten Knoten aus; bei gedrückter Strg-Taste mit all seinen Unterknoten. 
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void ExpandCommand_Click(object sender, CommandEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // The tree is hidden and the main form repainted before expanding. Only Ctrl on its
            // own, not combined with other modifiers, expands all levels.
            this.Hide();
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            mainForm.Refresh();
            this.BeginUpdate();
            if (ModifierKeys == Keys.Control)
                Selected.ExpandAll();
            else
                Selected.Expand();
            this.EndUpdate();
            this.Show();
            Cursor.Current = Cursors.Default;
        }

		/// <summary>
		/// Print-Aktion wird hier gestartet. 
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void PrintCommand_Click(object sender, CommandEventArgs e)
        {
            Print(this, this.Selected);
        }

		/// <summary>
		/// Druckansicht wird hier gestartet. 
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void PrintPreviewCommand_Click(object sender, CommandEventArgs e)
        {
            PrintPreview(this, this.Selected);
        }

		/// <summary>
		/// Druckeinstellungen über einen Druckvorlagendialog. 
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void PageSetupCommand_Click(object sender, CommandEventArgs e)
        {
            PageSetup(this, this.Selected);
        }

		/// <summary>
		/// Legt eine neue Sprungantwortmessung im ausgewählten Ordner an und startet die Umbenennung.
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void StepResponseCommand_Click(object sender, CommandEventArgs e)
        {
            // New measurements can only be created inside a folder node; on other nodes the click
            // does nothing.
            if ((this.SelectedNode as BaseTreeNode).CurrentType == enumTreeNodeTypes.Folder)
            {
                TreeNode newNode = new StepResponseModuleTreeNode(DataBase.GetAutoName(this.SelectedNode.Text));
                // Insert adds under selected, which the right-click or the F8 handling has set to
                // this folder.
                Insert(this, newNode);
                Selected = newNode;
                // LabelEdit must be on before BeginEdit. The resulting BeforeLabelEdit goes
                // through the delayed two-pass start.
                LabelEdit = true;
                newNode.BeginEdit();
            }
        }

        /// <summary>
        /// Legt eine neue Hysteresemessung im ausgewählten Ordner an und startet die Umbenennung. 
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void HystersisCommand_Click(object sender, CommandEventArgs e)
        {
			// Same folder rule as for step responses.
			if ((this.SelectedNode as BaseTreeNode).CurrentType == enumTreeNodeTypes.Folder)
            {
                TreeNode newNode = new HysteresisModuleTreeNode(DataBase.GetAutoName(this.SelectedNode.Text));
                Insert(this, newNode);
                Selected = newNode;
                LabelEdit = true;
                newNode.BeginEdit();
            }
        }

		/// <summary>
		/// Startet die Umbenennung des ausgewählten Knotens. 
		/// </summary>
		/// <param name="sender">ContextMenuButton</param>
		/// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
		private void RenameCommand_Click(object sender, CommandEventArgs e)
        {
            this.LabelEdit = true;
            this.SelectedNode.BeginEdit();
        }
        #endregion

        #region Calculations (ContextMenu)

        /// <summary>
        /// Berechnet die induzierte Spannung unter Berücksichtigung des dynamischen Widerstandes R(t) aus U(t) und I(t) 
        /// und speichert das Ergebnis als neue Charakteristik in der Datenbank.
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void CalcUindWithDynRCommand_Click(object sender, CommandEventArgs e)
        {
            // Siblings are matched by the exact texts "I(t)" and "U(t)". When several match the
            // last one wins, and a missing one leaves the freshly created empty BaseTreeNode in
            // use.
            BaseTreeNode currentNode = new BaseTreeNode();
            BaseTreeNode voltageNode = new BaseTreeNode();
            BaseTreeNode resistanceNode = this.SelectedNode as BaseTreeNode;

            foreach (BaseTreeNode childNode in this.SelectedNode.Parent.Nodes)
            {
                if (childNode.Text == "I(t)")
                    currentNode = childNode;
                else if (childNode.Text == "U(t)")
                    voltageNode = childNode;
            }

            // The connection is never opened explicitly, because Fill and Update open and close it
            // themselves.
            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
            SqlCommand command = new SqlCommand("", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);

            command.CommandText = "SELECT * FROM Characteristic WHERE [CharacteristicGUID]=@id";
            adapter.SelectCommand.Parameters.AddWithValue("@id", currentNode.DataBaseGUID);
            DataSet characteristicSet = new DataSet();
            adapter.Fill(characteristicSet);

            DataSet currentCharts = new DataSet();
            // Ordering by SeriesID and Counter makes the three result sets line up by position.
            // The loop below pairs rows by index, so U(t) and R(t) need at least as many rows as
            // I(t).
            command.CommandText = "SELECT ChartsGUID,SeriesID,Counter,IsPermanent,xValue,yValue FROM Charts WHERE [ChartsGUID]=@id ORDER BY SeriesID,Counter ASC";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", currentNode.DataBaseGUID);
            adapter.Fill(currentCharts);

            DataSet voltageCharts = new DataSet();
            command.CommandText = "SELECT ChartsGUID,SeriesID,Counter,IsPermanent,xValue,yValue FROM Charts WHERE [ChartsGUID]=@id ORDER BY SeriesID,Counter ASC";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", voltageNode.DataBaseGUID);
            adapter.Fill(voltageCharts);

            DataSet resistanceCharts = new DataSet();
            command.CommandText = "SELECT ChartsGUID,SeriesID,Counter,IsPermanent,xValue,yValue FROM Charts WHERE [ChartsGUID]=@id ORDER BY SeriesID,Counter ASC";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", resistanceNode.DataBaseGUID);
            adapter.Fill(resistanceCharts);

            // The whole Characteristic table is loaded only so the command builder can append one
            // row.
            command.CommandText = "SELECT * FROM Characteristic";
            adapter.SelectCommand.Parameters.Clear();
            DataSet allCharacteristics = new DataSet();
            adapter.Fill(allCharacteristics, "Characteristic");
            DataTable characteristicTable = allCharacteristics.Tables["Characteristic"];

            //Neue Charakteristik auf Basis von I(t) anlegen
            DataRow newRow = characteristicTable.NewRow();
            // All columns are copied from the I(t) characteristic, including its module link. Only
            // the fields set below differ.
            newRow.ItemArray = characteristicSet.Tables[0].Rows[0].ItemArray;
            Guid newGUID = Guid.NewGuid();
            newRow["Title"] = LocalText.getLocalString("String350");
            // The display name mirrors the suffix of the clicked node: a four-character text gives
            // the bare String350 title, otherwise a space plus the text after position 5 is
            // appended. The context menu looks for this name to stop offering the command.
            if (resistanceNode.Text.Length == 4)
                newRow["Display"] = newRow["Title"];
            else
                newRow["Display"] = newRow["Title"]?.ToString() + " " + resistanceNode.Text.Substring(5);
            newRow["TitleX"] = LocalText.getLocalString("String25") + ", " + LocalText.getLocalString("String26");
            newRow["TitleY"] = LocalText.getLocalString("String27") + ", " + LocalText.getLocalString("String28");
            newRow["Changedate"] = DateTime.Now;
            newRow["Comment"] = "";
            newRow["CharacteristicGUID"] = newGUID;
            // Rows.Add with ItemArray adds a new row holding copied values. newRow itself stays
            // detached and is read again below only for its Display text.
            characteristicTable.Rows.Add(newRow.ItemArray);
            // The builder derives the INSERT from the adapter's current SELECT when Update runs.
            // CommandText must therefore still be the single-table Characteristic query at that
            // point.
            new SqlCommandBuilder(adapter);
            adapter.Update(allCharacteristics, "Characteristic");

            //Uind = U - I * R
            int index = 0;
            // The I(t) rows are reused as output: ChartsGUID is replaced and yValue becomes U −
            // I·R, keeping xValue, SeriesID and Counter. Example: U 5.0 V, I 0.5 A and R 2.0 Ω
            // give 4.0 V.
            foreach (DataRow row in currentCharts.Tables[0].Rows)
            {
                row[0] = newGUID;
                row[5] = Convert.ToDouble(voltageCharts.Tables[0].Rows[index][5]) - Convert.ToDouble(currentCharts.Tables[0].Rows[index][5]) * Convert.ToDouble(resistanceCharts.Tables[0].Rows[index][5]);
                index++;
            }

            // SqlBulkCopy built from the connection string opens its own connection. FireTriggers
            // lets insert triggers on dbo.Charts run for the copied rows.
            using (SqlConnection bulkConnection = new SqlConnection(DataBase.ConnectionString))
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DataBase.ConnectionString, SqlBulkCopyOptions.FireTriggers))
            {
                bulkConnection.Open();
                bulkCopy.DestinationTableName = "dbo.Charts";
                // Without column mappings the copy maps by ordinal, so the six selected columns
                // must be in the column order of dbo.Charts.
                bulkCopy.WriteToServer(currentCharts.Tables[0]);
            }

            // The characteristic row and the chart points are written in two separate operations
            // before the node is added. The tree is not reloaded from the database.
            BaseTreeNode newNode = currentNode.Clone() as BaseTreeNode;
            newNode.DataBaseGUID = newGUID;
            newNode.Text = newRow["Display"].ToString();
            this.SelectedNode.Parent.Nodes.Add(newNode);
        }

        /// <summary>
        /// Berechnet den dynamischen Widerstand R(t) der ausgewählten Messung. Für die definierten Segmente wird der Widerstand aus den Mittelwerten 
        /// von U(t) und I(t) bestimmt, für die übrigen Segmente wird er über den Energieeintrag interpoliert.
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void CalcRCommand_Click(object sender, CommandEventArgs e)
        {
            BaseTreeNode currentNode = new BaseTreeNode();
            BaseTreeNode voltageNode = new BaseTreeNode();
            BaseTreeNode moduleNode = this.SelectedNode as BaseTreeNode;

            // Here the clicked node is the module itself, so I(t) and U(t) are looked up among its
            // own children. A missing one leaves the freshly created empty BaseTreeNode in use.
            foreach (BaseTreeNode childNode in this.SelectedNode.Nodes)
            {
                if (childNode.Text == "I(t)")
                    currentNode = childNode;
                else if (childNode.Text == "U(t)")
                    voltageNode = childNode;
            }

            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
            SqlCommand command = new SqlCommand("", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);

            // Only the first Measurements row of the module is used later, for SamplingInterval
            // inside ProcessRTDefinition.
            command.CommandText = "SELECT * FROM Measurements WHERE [ModuleGUID]=@id";
            adapter.SelectCommand.Parameters.AddWithValue("@id", moduleNode.DataBaseGUID);
            DataSet measurementSet = new DataSet();
            adapter.Fill(measurementSet);

            // The @id parameter is not reset, so Metadata is matched on measurement_guid equal to
            // the module GUID.
            command.CommandText = "SELECT measurement_guid,parameter,value FROM Metadata WHERE [measurement_guid]=@id";
            DataSet metadataSet = new DataSet();
            adapter.Fill(metadataSet);

            Dictionary<int, uint> segmentDefinitions = ProcessRTDefinition(measurementSet, metadataSet);
            // Two or more defined segments are required, because the interpolation below needs two
            // known resistances to derive a ratio between energy and resistance change.
            if (segmentDefinitions.Count < 2)
            {
                MessageBox.Show(LocalText.getLocalString("String346"), LocalText.getLocalString("String347"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            command.CommandText = "SELECT * FROM Characteristic WHERE [CharacteristicGUID]=@id";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", currentNode.DataBaseGUID);
            DataSet characteristicSet = new DataSet();
            adapter.Fill(characteristicSet);

            //Alle Serien von I(t) und U(t) einlesen
            List<DataSet> currentSeries = new List<DataSet>();
            // Series are read one SeriesID at a time from 0, so a list position equals the
            // SeriesID only while no ID is skipped.
            List<DataSet> voltageSeries = new List<DataSet>();
            int seriesID = 0;
            int rowCount;
            do
            {
                DataSet currentSet = new DataSet();
                command.CommandText = "SELECT ChartsGUID,SeriesID,Counter,IsPermanent,xValue,yValue FROM Charts WHERE [ChartsGUID]=@id AND SeriesID=@serie ORDER BY Counter ASC";
                adapter.SelectCommand.Parameters.Clear();
                adapter.SelectCommand.Parameters.AddWithValue("@id", currentNode.DataBaseGUID);
                adapter.SelectCommand.Parameters.AddWithValue("@serie", seriesID);
                adapter.Fill(currentSet);
                rowCount = currentSet.Tables[0].Rows.Count;
                if (rowCount > 0)
                    currentSeries.Add(currentSet);

                DataSet voltageSet = new DataSet();
                command.CommandText = "SELECT ChartsGUID,SeriesID,Counter,IsPermanent,xValue,yValue FROM Charts WHERE [ChartsGUID]=@id AND SeriesID=@serie ORDER BY Counter ASC";
                adapter.SelectCommand.Parameters.Clear();
                adapter.SelectCommand.Parameters.AddWithValue("@id", voltageNode.DataBaseGUID);
                adapter.SelectCommand.Parameters.AddWithValue("@serie", seriesID);
                adapter.Fill(voltageSet);
                // The loop ends at the first SeriesID for which U(t) returns no rows. The I(t) row
                // count is overwritten before the test and only decides whether the I(t) set is
                // kept.
                rowCount = voltageSet.Tables[0].Rows.Count;
                if (rowCount > 0)
                    voltageSeries.Add(voltageSet);

                // DataSet.Dispose does not clear its tables, so the sets already stored in the
                // lists stay usable.
                currentSet.Dispose();
                voltageSet.Dispose();
                seriesID++;
            } while (rowCount > 0);

            //Widerstand der definierten Segmente aus den letzten Messpunkten bestimmen
            string comment = "";
            Dictionary<int, double> segmentResistances = new Dictionary<int, double>();
            foreach (KeyValuePair<int, uint> segment in segmentDefinitions)
            {
                double currentSum = 0d;
                double voltageSum = 0d;
                double currentMin = 0d;
                double currentMax = 0d;
                double voltageMin = 0d;
                double voltageMax = 0d;
                // The segment index from the definition addresses currentSeries and voltageSeries
                // directly. An index at or beyond the number of loaded series throws
                // ArgumentOutOfRangeException.
                int count = currentSeries[segment.Key].Tables[0].Rows.Count;
                // Only the last segment.Value points of a segment are averaged, walking backwards
                // and stopping at row 0. Example: 100 rows and 20 points read rows 99 down to 80.
                for (int row = count - 1; row > count - 1 - (long)segment.Value && row >= 0; row--)
                {
                    double value = Convert.ToDouble(currentSeries[segment.Key].Tables[0].Rows[row].ItemArray[5].ToString());
                    currentSum += value;
                    // The extremes are taken over absolute values, and 0 doubles as "not yet set".
                    // A sample of exactly 0 therefore stays the minimum only if it is the last one
                    // read.
                    if (Math.Abs(value) > Math.Abs(currentMax) || currentMax == 0d)
                        currentMax = Math.Abs(value);
                    if (Math.Abs(value) < Math.Abs(currentMin) || currentMin == 0d)
                        currentMin = Math.Abs(value);

                    value = Convert.ToDouble(voltageSeries[segment.Key].Tables[0].Rows[row].ItemArray[5].ToString());
                    voltageSum += value;
                    if (Math.Abs(value) > Math.Abs(voltageMax) || voltageMax == 0d)
                        voltageMax = Math.Abs(value);
                    if (Math.Abs(value) < Math.Abs(voltageMin) || voltageMin == 0d)
                        voltageMin = Math.Abs(value);
                }
                // The sums are divided by the requested point count, not by the rows actually
                // read. Example: 20 points requested but only 10 rows present gives sum / 20, half
                // the mean of those rows.
                double currentMean = currentSum / segment.Value;
                double voltageMean = voltageSum / segment.Value;
                double resistance = 0d;
                // A segment with zero mean current gets no resistance entry and is later handled
                // like an undefined segment. The comment text still reports 0 Ohm for it.
                if (currentMean != 0d)
                {
                    resistance = voltageMean / currentMean;
                    segmentResistances.Add(segment.Key, resistance);
                }
                // The spreads are given in per mille of the mean: I_Min 0.98 A, I_Max 1.02 A and a
                // mean of 1.0 A give 40‰. Segments are numbered from 1 in this text.
                comment = comment + "Widerstand Segment " + (segment.Key + 1).ToString("0.####") + ": " + resistance.ToString("0.#####") + "Ohm (I_Min: " + currentMin.ToString("0.####") + " A, I_Max: " + currentMax.ToString("0.####") + " A, I_Delta: " + Math.Abs((currentMax - currentMin) * 1000d / currentMean).ToString("0.##") + "‰, U_Min: " + voltageMin.ToString("0.####") + " V, U_Max: " + voltageMax.ToString("0.####") + " V, U_Delta: " + Math.Abs((voltageMax - voltageMin) * 1000d / voltageMean).ToString("0.##") + "‰) ";
            }

            //Energieeintrag je Segment (Summe von I²)
            Dictionary<int, double> segmentEnergies = new Dictionary<int, double>();
            // The energy of a segment is the plain sum of I² over all its rows, with no time step.
            // Example: currents 1 A and 2 A give 5.
            int segmentIndex = 0;
            foreach (DataSet series in currentSeries)
            {
                double energy = 0d;
                foreach (DataRow row in series.Tables[0].Rows)
                    energy += Math.Pow(Convert.ToDouble(row[5].ToString()), 2d);
                segmentEnergies.Add(segmentIndex, energy);
                segmentIndex++;
            }

            //Start- und Endwiderstand je Segment
            Dictionary<int, double[]> segmentBounds = new Dictionary<int, double[]>();
            // Each segment gets a start and an end resistance, and 0 means unknown in every step
            // below. A real resistance of exactly 0 cannot be represented.
            for (int i = 0; i < currentSeries.Count; i++)
                segmentBounds.Add(i, new double[2]);
            for (int i = 0; i < currentSeries.Count; i++)
            {
                // A measured segment resistance is the end value of its own segment and also the
                // start value of the following one.
                if (segmentResistances.ContainsKey(i))
                {
                    segmentBounds[i][1] = segmentResistances[i];
                    if (i + 1 < currentSeries.Count)
                        segmentBounds[i + 1][0] = segmentResistances[i];
                }
            }

            //Verhältnis von Energieeintrag zu Widerstandsänderung ermitteln
            List<double> energyFactors = new List<double>();
            // For every segment with a known start, energies are summed forward until a segment
            // with a known end is reached. That energy divided by the resistance change gives a
            // factor in energy per ohm.
            foreach (KeyValuePair<int, double> segment in segmentEnergies)
            {
                int next = segment.Key;
                if (segmentBounds[next][0] != 0d)
                {
                    double energySum = 0d;
                    do
                    {
                        energySum += segmentEnergies[next];
                        next++;
                    } while (segmentBounds[next - 1][1] == 0d && next < segmentEnergies.Count);

                    if (segmentBounds[segment.Key][1] == 0d)
                    {
                        // Without a known end up to the last segment, the forward fill below
                        // sets this end.
                        if (segmentBounds[next - 1][1] != 0d)
                        {
                            double resistanceDelta = segmentBounds[next - 1][1] - segmentBounds[segment.Key][0];
                            energyFactors.Add(energySum / resistanceDelta);
                            // The open end is interpolated in proportion to this segment's share
                            // of the energy. Example: start 2.0 Ω, a known end of 2.2 Ω further
                            // on, 400 energy in total and 100 in this segment give 2.0 +
                            // 100·0.2/400 = 2.05 Ω. That value also becomes the next segment's
                            // start.
                            segmentBounds[segment.Key][1] = segmentBounds[segment.Key][0] + segment.Value * resistanceDelta / energySum;
                            if (segment.Key + 1 < segmentBounds.Count)
                                segmentBounds[segment.Key + 1][0] = segmentBounds[segment.Key][1];
                        }
                    }
                    else
                    {
                        // With both bounds known the loop above ran once, so the factor is this
                        // segment's own energy over its own change. Equal bounds make the factor
                        // infinite.
                        double resistanceDelta = segmentBounds[segment.Key][1] - segmentBounds[segment.Key][0];
                        energyFactors.Add(energySum / resistanceDelta);
                    }
                }
            }

            if (energyFactors.Count == 0)
            {
                MessageBox.Show("Es konnte keine Abhängigkeit zwischen Widerstandsänderung und Energieeintrag ermittelt werden. Berechnung abgebrochen.");
                return;
            }
            // The mean of all collected factors is used for the segments that no measured pair
            // brackets.
            double energyFactor = 0d;
            foreach (double factor in energyFactors)
                energyFactor += factor;
            energyFactor /= energyFactors.Count;

            //Fehlende Endwerte vorwärts ergänzen
            foreach (KeyValuePair<int, double> segment in segmentEnergies)
            {
                // Forward fill for segments with a start but no end uses end = start + energy /
                // factor. Example: factor 2000, energy 100 and start 2.2 Ω give 2.25 Ω, which is
                // handed on as the next start.
                if (segmentBounds[segment.Key][1] == 0d && segmentBounds[segment.Key][0] != 0d)
                {
                    segmentBounds[segment.Key][1] = segmentBounds[segment.Key][0] + segmentEnergies[segment.Key] / energyFactor;
                    if (segment.Key + 1 < segmentEnergies.Count)
                        segmentBounds[segment.Key + 1][0] = segmentBounds[segment.Key][1];
                }
            }

            //Fehlende Startwerte rückwärts ergänzen
            foreach (KeyValuePair<int, double> segment in segmentEnergies.Reverse())
            {
                // The reversed pass fills segments before the first measured one with start = end
                // − energy / factor. It then hands that start back as the previous segment's end.
                if (segmentBounds[segment.Key][0] == 0d && segmentBounds[segment.Key][1] != 0d)
                {
                    segmentBounds[segment.Key][0] = segmentBounds[segment.Key][1] - segmentEnergies[segment.Key] / energyFactor;
                    if (segment.Key - 1 >= 0)
                        segmentBounds[segment.Key - 1][1] = segmentBounds[segment.Key][0];
                }
            }

            //Linearer Widerstandsverlauf je Segment
            Guid newGUID = Guid.NewGuid();
            // Each I(t) series is overwritten in place with a straight ramp. The step is (end −
            // start) / count, so the last point stops one step short: start 2.0 Ω, end 2.2 Ω and 4
            // rows give 2.0, 2.05, 2.1, 2.15.
            int seriesIndex = 0;
            foreach (DataSet series in currentSeries)
            {
                double startResistance = segmentBounds[seriesIndex][0];
                double endResistance = segmentBounds[seriesIndex][1];
                int count = series.Tables[0].Rows.Count;
                double step = (endResistance - startResistance) / count;
                for (int row = 0; row < count; row++)
                {
                    series.Tables[0].Rows[row][5] = startResistance + row * step;
                    // Only ChartsGUID and yValue change. SeriesID, Counter, IsPermanent and xValue
                    // come from I(t), so R(t) shares the time axis of the current.
                    series.Tables[0].Rows[row][0] = newGUID;
                }
                seriesIndex++;
            }

            // A separate adapter with its own SELECT on Characteristic lets the command builder
            // derive the INSERT from that table. The shared command above still carries the Charts
            // query.
            SqlDataAdapter characteristicAdapter = new SqlDataAdapter() { SelectCommand = new SqlCommand("SELECT * FROM Characteristic", connection) };
            DataSet allCharacteristics = new DataSet();
            characteristicAdapter.Fill(allCharacteristics, "Characteristic");
            DataTable characteristicTable = allCharacteristics.Tables["Characteristic"];
            DataRow newRow = characteristicTable.NewRow();
            newRow.ItemArray = characteristicSet.Tables[0].Rows[0].ItemArray;
            // The name is the first free one among the module's children. The context menu checks
            // the same pattern when offering the induced-voltage calculation.
            newRow["Display"] = GetRTIncrementNodeName(this.SelectedNode);
            newRow["Title"] = LocalText.getLocalString("String345");
            newRow["TitleX"] = LocalText.getLocalString("String25") + ", " + LocalText.getLocalString("String26");
            newRow["TitleY"] = LocalText.getLocalString("String153") + ", " + LocalText.getLocalString("String348");
            newRow["Changedate"] = DateTime.Now;
            newRow["Comment"] = comment;
            newRow["CharacteristicGUID"] = newGUID;
            characteristicTable.Rows.Add(newRow.ItemArray);
            new SqlCommandBuilder(characteristicAdapter);
            characteristicAdapter.Update(allCharacteristics, "Characteristic");

            using (SqlConnection bulkConnection = new SqlConnection(DataBase.ConnectionString))
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DataBase.ConnectionString, SqlBulkCopyOptions.FireTriggers))
            {
                bulkConnection.Open();
                bulkCopy.DestinationTableName = "dbo.Charts";
                // Each series is bulk-copied with its own call. Columns map by position, so the
                // six selected columns must match the first six columns of dbo.Charts.
                foreach (DataSet series in currentSeries)
                    bulkCopy.WriteToServer(series.Tables[0]);
            }

            BaseTreeNode newNode = currentNode.Clone() as BaseTreeNode;
            newNode.DataBaseGUID = newGUID;
            newNode.Text = newRow["Display"].ToString();
            // The new node goes under the module, next to I(t) and U(t). Its type and remaining
            // properties come from the clone of the I(t) node.
            this.SelectedNode.Nodes.Add(newNode);
        }

        /// <summary>
        /// Ermittelt einen freien Knotennamen für eine neue R(t)-Kurve, indem eine fortlaufende Nummer angehängt wird.
        /// </summary>
        /// <param name="selectedNode">Der Knoten, dessen Unterknoten geprüft werden.</param>
        /// <returns>Der freie Knotenname.</returns>
        private string GetRTIncrementNodeName(TreeNode selectedNode)
        {
            // Returns the bare title when it is free, otherwise the first free number from 1. With
            // the bare title and "title 2" present, "title 1" is returned.
            string result = LocalText.getLocalString("String345");
            int counter = 0;
            while (HasChildNode(selectedNode, result))
            {
                counter++;
                result = LocalText.getLocalString("String345") + " " + counter.ToString();
            }
            return result;
        }

        /// <summary>
        /// Prüft, ob ein Unterknoten mit dem angegebenen Namen existiert.
        /// </summary>
        /// <param name="selectedNode">Der zu prüfende Knoten.</param>
        /// <param name="nodeText">Der gesuchte Knotenname.</param>
        /// <returns>True, falls ein Unterknoten mit diesem Namen existiert.</returns>
        private bool HasChildNode(TreeNode selectedNode, string nodeText)
        {
            foreach (TreeNode childNode in selectedNode.Nodes)
            {
                // Only direct children are checked, by exact, case-sensitive text.
                if (childNode.Text == nodeText)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Liest die Segmentdefinition für die R(t)-Berechnung. Zuerst wird der Metadaten-Eintrag <i>CalcR</i> ausgewertet, 
        /// sonst die Serienbeschreibung einer Multi-SRM. Angaben mit Endung p/P sind Punkte, sonst Millisekunden.
        /// </summary>
        /// <param name="srm">Datensatz der Messung.</param>
        /// <param name="srm_metadata">Metadaten der Messung.</param>
        /// <returns>Segmentindex und Anzahl der zu mittelnden Messpunkte.</returns>
        private Dictionary<int, uint> ProcessRTDefinition(DataSet srm, DataSet srm_metadata)
        {
            Dictionary<int, uint> segmentDefinitions = new Dictionary<int, uint>();

            // A Metadata row with parameter CalcR takes precedence. The first such row is parsed
            // and its result returned even when empty, so the Multi-SRM description is then never
            // read.
            for (int rowIndex = 0; rowIndex < srm_metadata.Tables[0].Rows.Count; rowIndex++)
            {
                if (srm_metadata.Tables[0].Rows[rowIndex].ItemArray[1].ToString() == "CalcR")
                {
                    string definition = srm_metadata.Tables[0].Rows[rowIndex].ItemArray[2].ToString().Trim();
                    // '+', '@' and ';' are interchangeable, and the parts are read as pairs of a
                    // 1-based segment number and a duration. Example: "1@200;3@50p" gives segment
                    // 0 with 200 ms and segment 2 with 50 points.
                    string[] parts = definition.Split(new char[] { '+', '@', ';' });
                    // An odd number of parts leaves the last number without a duration. parts[i +
                    // 1] then throws, and that pair is reported like any other invalid entry.
                    for (int i = 0; i < parts.Length; i += 2)
                    {
                        try
                        {
                            uint points;
                            string duration = parts[i + 1].ToString().Trim();
                            if (duration.Length == 0)
                                throw new Exception();
                            string unit = duration.Substring(duration.Length - 1, 1);
                            // A trailing p or P marks a count of points; anything else is read as
                            // milliseconds.
                            if (unit == "p" || unit == "P")
                                points = Convert.ToUInt32(duration.Substring(0, duration.Length - 1));
                            else
                                points = Convert.ToUInt32(Math.Round(Convert.ToDouble(duration) / 1000d / Convert.ToDouble(srm.Tables[0].Rows[0]["SamplingInterval"].ToString()), 0));

                            // Zero points are rejected. A segment number given twice makes
                            // Dictionary.Add throw, so the first definition is kept and the second
                            // is reported.
                            if (points > 0)
                                segmentDefinitions.Add(Convert.ToInt32(parts[i].ToString().Trim()) - 1, points);
                            else
                                throw new Exception();
                        }
                        catch (Exception)
                        {
                            // Each invalid pair is reported on its own and parsing continues, so
                            // valid pairs before and after it are kept.
                            IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                            if (messageService != null)
                                messageService.Add(enumMessageTypes.Error, "Definition zur R(t)-Berechnung im Metadata-Feld nicht gültig! Zeile: " + definition, "", "");
                        }
                    }
                    return segmentDefinitions;
                }
            }

            // Without CalcR metadata and with seriesUsed false the result is empty, and the caller
            // answers that with its message box.
            if (Convert.ToBoolean(srm.Tables[0].Rows[0]["seriesUsed"].ToString()))
            {
                // The TextBox only splits SeriesName into lines, accepting CR/LF line breaks.
                TextBox seriesText = new TextBox() { Text = srm.Tables[0].Rows[0]["SeriesName"].ToString() };
                // lineIndex also advances on blank lines, so the segment index is the line's
                // position in SeriesName counted from 0.
                int lineIndex = 0;
                foreach (string line in seriesText.Lines)
                {
                    if (line.Trim().Length > 0)
                    {
                        string[] parts = line.Split(new char[] { '+', '@', ';' });
                        try
                        {
                            uint points;
                            // Only two line forms define a segment: the third of four parts is "R"
                            // after trimming, or the fourth of five parts is exactly "R" without
                            // surrounding spaces. All other lines are skipped without a message.
                            if (parts.Length == 4 && parts[2].ToString().Trim() == "R")
                            {
                                string duration = parts[3].ToString().Trim();
                                if (duration.Length == 0)
                                    throw new Exception();
                                string unit = duration.Substring(duration.Length - 1, 1);
                                if (unit == "p" || unit == "P")
                                    points = Convert.ToUInt32(duration.Substring(0, duration.Length - 1));
                                else
                                    points = Convert.ToUInt32(Math.Round(Convert.ToDouble(duration) / 1000d / Convert.ToDouble(srm.Tables[0].Rows[0]["SamplingInterval"].ToString()), 0));

                                if (points > 0)
                                    segmentDefinitions.Add(lineIndex, points);
                                else
                                    throw new Exception();
                            }
                            else if (parts.Length == 5 && parts[3].ToString() == "R")
                            {
                                string duration = parts[4].ToString().Trim();
                                if (duration.Length == 0)
                                    throw new Exception();
                                string unit = duration.Substring(duration.Length - 1, 1);
                                if (unit == "p" || unit == "P")
                                    points = Convert.ToUInt32(duration.Substring(0, duration.Length - 1));
                                else
                                    points = Convert.ToUInt32(Math.Round(Convert.ToDouble(duration) / 1000d / Convert.ToDouble(srm.Tables[0].Rows[0]["SamplingInterval"].ToString()), 0));

                                if (points > 0)
                                    segmentDefinitions.Add(lineIndex, points);
                                else
                                    throw new Exception();
                            }
                        }
                        catch (Exception)
                        {
                            IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                            if (messageService != null)
                                messageService.Add(enumMessageTypes.Error, "Definition zur R(t)-Berechnung im Multi-SRM-Feld nicht gültig! Zeile: " + line, "", "");
                        }
                    }
                    lineIndex++;
                }
            }
            return segmentDefinitions;
        }

        /// <summary>
        /// Berechnet den Fluss Psi durch Integration der induzierten Spannung (mit dynamischem Widerstand) über die Zeit 
        /// und speichert die Psi(i)-Kurve als neue Charakteristik.
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void CalcPSiWithDynRCommand_Click(object sender, CommandEventArgs e)
        {
            BaseTreeNode currentNode = new BaseTreeNode();
            // The clicked node is the induced-voltage curve. Its sibling I(t) supplies the time
            // axis and the current values.
            BaseTreeNode voltageNode = this.SelectedNode as BaseTreeNode;

            foreach (BaseTreeNode childNode in this.SelectedNode.Parent.Nodes)
            {
                if (childNode.Text == "I(t)")
                {
                    currentNode = childNode;
                    break;
                }
            }

            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
            SqlCommand command = new SqlCommand("", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);

            command.CommandText = "SELECT * FROM Characteristic WHERE [CharacteristicGUID]=@id";
            adapter.SelectCommand.Parameters.AddWithValue("@id", currentNode.DataBaseGUID);
            DataSet characteristicSet = new DataSet();
            adapter.Fill(characteristicSet);

            // SELECT * relies on the Charts column order ChartsGUID, SeriesID, Counter,
            // IsPermanent, xValue, yValue, because positions 4 and 5 are read below.
            command.CommandText = "SELECT * FROM Charts WHERE [ChartsGUID]=@id ORDER BY SeriesID,Counter";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", voltageNode.DataBaseGUID);
            DataSet voltageCharts = new DataSet();
            adapter.Fill(voltageCharts);

            command.CommandText = "SELECT * FROM Charts WHERE [ChartsGUID]=@id ORDER BY SeriesID,Counter";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", currentNode.DataBaseGUID);
            DataSet currentCharts = new DataSet();
            adapter.Fill(currentCharts);

            command.CommandText = "SELECT * FROM Characteristic";
            adapter.SelectCommand.Parameters.Clear();
            DataSet allCharacteristics = new DataSet();
            adapter.Fill(allCharacteristics, "Characteristic");
            DataTable characteristicTable = allCharacteristics.Tables["Characteristic"];

            DataRow newRow = characteristicTable.NewRow();
            newRow.ItemArray = characteristicSet.Tables[0].Rows[0].ItemArray;
            newRow["Title"] = LocalText.getLocalString("String351");
            // Unlike the induced-voltage name, no space is inserted here, because Substring(9)
            // keeps the suffix together with its own leading space.
            if (voltageNode.Text.Length == 9)
                newRow["Display"] = newRow["Title"];
            else
                newRow["Display"] = newRow["Title"]?.ToString() + voltageNode.Text.Substring(9);
            newRow["TitleX"] = LocalText.getLocalString("String18") + ", " + LocalText.getLocalString("String19");
            newRow["TitleY"] = LocalText.getLocalString("String20") + ", " + LocalText.getLocalString("String21");
            newRow["Changedate"] = DateTime.Now;
            newRow["Comment"] = "";
            // The result is marked as a hysteresis chart and centred; all other chart options are
            // inherited from I(t).
            newRow["coChartType"] = "Hysteresis";
            newRow["coCenter"] = true;
            Guid newGUID = Guid.NewGuid();
            newRow["CharacteristicGUID"] = newGUID;
            characteristicTable.Rows.Add(newRow.ItemArray);
            new SqlCommandBuilder(adapter);
            adapter.Update(allCharacteristics, "Characteristic");

            //Psi = Summe(Uind * dt), x-Wert wird der Strom
            double flux = 0d;
            // Flux is integrated by rectangles, flux += U·(t − previous t), with the previous time
            // starting at 0. Example: times 0.001 s and 0.002 s with 2 V and 3 V give 0.002 Vs,
            // then 0.005 Vs. Voltage rows are paired by index, so there must be at least as many
            // as current rows.
            int index = 0;
            double lastTime = 0d;
            foreach (DataRow row in currentCharts.Tables[0].Rows)
            {
                double time = Convert.ToDouble(row[4].ToString());
                flux += Convert.ToDouble(voltageCharts.Tables[0].Rows[index].ItemArray[5].ToString()) * (time - lastTime);
                lastTime = time;
                row[0] = newGUID;
                // The x value is replaced by the current before yValue is overwritten with the
                // flux. Swapping the two lines would put the flux on both axes.
                row[4] = row[5];
                row[5] = flux;
                index++;
            }

            using (SqlConnection bulkConnection = new SqlConnection(DataBase.ConnectionString))
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DataBase.ConnectionString, SqlBulkCopyOptions.FireTriggers))
            {
                bulkConnection.Open();
                bulkCopy.DestinationTableName = "dbo.Charts";
                bulkCopy.WriteToServer(currentCharts.Tables[0]);
            }

            BaseTreeNode newNode = currentNode.Clone() as BaseTreeNode;
            newNode.DataBaseGUID = newGUID;
            newNode.Text = newRow["Display"].ToString();
            this.SelectedNode.Parent.Nodes.Add(newNode);
        }

        /// <summary>
        /// Berechnet den magnetischen Fluss aus dem Signal der Sekundärspule Uind2 durch Summenbildung und speichert 
        /// die Kurve als neue Charakteristik.
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void CalcPsiByUind2Command_Click(object sender, CommandEventArgs e)
        {
            BaseTreeNode currentNode = new BaseTreeNode();
            // The Psi(i) sibling only provides the template row for the new characteristic,
            // including its axis titles.
            BaseTreeNode psiNode = new BaseTreeNode();
            BaseTreeNode uind2Node = this.SelectedNode as BaseTreeNode;

            foreach (BaseTreeNode childNode in this.SelectedNode.Parent.Nodes)
            {
                if (childNode.Text == "I(t)")
                    currentNode = childNode;
                else if (childNode.Text == "Psi(i)")
                    psiNode = childNode;
            }

            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
            SqlCommand command = new SqlCommand("", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);

            command.CommandText = "SELECT * FROM Characteristic WHERE [CharacteristicGUID]=@id";
            adapter.SelectCommand.Parameters.AddWithValue("@id", psiNode.DataBaseGUID);
            DataSet characteristicSet = new DataSet();
            adapter.Fill(characteristicSet);

            // These two queries have no ORDER BY, so rows are paired by index in whatever order
            // the server returns them.
            command.CommandText = "SELECT * FROM Charts WHERE [ChartsGUID]=@id";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", uind2Node.DataBaseGUID);
            DataSet uind2Charts = new DataSet();
            adapter.Fill(uind2Charts);

            command.CommandText = "SELECT * FROM Charts WHERE [ChartsGUID]=@id";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", currentNode.DataBaseGUID);
            DataSet currentCharts = new DataSet();
            adapter.Fill(currentCharts);

            command.CommandText = "SELECT * FROM Characteristic";
            adapter.SelectCommand.Parameters.Clear();
            DataSet allCharacteristics = new DataSet();
            adapter.Fill(allCharacteristics, "Characteristic");
            DataTable characteristicTable = allCharacteristics.Tables["Characteristic"];

            DataRow newRow = characteristicTable.NewRow();
            newRow.ItemArray = characteristicSet.Tables[0].Rows[0].ItemArray;
            string title = LocalText.getLocalString("String322");
            newRow["Title"] = title;
            newRow["Display"] = title;
            Guid newGUID = Guid.NewGuid();
            newRow["CharacteristicGUID"] = newGUID;
            characteristicTable.Rows.Add(newRow.ItemArray);
            new SqlCommandBuilder(adapter);
            adapter.Update(allCharacteristics, "Characteristic");

            double flux = 0d;
            // ExecuteScalar needs an open connection, so this command opens and closes it
            // explicitly, unlike the adapter calls.
            SqlCommand intervalCommand = new SqlCommand() { Connection = connection, CommandText = "SELECT SamplingInterval FROM Measurements WHERE ModuleGUID=@id" };
            intervalCommand.Parameters.AddWithValue("@id", (this.SelectedNode.Parent as BaseTreeNode).DataBaseGUID);
            intervalCommand.Connection.Open();
            double samplingInterval = Convert.ToDouble(intervalCommand.ExecuteScalar());
            intervalCommand.Connection.Close();

            // No rows exist yet for the new GUID. The query only yields an empty table with the
            // Charts schema for the rows built below.
            command.CommandText = "SELECT * FROM Charts WHERE[Charts].[ChartsGUID]=@id";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", newGUID);
            DataSet newCharts = new DataSet();
            adapter.Fill(newCharts);

            // The loop runs over the I(t) rows, so Uind2 needs at least as many rows.
            for (int i = 0; i < currentCharts.Tables[0].Rows.Count; i++)
            {
                // Flux is summed with a constant time step. Example: interval 0.001 s and Uind2
                // values 2 V and 3 V give 0.002 Vs, then 0.005 Vs.
                flux += Convert.ToDouble(uind2Charts.Tables[0].Rows[i].ItemArray[5].ToString()) * samplingInterval;
                // Counter is stored as Counter − SeriesID·65536, so SeriesID 1 and Counter 65546
                // give 10. xValue is the current and yValue the running flux.
                newCharts.Tables[0].Rows.Add(new object[] { newGUID, currentCharts.Tables[0].Rows[i].ItemArray[1], Convert.ToInt32(currentCharts.Tables[0].Rows[i].ItemArray[2]) - Convert.ToInt32(currentCharts.Tables[0].Rows[i].ItemArray[1]) * 65536, currentCharts.Tables[0].Rows[i].ItemArray[3], currentCharts.Tables[0].Rows[i].ItemArray[5], flux });
            }

            using (SqlConnection bulkConnection = new SqlConnection(DataBase.ConnectionString))
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DataBase.ConnectionString, SqlBulkCopyOptions.FireTriggers))
            {
                bulkConnection.Open();
                bulkCopy.DestinationTableName = "dbo.Charts";
                bulkCopy.WriteToServer(newCharts.Tables[0]);
            }

            BaseTreeNode newNode = psiNode.Clone() as BaseTreeNode;
            newNode.DataBaseGUID = newGUID;
            newNode.Text = LocalText.getLocalString("String322");
            this.SelectedNode.Parent.Nodes.Add(newNode);
        }

        /// <summary>
        /// Berechnet die Induktivität Li(i) aus der Psi(i)-Kurve. Bei Hysteresemessungen über eine lineare Regression in Blöcken, 
        /// sonst punktweise als Psi / i.
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void CalcLiCommand_Click(object sender, CommandEventArgs e)
        {
            BaseTreeNode psiNode = this.SelectedNode as BaseTreeNode;
            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
            SqlCommand command = new SqlCommand("", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);

            command.CommandText = "SELECT * FROM Characteristic WHERE [CharacteristicGUID]=@id";
            adapter.SelectCommand.Parameters.AddWithValue("@id", psiNode.DataBaseGUID);
            DataSet characteristicSet = new DataSet();
            adapter.Fill(characteristicSet);

            // The @id parameter still holds the Psi(i) GUID.
            command.CommandText = "SELECT * FROM Charts WHERE [ChartsGUID]=@id";
            DataSet psiCharts = new DataSet();
            adapter.Fill(psiCharts);

            command.CommandText = "SELECT * FROM Characteristic";
            adapter.SelectCommand.Parameters.Clear();
            DataSet allCharacteristics = new DataSet();
            adapter.Fill(allCharacteristics, "Characteristic");
            DataTable characteristicTable = allCharacteristics.Tables["Characteristic"];

            DataRow newRow = characteristicTable.NewRow();
            newRow.ItemArray = characteristicSet.Tables[0].Rows[0].ItemArray;
            newRow["Display"] = LocalText.getLocalString("String320");
            newRow["Title"] = LocalText.getLocalString("String320");
            Guid newGUID = Guid.NewGuid();
            newRow["CharacteristicGUID"] = newGUID;
            new SqlCommandBuilder(adapter);
            // The builder makes its INSERT from the adapter's select at Update time, so the
            // update runs before the select turns to Charts.
            newRow["TitleY"] = LocalText.getLocalString("String321") + " in " + LocalText.getLocalString("String313");
            characteristicTable.Rows.Add(newRow.ItemArray);
            adapter.Update(allCharacteristics, "Characteristic");

            // As in the other calculations, this only yields an empty table with the Charts schema
            // for the new rows.
            command.CommandText = "SELECT * FROM Charts WHERE [Charts].[ChartsGUID]=@id";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", newGUID);
            DataSet newCharts = new DataSet();
            adapter.Fill(newCharts);

            // For hysteresis modules the slope is fitted over consecutive blocks of 30 points, and
            // rows after the last full block are dropped. Example: 95 rows give 3 blocks, and rows
            // 90 to 94 are unused.
            if (psiNode.Parent is DBHysteresisModuleTreeNode || psiNode.Parent is HysteresisModuleTreeNode)
            {
                int blockSize = 30;
                for (int block = 0; block < psiCharts.Tables[0].Rows.Count / blockSize; block++)
                {
                    double[] xValues = new double[blockSize];
                    double[] yValues = new double[blockSize];
                    double rSquared, yIntercept, slope;
                    for (int k = 0; k < blockSize; k++)
                    {
                        xValues[k] = Convert.ToDouble(psiCharts.Tables[0].Rows[block * blockSize + k].ItemArray[4].ToString());
                        yValues[k] = Convert.ToDouble(psiCharts.Tables[0].Rows[block * blockSize + k].ItemArray[5].ToString());
                    }
                    Parameters.LinearRegression(xValues, yValues, out rSquared, out yIntercept, out slope);

                    // Each block yields one point at its middle row, block·30 + 15, with that
                    // row's current as x and the fitted slope as inductance. Example: block 2 uses
                    // row 75.
                    int middle = block * blockSize + blockSize / 2;
                    // The current passes through float, so it keeps only single precision although
                    // it is stored as double.
                    double current = Convert.ToSingle(psiCharts.Tables[0].Rows[middle].ItemArray[4].ToString());
                    float inductance = Convert.ToSingle(slope);
                    newCharts.Tables[0].Rows.Add(new object[] { newGUID, psiCharts.Tables[0].Rows[middle].ItemArray[1], Convert.ToInt32(psiCharts.Tables[0].Rows[middle].ItemArray[2]) - Convert.ToInt32(psiCharts.Tables[0].Rows[middle].ItemArray[1]) * 65536, 1, current, inductance });
                }
            }
            else
            {
                // Other modules get Psi / i point by point, and rows with zero current are
                // skipped, so no division by zero occurs. Example: 0.01 Vs at 0.5 A gives 0.02 H.
                // Counter is copied unchanged here, without the SeriesID offset of the block
                // branch.
                for (int i = 0; i < psiCharts.Tables[0].Rows.Count; i++)
                {
                    if (Convert.ToDouble(psiCharts.Tables[0].Rows[i].ItemArray[4].ToString()) != 0d)
                        newCharts.Tables[0].Rows.Add(new object[] { newGUID, psiCharts.Tables[0].Rows[i].ItemArray[1], psiCharts.Tables[0].Rows[i].ItemArray[2], 1, psiCharts.Tables[0].Rows[i].ItemArray[4], Convert.ToSingle(Convert.ToDouble(psiCharts.Tables[0].Rows[i].ItemArray[5].ToString()) / Convert.ToDouble(psiCharts.Tables[0].Rows[i].ItemArray[4])) });
                }
            }

            using (SqlConnection bulkConnection = new SqlConnection(DataBase.ConnectionString))
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DataBase.ConnectionString, SqlBulkCopyOptions.FireTriggers))
            {
                bulkConnection.Open();
                bulkCopy.DestinationTableName = "dbo.Charts";
                bulkCopy.WriteToServer(newCharts.Tables[0]);
            }

            BaseTreeNode newNode = psiNode.Clone() as BaseTreeNode;
            newNode.DataBaseGUID = newGUID;
            newNode.Text = LocalText.getLocalString("String320");
            this.SelectedNode.Parent.Nodes.Add(newNode);
        }

        /// <summary>
        /// Berechnet die Phi(Theta)-Kurve aus der Psi(i)-Messung und der Windungszahl der Spule.
        /// </summary>
        /// <param name="sender">ContextMenuButton</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler CommandEventArgs bereitstellt.</param>
        private void CalcPhiThetaCommand_Click(object sender, CommandEventArgs e)
        {
            BaseTreeNode psiNode = this.SelectedNode as BaseTreeNode;
            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
            SqlCommand command = new SqlCommand("", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);

            command.CommandText = "SELECT * FROM Characteristic WHERE [CharacteristicGUID]=@id";
            adapter.SelectCommand.Parameters.AddWithValue("@id", psiNode.DataBaseGUID);
            DataSet characteristicSet = new DataSet();
            adapter.Fill(characteristicSet);

            command.CommandText = "SELECT * FROM Charts WHERE [ChartsGUID]=@id";
            DataSet psiCharts = new DataSet();
            adapter.Fill(psiCharts);

            command.CommandText = "SELECT measurement_guid,parameter,value FROM Metadata WHERE [measurement_guid]=@id";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", (psiNode.Parent as BaseTreeNode).DataBaseGUID);
            DataSet metadataSet = new DataSet();
            adapter.Fill(metadataSet);

            //Windungszahl, ggf. aus den Metadaten überschrieben
            uint coilWindings = DataBase.GetCoilWindingValue((psiNode.Parent as BaseTreeNode).DataBaseGUID);
            // A metadata value CoilWindings replaces the database value, and if it occurs more
            // than once the last row wins. A non-numeric or negative value makes Convert.ToUInt32
            // throw.
            for (int i = 0; i < metadataSet.Tables[0].Rows.Count; i++)
            {
                if (metadataSet.Tables[0].Rows[i].ItemArray[1].ToString() == "CoilWindings")
                    coilWindings = Convert.ToUInt32(metadataSet.Tables[0].Rows[i].ItemArray[2].ToString());
            }

            command.CommandText = "SELECT * FROM Characteristic";
            adapter.SelectCommand.Parameters.Clear();
            DataSet allCharacteristics = new DataSet();
            adapter.Fill(allCharacteristics, "Characteristic");
            DataTable characteristicTable = allCharacteristics.Tables["Characteristic"];

            DataRow newRow = characteristicTable.NewRow();
            newRow.ItemArray = characteristicSet.Tables[0].Rows[0].ItemArray;
            newRow["Display"] = LocalText.getLocalString("String13");
            newRow["Title"] = LocalText.getLocalString("String13");
            Guid newGUID = Guid.NewGuid();
            newRow["CharacteristicGUID"] = newGUID;
            newRow["TitleX"] = LocalText.getLocalString("String312") + " in " + LocalText.getLocalString("String19");
            newRow["TitleY"] = LocalText.getLocalString("String311") + " in " + LocalText.getLocalString("String21");
            // The comment records the winding count actually used for the conversion.
            newRow["Comment"] = LocalText.getLocalString("String365") + " " + coilWindings.ToString();
            characteristicTable.Rows.Add(newRow.ItemArray);
            new SqlCommandBuilder(adapter);
            adapter.Update(allCharacteristics, "Characteristic");

            command.CommandText = "SELECT * FROM Charts WHERE [Charts].[ChartsGUID]=@id";
            adapter.SelectCommand.Parameters.Clear();
            adapter.SelectCommand.Parameters.AddWithValue("@id", newGUID);
            DataSet newCharts = new DataSet();
            adapter.Fill(newCharts);

            //Theta = i * N, Phi = Psi / N
            int rowCount = psiCharts.Tables[0].Rows.Count;
            // Example: 200 windings, 0.5 A and 0.04 Vs give Θ = 100 A and Φ = 0.0002 Vs.
            for (int i = 0; i < rowCount; i++)
            {
                double theta = Convert.ToDouble(psiCharts.Tables[0].Rows[i].ItemArray[4].ToString()) * coilWindings;
                double phi = Convert.ToDouble(psiCharts.Tables[0].Rows[i].ItemArray[5].ToString()) / coilWindings;
                // Counter is copied unchanged, and IsPermanent is set to 1 for every point.
                newCharts.Tables[0].Rows.Add(new object[] { newGUID, psiCharts.Tables[0].Rows[i].ItemArray[1], Convert.ToInt32(psiCharts.Tables[0].Rows[i].ItemArray[2]), 1, theta, phi });
            }

            using (SqlConnection bulkConnection = new SqlConnection(DataBase.ConnectionString))
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DataBase.ConnectionString, SqlBulkCopyOptions.FireTriggers))
            {
                bulkConnection.Open();
                bulkCopy.DestinationTableName = "dbo.Charts";
                bulkCopy.WriteToServer(newCharts.Tables[0]);
            }

            BaseTreeNode newNode = psiNode.Clone() as BaseTreeNode;
            newNode.DataBaseGUID = newGUID;
            newNode.Text = LocalText.getLocalString("String13");
            this.SelectedNode.Parent.Nodes.Add(newNode);
        }

        #endregion

        #region Options for ProjectTree

        /// <summary>
        /// Tastenkürzel des Projektbaumes: Entf-Löschen, F2-Umbenennen, F3-Parameterübernahme in die aktuelle Messung,
        /// F4-Datenexport, F6-Speichern in die Datenbank, F7-neue Hysteresemessung und F8-neue Sprungantwortmessung.
        /// </summary>
        /// <param name="sender">Der Projektbaum</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler KeyEventArgs bereitstellt.</param>
        internal void ProjectTree_KeyDown(object sender, KeyEventArgs e)
        {
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
			ParameterPanelTime stepResponseModule = mainForm.stepResponseModule;
            switch (e.KeyCode)
            {
                //KeyDown für Löschen
                case Keys.Delete:
                    // The Delete key only acts on module nodes. Unlike the menu entry, it leaves
                    // selected and the export menu item as they are.
                    switch ((selected as BaseTreeNode).CurrentType)
                    {
                        case enumTreeNodeTypes.HysteresisModule:
                        case enumTreeNodeTypes.DBHysteresisModule:
                        case enumTreeNodeTypes.StepResponseModule:
                        case enumTreeNodeTypes.DBStepResponseModule:
                            Delete(this, selected);
                            break;
                    }
                    break;
                //KeyDown für Label-Rename
                case Keys.F2: 
                    switch ((selected as BaseTreeNode).CurrentType)
                    {
                        case enumTreeNodeTypes.HysteresisModule:
                        case enumTreeNodeTypes.DBHysteresisModule:
                        case enumTreeNodeTypes.StepResponseModule:
                        case enumTreeNodeTypes.DBStepResponseModule:
                            LabelChange(this, selected);
                            break;
                    }
                    break;
                //KeyDown für Parametercopy
                case Keys.F3:
                    // F3 works only while the main form reports a connection; otherwise an info
                    // message is shown.
                    if (mainForm.connected)
                    {
                        enumTreeNodeTypes selectedType = (selected as BaseTreeNode).CurrentType;
                        switch (selectedType)
                        {
                            case enumTreeNodeTypes.HysteresisModule:
                            case enumTreeNodeTypes.DBHysteresisModule:
                            case enumTreeNodeTypes.StepResponseModule:
                            case enumTreeNodeTypes.DBStepResponseModule:
                                Parameters parameters = (mainForm.mainModule.GetParameters() as Parameters);
                                //vorher auf Default-Modus für Zeitverbesserung. 
                                parameters.parameterDialog.DeactivateRadioButtonChange_Defaults(); 
                                //vorher Messwiderstand zwischenspeichern weil diese so bleiben soll
                                double messwiderstandVal = parameters.MeasureResistor; 
                                // Parameters go from the selected node to the live measurement
                                // node. CopyAndPasteParameters then selects the measurement's last
                                // node.
                                CopyAndPasteParameters(this, selected, measuringTreeNode);
                                parameters.MeasureResistor = messwiderstandVal;
                                //Im Treeview in die messung zoomen
                                this.SelectedNode = measuringTreeNode.LastNode;
                                // Re-enables the radio-button defaults disabled above, so the two
                                // calls must stay paired.
                                parameters.parameterDialog.ActivateRadioButtonChangeDefaults(); 
                                break;
                        }
                        // Selecting the measurement's last node above has already moved selected
                        // there unless measuring. The icon change therefore applies to the node
                        // just filled.
                        switch (selectedType)
                        {
                            case enumTreeNodeTypes.StepResponseModule:
                            case enumTreeNodeTypes.DBStepResponseModule:
                                stepResponseModule.ParameterCheck(false);
                                if (stepResponseModule.seriesUsed)
                                {
                                    this.selected.ImageIndex = 14;
                                    this.selected.SelectedImageIndex = this.Selected.ImageIndex;
                                }
                                break; 
                        }
                    }
                    else
                    {
                        IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                        if (messageService == null)
                            return;
                        messageService.Add(enumMessageTypes.Info, LocalText.getLocalString("String76"), "", "");
                    }
                    break;
                //KeyDown für Dateiexport
                case Keys.F4:
                    switch ((selected as BaseTreeNode).CurrentType)
                    {
                        case enumTreeNodeTypes.HysteresisModule:
                        case enumTreeNodeTypes.DBHysteresisModule:
                        case enumTreeNodeTypes.StepResponseModule:
                        case enumTreeNodeTypes.DBStepResponseModule:
                        case enumTreeNodeTypes.SrmUsed:
                        case enumTreeNodeTypes.DBSrmUsed:
                        case enumTreeNodeTypes.MagnetizationCurve:
                            // The tree is disabled while ExportData runs, so it takes no input
                            // meanwhile.
                            this.Enabled = false;
                            ExportData(this, selected);
                            this.Enabled = true;
                            break;
                    }
                    break;
                //KeyDown für DB-Insert
                case Keys.F6:
                    switch ((selected as BaseTreeNode).CurrentType)
                    {
                        case enumTreeNodeTypes.HysteresisModule:
                        case enumTreeNodeTypes.StepResponseModule:
                            // F6 writes only live measurements, not database nodes.
                            WriteToDataBase(this, selected);
                            break;
                    }
                    break;
                //KeyDown für neue Hysteresis-Messung
                case Keys.F7:
                    if (mainForm.connected && measuringTreeNode != null)
                    {
                        // Selecting the measurement node first makes AfterSelect set selected to
                        // it, which Insert then uses as parent.
                        measuringTreeNode.TreeView.SelectedNode = measuringTreeNode;
                        // The click handler is called directly with null event arguments, which it
                        // never reads.
                        HystersisCommand_Click(selected, null); 
                    }
                    break;
                //KeyDown für neue Stepresponse-Messung
                case Keys.F8:
                    if (mainForm.connected && measuringTreeNode != null)
                    {
                        measuringTreeNode.TreeView.SelectedNode = measuringTreeNode;
                        StepResponseCommand_Click(selected, null);
                    }
                    // The parameter check and the icon update run even without a connection, and
                    // they apply to whatever node is selected.
                    stepResponseModule.ParameterCheck(false);
                    if (stepResponseModule.seriesUsed)
                    {
                        this.selected.ImageIndex = 14;
                        this.selected.SelectedImageIndex = this.Selected.ImageIndex;
                    }
                    break;  
            }
        }

        /// <summary>
        /// Der Projektbaum besitzt nun die Befähigung Knoten per Drag&Drop den Diagrammknoten hinzuzufügen. 
        /// </summary>
        /// <param name="sender">Der Projektbaum</param>
        /// <param name="e">Instanz, die Daten für dem Eventhandler ItemDragEventArgs bereitstellt.</param>
        private void ProjectTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only characteristic nodes can be dragged, and only with the left button.
            if (e.Item is CharacteristicTreeNode || e.Item is DBCharacteristicTreeNode)
            {
                if (e.Button == MouseButtons.Left)
                {
                    DataRow dataRow = DataBase.ReadRow("Characteristic", ((e.Item as BaseTreeNode).DataBaseGUID));
                    if (dataRow == null)
                        return;
                    CharacteristicManipulation characteristicManipulation = new CharacteristicManipulation((e.Item as TreeNode), dataRow);
                    SeriesCollection series;
                    characteristicManipulation.LoadCalcCharacteristicFromDatabase(out series);
                    if (series.Count == 0)
                        return; 
                    
                    Series newSeries = new Series();
                    newSeries.Legend = series.Title + " / " + (e.Item as TreeNode).Parent.Text;
                    newSeries.XLabel = series[0].XLabel;
                    newSeries.YLabel = series[0].YLabel;
                    newSeries.Color = series[0].Color;
                    newSeries.DataBaseGUID = (e.Item as BaseTreeNode).DataBaseGUID;

                    // Settings are reloaded on each drag so a changed HideCurve0 takes effect.
                    userSettings.LoadData();
                    int i = 0;
                    foreach (Series dataSeries in series)
                    {
                        // All series are merged into one X/Y list. Series 0 is left out only when
                        // there are more than two series and HideCurve0 is true. Example: three
                        // series with HideCurve0 set merge series 1 and 2.
                        if (series.Count <= 2 || (i != 0 || !Convert.ToBoolean(userSettings["HideCurve0"].ToString())))
                        {
                            newSeries.X.AddRange(dataSeries.X);
                            newSeries.Y.AddRange(dataSeries.Y);
                        }
                        i++; 
                    }
						
                    // The drop target gets a clone, while the original collection travels along as
                    // OriginalData.
                    DragAndDropObject dragAndDropData = new DragAndDropObject
                    {
                        Series = newSeries.Clone(),
                        Description = series.Title,
                        ChartID = (e.Item as BaseTreeNode).DataBaseGUID,
                    };

                    // The first original series takes the combined legend before it is passed
                    // along.
                    series[0].Legend = newSeries.Legend;
                    dragAndDropData.OriginalData = series;

                    //Erstellt Ziehpunkt
                    DataObject dataObject = new DataObject();
                    // The data is stored under the DragAndDropObject type, and drop targets must
                    // ask for that type.
                    dataObject.SetData(typeof(DragAndDropObject), dragAndDropData);

                    //Zieht einen Node, falls dieser kopiert werden soll. 
                    base.DoDragDrop(dataObject, DragDropEffects.Copy);
                }
            }
        }
        #endregion

        #region Operation on ProjectTree
        /// <summary>
        /// Die Parameter des Knotens werden kopiert und in den Zielknoten eingefügt. 
        /// </summary>
        /// <param name="sender">Dem ausgewählten Knoten.</param>
        /// <param name="treeNode">Auslösenden Treeview-Node.</param>
        /// <param name="pastTreeNode">Den eingefügten Treeview-Node.</param>
        public void CopyAndPasteParameters(object sender, TreeNode treeNode, TreeNode pastTreeNode)
        {
            // The copy must happen before the paste, so the pasted parameters are the ones just
            // copied.
            CopyParameters(this, treeNode);
            PasteParameters(this, pastTreeNode);
        }

        /// <summary>
        /// Projektbaum Knoten lassen sich nach Selektion und Auslösen des Events umbenennen. 
        /// </summary>
        /// <param name="sender">Dem ausgewählten Knoten.</param>
        /// <param name="treeNode">Auslösenden Treeview-Node.</param>
        public void LabelChange(object sender, TreeNode treeNode)
        {
            // LabelEdit is switched on before BeginEdit. The edit then starts through the delayed
            // two-pass path.
            this.LabelEdit = true;
            treeNode.BeginEdit();
        }

        #endregion
    }
}
