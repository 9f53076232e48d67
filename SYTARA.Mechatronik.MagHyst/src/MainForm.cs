/*
 * Main window that ties the serial-port hardware modules, the measurement database and the docking
 * workspace together. The constructor reads user settings and command-line switches, sets the UI
 * culture before the designer code loads its resources, chooses the database connection, builds
 * the project tree and working panels, and calls MainForm_Load(), which creates the hardware
 * modules before the Load handler and the GUI timer use serialPort. Services are fetched from
 * ObjectFactory by type and name. Most database and project actions end in ProjectChange, which
 * refreshes tree, project toolbar, caption and menus from the stored ProjectID, and SaveDataOnExit
 * guards them against unsaved measurements.
 */
using Nevron.Chart;
using Nevron.Serialization;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MagHyst.CM;
using SYTARA.Mechatronik.MagHyst.MM;
using SYTARA.Mechatronik.MagHyst.PM;
using SYTARA.Mechatronik.MagHyst.Properties;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.MagHyst.WorkingPanels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using RaldeVel.RAM;
using ErrorEventArgs = SYTARA.Mechatronik.Functions.ErrorEventArgs;
using ErrorEventHandler = SYTARA.Mechatronik.Functions.ErrorEventHandler;

namespace SYTARA.Mechatronik.MagHyst
{
	/// <summary>
	/// Hauptanwendung
	/// </summary>
	public partial class MainForm : Form
	{
		/// <summary>Zeigt die Kommunikationseinstellung des Koppelmoduls<br></br></summary>
		public bool connected;

		/// <summary>
		/// aktiviert den automatischen Messablauf ohne GUI-Interaktion
		/// </summary>
		public bool automationMode;

		/// <summary>
		/// bestimmt ob beim aktuellen Start eine Messung stattfinden kann
		/// </summary>
		public bool measurementPossible;

		/// <summary>
		/// Referenz für das Kommunikationsmodul<br></br>
		/// </summary>
		public CommunicationModule communicationModule;

		/// <summary>
		/// Referenz für das Netzteil<br></br>
		/// </summary>
		private PowerModule powerModule;

		/// <summary>
		/// Referenz auf das Hauptmodul<br></br>
		/// </summary>
		public MainModule mainModule;

		/// <summary>
		/// Referenz auf übergebende Parameterleiste<br></br>
		/// </summary>
		public ParameterPanelTime stepResponseModule;

		/// <summary>
		/// Arbeitsfläche in den Dockingpanel für den Baum<br></br>
		/// </summary>
		private RootPanel rootPanel;

		/// <summary>
		/// Arbeitsfläche in den Dockingpanel für den Baum<br></br>
		/// </summary>
		private MeasuringPanel measuringPanel;

		/// <summary>
		/// Arbeitsfläche in den Dockingpanel für Datenbank arbeiten<br></br>
		/// </summary>
		private DataBasePanel dataBasePanel;

		/// <summary>
		/// Arbeitsfläche für die Hysteresismoduleinstellungen<br></br>
		/// </summary>
		private HysteresisModulePanel hysteresisModulePanel;

		/// <summary>
		/// Arbeitsfläche für die Sprungantwortmoduleinstellung<br></br>
		/// </summary>
		private StepResponseModulePanel stepResponseModulePanel;

		/// <summary>
		/// Arbeitsfläche für die Kennlinienansicht<br></br>
		/// </summary>
		private CharacteristicPanel characteristicPanel;

		/// <summary>
		/// Arbeitsfläche für die DB_Works mit der Hysteresismodule<br></br>
		/// </summary>
		private DBHysteresisModulePanel dBHysteresisModulePanel;

		/// <summary>
		/// Arbeitsfläche für die DBWorks mit der Sprungantwortmodule<br></br>
		/// </summary>
		private DBStepResponseModulePanel dBStepResponseModulePanel;

		/// <summary>
		/// Arbeitsfläche für die DBWorks mit der Kennlinie<br></br>
		/// </summary>
		private DBCharacteristicPanel dBCharacteristicPanel;

		/// <summary>
		/// Arbeitsfläche für Meta-Daten für alle Protokolle<br></br>
		/// </summary>
		private MetaDataPanel metaDataPanel;

		/// <summary>
		/// das untere Dockingpannel<br></br>
		/// </summary>
		private NDockingPanelHost nDockZone4;

		/// <summary>
		/// serielle Schnittstelle 
		/// </summary>
		private SerialPort serialPort;
		/// <summary>
		/// Entmagnetisierungsprogramm
		/// </summary>
		private DegaussingToolForm degaussingToolForm = null;


		/// <summary>
		/// Overall build date of the application
		/// </summary>
		private DateTime buildDate;

		/// <summary>
		/// Project rows keyed by project ID and shared by all instances; DataBase.ReadProjects
		/// fills it, SortDBProjects reorders it by name, and FillProjectToolbar lists it in the
		/// project combo box.
		/// </summary>
		private static Dictionary<short, DataRow> DBProjectsArray = new Dictionary<short, DataRow>();
		/// <summary>
		/// Puffer um Daten über Benutzer und der Software zu behalten
		/// </summary>
		public SYTARA.Mechatronik.Functions.UserSettingsStorage userSettings;

		/// <summary>
		/// List of recently used database files; a click on one of its entries is handled by
		/// MostRecentFileManager_MRUListClicked, which switches to that file.
		/// </summary>
		public MostRecentFileManager mostRecentFileManager;

		/// <summary>
		/// Projektbaum
		/// Inhalt des im Projekt vorhandenen Messungen
		/// 
		/// </summary>
		private ProjectTree projectTree;

		/// <summary>
		/// Set by the --timingLog switch in the constructor and handed to MainModule when
		/// InitializeHardware creates it, so it must be set before MainForm_Load() runs.
		/// </summary>
		public bool writeTimingLog;

		/// <summary>
		/// Created with the form, so it exists before any module is built.
		/// </summary>
		public TimingLog tlog = new TimingLog();

		/// <summary>
		/// Looks up localized texts by key; every caption, message and tooltip this form sets at
		/// run time comes from it.
		/// </summary>
		private myString LocalText = new myString();

		/// <summary>
		/// Starts at -1; MeasurementCounter exposes it as text.
		/// </summary>
		private int measurementCounter = -1;

		/// <summary>
		/// Für Hotkeys benötigt
		/// </summary>
		private const int MOD_CONTROL = 0x0002;

		/// <summary>
		/// Für Hotkeys benötigt
		/// </summary>
		private const int MOD_SHIFT = 0x0004;

		/// <summary>
		/// Für Hotkeys benötigt
		/// </summary>
		private const int WM_HOTKEY = 0x0312;

		/// <summary>
		/// Win32 call binding a system-wide key combination to this window; the WM_HOTKEY messages
		/// it causes arrive in WndProc with the id given here.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "RegisterHotKey")]
		private static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);

		/// <summary>
		/// Releases a hotkey registered under the same window handle and id.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "UnregisterHotKey")]
		private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		#region Windows Form-Designer generierter Code

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Owns all docking panels and zones; the zone and panel IDs set in InitializeWorkingPanels
		/// and ReconnectWorkingPanels are what it saves, loads and finds.
		/// </summary>
		private NDockManager dockManager;
		private NDockingPanel placeholderPanel1;
		private NDockingPanel propertyPanel;
		private NDockingPanel messagePanel;
		private PropertyGrid propertyGrid;
		private SYTARA.Mechatronik.Controls.Statusbar statusbar1;
		private ImageList imageListToolBar;
		/// <summary>
		/// Drives GuiTimer_Tick once the Load handler enables it, keeping the port list current
		/// while no port is open.
		/// </summary>
		private System.Windows.Forms.Timer guiTimer;
		private NDockingPanel projectPanel;
		private SYTARA.Mechatronik.Controls.MessageControl messageControl1;
		private NCommandBarsManager commandBarsManager;
		private NComboBoxCommand projectComboBoxCommand;
		private FlowLayoutPanel flowLayoutPanel1;
		private NDockingToolbar communicationDockingToolbar;
		private NComboBoxCommand portComboBoxCommand;
		private NComboBoxCommand baudrateComboBoxCommand;
		private NCommand connectCommandToolbar;
		/// <summary>
		/// Holds the two add-measurement commands; it is shown only when the database passes
		/// CheckDatabase, and UpdateConnectionState also hides it while the port is closed.
		/// </summary>
		private NDockingToolbar measurementBar;
		private NCommand addQSM;
		private NCommand addSRM;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem fileToolStripMenuItem;
		private ToolStripMenuItem newDatabaseFileToolStripMenuItem;
		private ToolStripMenuItem openDatabaseFileToolStripMenuItem;
		private ToolStripMenuItem shrinkDatabaseToolStripMenuItem;
		private ToolStripMenuItem exitToolStripMenuItem;
		private ToolStripMenuItem projectToolStripMenuItem;
		private ToolStripMenuItem newProjectToolStripMenuItem;
		private ToolStripMenuItem openProjectToolStripMenuItem;
		private ToolStripMenuItem deleteProjectToolStripMenuItem;
		private ToolStripMenuItem renameProjectToolStripMenuItem;
		private ToolStripMenuItem saveProjectToolStripMenuItem;
		private ToolStripMenuItem viewToolStripMenuItem;
		private ToolStripMenuItem toolbarToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem deutschToolStripMenuItem;
		private ToolStripMenuItem englishToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem showAllMeasurementsToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem resetLayoutToolStripMenuItem;
		private ToolStripMenuItem extrasToolStripMenuItem;
		private ToolStripMenuItem characteristicToolToolStripMenuItem;
		private ToolStripMenuItem degaussingToolToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripMenuItem preferencesToolStripMenuItem;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem manualToolStripMenuItem;
		private ToolStripMenuItem magHystHomepageToolStripMenuItem;
		private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem infoToolStripMenuItem;
		private ToolStripMenuItem serviceToolStripMenuItem;
		private ToolStripMenuItem mainModuleToolStripMenuItem;
		private ToolStripMenuItem communicationModulToolStripMenuItem;
		private ToolStripMenuItem viewSettingsFileToolStripMenuItem;
		private ToolStripMenuItem internalToolStripMenuItem;
		private ToolStripMenuItem psiiPsiuToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStrip projectToolStrip;
		private ToolStripComboBox projectSelectComboBox;
		private ToolStripMenuItem communicationToolbarMenuItem;
		private ToolStripMenuItem projectToolbarMenuItem;
		private ToolStripMenuItem panelsToolStripMenuItem;
		private ToolStripMenuItem projectPanelToolStripMenuItem;
		private ToolStripMenuItem messagePanelToolStripMenuItem;
		private ToolStripButton showAllMeasurementsButton;
		private ToolStripMenuItem exportProjectToolStripMenuItem;
		private ToolStripMenuItem automationDBToolStripMenuItem;
		private ToolStripMenuItem HowTotoolStripMenuItem;
		private ToolStripMenuItem referenceImportToolStripMenuItem;
		private ToolStripMenuItem importMeasurementsToolStripMenuItem;
		private ToolStripMenuItem extendDatabaseToolStripMenuItem;

		#endregion Windows Form-Designer generierter Code

		/// <summary>
		/// Konstruktor der Hauptanwendung
		/// Laden der benutzerdefinierten Einstellungendaten temporäre Grid-Dateien
		/// Laden der Messdaten aus der SQL-Messdatenbank
		/// </summary>
		public MainForm()
		{
			// Records that OpenLastProject was switched on only for this start, so it can be
			// switched off again once the file has been opened.
			bool openLastProjectForced = false;
			this.connected = false;
			this.automationMode = false;
			this.measurementPossible = false;

			// Settings load first, because the language, connection and project values read below
			// all come from this store.
			userSettings = new UserSettingsStorage("ELBERO", "MagHyst modular", "maghyst.user.settings");
			userSettings.LoadData();

			// Each argument is checked against every switch; an argument can set automation mode,
			// timing log, or name a project file.
			string[] arguments = Environment.GetCommandLineArgs();
			foreach (string temp in arguments)
			{
				// Start of the programm in automation mode
				if (temp == "--automationmode")
					this.automationMode = true;

				// Start of the programm with writing a logfile
				if (temp == "--timingLog")
					this.writeTimingLog = true;

				// An existing file ending in .mdf, compared case-insensitively, becomes the
				// project database. Example: D:\x\proj.MDF sets ConnectionString to the
				// LocalConnect string for that path and ProjectFileName to the path, and both are
				// saved so the open-last-project branch below uses them.
				if (File.Exists(temp) && temp.EndsWith(".mdf", true, null))
				{
					userSettings.Add("ConnectionString", LocalConnect(temp));
					userSettings.Add("ProjectFileName", temp);
					// If "open last project" was off, it is turned on only for this start.
					// openLastProjectForced makes sure it is switched off again after the file is opened.
					if (!Convert.ToBoolean(userSettings["OpenLastProject"].ToString()))
					{
						userSettings.Add("OpenLastProject", "true");
						openLastProjectForced = true;
					}
					userSettings.Save();
				}
			}
			// The culture is set before InitializeComponent so that ApplyResources in the designer
			// code loads resources of the chosen language, and before Translate reads localized
			// strings.
			Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(userSettings["Language"].ToString());
			Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userSettings["Language"].ToString());

			// register this object otherwise switching the language will produce an empty application
			bool resultOFregistration = ObjectFactory.RegisterInstance(typeof(MainForm), "MainForm", this);

			// obtain the date of the binary file via the import table (Microsoft COFF/PE-Format documentation)
			int peHeaderPointerOffset = 0x3C;					// Const Offset to location of the PE header pointer
			// The 4-byte value at 0x3C gives the PE header position; the time stamp sits 8 bytes
			// behind it. Example: a pointer value of 0x80 makes the stamp bytes 0x88 to 0x8B.
			int offsetToDateStamp = 8;							//const Offset to the location of the date stamp
			byte[] binary = new byte[2048];						// Array to write the DLL-header to
			// Only the first 2048 bytes of the executable are read. The position read at 0x3C,
			// plus 8 plus 4 bytes, must lie inside this buffer, or BitConverter throws and the
			// constructor fails.
			Stream strm = new FileStream(Application.StartupPath + "\\MagHyst.exe", FileMode.Open, FileAccess.Read);
			strm.Read(binary, 0, 2048);							// read in the executable file header 
			strm.Close();
			int peHeaderOffset = BitConverter.ToInt32(binary, peHeaderPointerOffset);		//create an int32 out of 4 bytes 
			int binaryDate = BitConverter.ToInt32(binary, peHeaderOffset + offsetToDateStamp);//extract date --> number of seconds since 1.1.1970 
			this.buildDate = new DateTime(1970, 1, 1, 0, 0, 0);	// the basedate for COFF-File Format (declared in Unix ->localtime)
			// The stamp counts seconds from this base; a stamp of 3600, for example, gives one
			// hour past midnight of the base day before the local offset is added.
			this.buildDate = this.buildDate.AddSeconds(binaryDate);	// create the exact date string via adding the seconds
			this.buildDate += TimeZone.CurrentTimeZone.GetUtcOffset(this.buildDate);	// adjust for daylight saving


			InitializeComponent();
			
			// Created before the open-last-project branch, which calls RemoveFileName and Update
			// on it.
			mostRecentFileManager = new MostRecentFileManager();
			mostRecentFileManager.MRUListClicked += new MostRecentFileManager.MRUListClickedEvent(MostRecentFileManager_MRUListClicked);

			// Clears a damaged-config flag and creates missing export and datasheet folders before
			// any of these paths is used.
			CheckUserSettingsFile();

			// With OpenLastProject on and a local connection, a missing file is reported when a
			// name is stored, dropped from the recent list and the connection wiped, while an
			// existing file gets a fresh LocalConnect string; a remote connection takes its string
			// from DataBase instead.
			if (Convert.ToBoolean(userSettings["OpenLastProject"].ToString())) 
			{
				if (!DataBase.IsRemoteConnection())
				{
					if (!File.Exists(userSettings["ProjectFileName"].ToString()))
					{
						// An empty stored name means no project was open, so no message is posted
						// and only the connection is wiped.
						if (userSettings["ProjectFileName"].ToString() != "")
						{
							IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
							if (mfs != null)
								mfs.Add(enumMessageTypes.Information, LocalText.getLocalString("String51") + " (" + userSettings["ProjectFileName"].ToString() + ")", string.Empty, string.Empty);
							mostRecentFileManager.RemoveFileName(userSettings["ProjectFileName"].ToString());
						}
						// Clears the connection in settings and in DataBase; the menu items it
						// disables already exist because InitializeComponent ran above.
						WipeConnectionString();
					}
					else
					{
						DataBase.ConnectionString = LocalConnect(userSettings["ProjectFileName"].ToString());
					}
					mostRecentFileManager.Update();
				}
				else
				{
						DataBase.GetCurrentConnectionString();
				}
				// Undoes the temporary switch made for an .mdf command-line argument, so later
				// starts keep the user's choice.
				if (openLastProjectForced)
				{
					userSettings.Add("OpenLastProject", "false");
					userSettings.Save();
				}
			}
			else
			{
				// With OpenLastProject off every start begins without a database.
				WipeConnectionString();
			}

			// The tree must be projectPanel.Controls[0]: WndProc, WipeConnectionString,
			// AddQSM_Click, AddSRM_Click, ImportMeasurementsToolStripMenuItem_Click and
			// GetProjectTree cast that element directly.
			projectTree = new ProjectTree();
			projectTree.Dock = DockStyle.Fill;
			projectPanel.Controls.Add(projectTree);


			// Each selection change in the tree redraws the working docking zone through
			// TreeViewService_OnSelectionChanged.
			ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			if (tvs != null)
				tvs.OnSelectionChanged += new TreeViewServiceEventHandler(TreeViewService_OnSelectionChanged);


			// The panels must exist before the Load handler saves the default layout and before
			// ReconnectWorkingPanels requests a selection update.
			InitializeWorkingPanels();

			// Zeigt das Fenster mit der Andeutung "gedrückt" halten, nachdem Messdaten geladen werden
			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
			if (statusbarService != null)
				statusbarService.WaitingBarBeginWaiting(LocalText.getLocalString("String54"));

			// Event später auf Klick setzen, da es onChange und onClick gibt 
			portComboBoxCommand.HostedControl.BeforeDrop += new EventHandler(this.PortComboBox_HostedControl_BeforeDrop);
			// Service and internal menus stay hidden unless SetMainMenuItems finds --adminmode.
			serviceToolStripMenuItem.Visible = false;
			internalToolStripMenuItem.Visible = false;

			// Menu state, project list and texts are set after the panels, because
			// SetMainMenuItems reads the tree service and Translate touches the panels.
			SetMainMenuItems();
			FillProjectToolbar();
			Translate();

			// Sets up the hardware modules, which creates serialPort; the Load handler and the GUI
			// timer depend on it.
			this.MainForm_Load();
			// An empty connection string skips CheckDatabase, so no project is loaded on a start
			// without a database.
			if (DataBase.ConnectionString != "" && DataBase.CheckDatabase())
			{
				ProjectChange(null, null);
			}
		}

		/// <summary>
		/// Übersetzt jeglichen Programmtext
		/// Die Texte werden der Übersetzungsdatenbank entnommen
		/// </summary>
		private void Translate()
		{
			//--- MainMenu ---
			this.fileToolStripMenuItem.Text = LocalText.getLocalString("String225");
			// Every text is read by key; String246 serves both the menu item and the toolbar
			// button, and String238 and String239 name both the panels and their menu entries.
			this.newDatabaseFileToolStripMenuItem.Text = LocalText.getLocalString("String226");
			this.openDatabaseFileToolStripMenuItem.Text = LocalText.getLocalString("String227");
			this.shrinkDatabaseToolStripMenuItem.Text = LocalText.getLocalString("String228");
			this.extendDatabaseToolStripMenuItem.Text = LocalText.getLocalString("String367");
			this.exitToolStripMenuItem.Text = LocalText.getLocalString("String229");
			this.projectToolStripMenuItem.Text = LocalText.getLocalString("String230");
			this.newProjectToolStripMenuItem.Text = LocalText.getLocalString("String231");
			this.openProjectToolStripMenuItem.Text = LocalText.getLocalString("String232");
			this.saveProjectToolStripMenuItem.Text = LocalText.getLocalString("String233");
			this.renameProjectToolStripMenuItem.Text = LocalText.getLocalString("String234");
			this.deleteProjectToolStripMenuItem.Text = LocalText.getLocalString("String235");
			this.viewToolStripMenuItem.Text = LocalText.getLocalString("String236");
			this.panelsToolStripMenuItem.Text = LocalText.getLocalString("String237");
			this.projectPanelToolStripMenuItem.Text = LocalText.getLocalString("String238");
			this.messagePanelToolStripMenuItem.Text = LocalText.getLocalString("String239");
			this.toolbarToolStripMenuItem.Text = LocalText.getLocalString("String241");
			this.communicationToolbarMenuItem.Text = LocalText.getLocalString("String242");
			this.projectToolbarMenuItem.Text = LocalText.getLocalString("String243");
			this.deutschToolStripMenuItem.Text = LocalText.getLocalString("String244");
			this.englishToolStripMenuItem.Text = LocalText.getLocalString("String245");
			this.showAllMeasurementsToolStripMenuItem.Text = LocalText.getLocalString("String246");
			this.resetLayoutToolStripMenuItem.Text = LocalText.getLocalString("String247");
			this.extrasToolStripMenuItem.Text = LocalText.getLocalString("String248");
			this.characteristicToolToolStripMenuItem.Text = LocalText.getLocalString("String249");
			this.degaussingToolToolStripMenuItem.Text = LocalText.getLocalString("String250");
			this.preferencesToolStripMenuItem.Text = LocalText.getLocalString("String251");
			this.helpToolStripMenuItem.Text = LocalText.getLocalString("String252");
			this.manualToolStripMenuItem.Text = LocalText.getLocalString("String253");
			this.magHystHomepageToolStripMenuItem.Text = LocalText.getLocalString("String254");
			this.checkForUpdatesToolStripMenuItem.Text = LocalText.getLocalString("String255");
			this.infoToolStripMenuItem.Text = LocalText.getLocalString("String256");
			this.serviceToolStripMenuItem.Text = LocalText.getLocalString("String257");
			this.mainModuleToolStripMenuItem.Text = LocalText.getLocalString("String258");
			this.communicationModulToolStripMenuItem.Text = LocalText.getLocalString("String259");
			this.viewSettingsFileToolStripMenuItem.Text = LocalText.getLocalString("String260");
			this.internalToolStripMenuItem.Text = LocalText.getLocalString("String261");
			this.psiiPsiuToolStripMenuItem.Text = LocalText.getLocalString("String262");
			this.exportProjectToolStripMenuItem.Text = LocalText.getLocalString("String296");
			this.showAllMeasurementsButton.Text = LocalText.getLocalString("String246");
			this.HowTotoolStripMenuItem.Text = LocalText.getLocalString("String317");
			this.importMeasurementsToolStripMenuItem.Text = LocalText.getLocalString("String338");

			//--- Messages ---
			this.messageControl1.AdditionalInfoText = LocalText.getLocalString("String263");
			this.messageControl1.DescriptionText = LocalText.getLocalString("String264");


			//--- Docking-Panels ---
			projectPanel.Text = LocalText.getLocalString("String238");
			messagePanel.Text = LocalText.getLocalString("String239");
			propertyPanel.Text = LocalText.getLocalString("String240");


			//--- ToolBar ---
			this.baudrateComboBoxCommand.Properties.TooltipText = LocalText.getLocalString("String265");
			this.portComboBoxCommand.Properties.TooltipText = LocalText.getLocalString("String266");
			this.connectCommandToolbar.Properties.TooltipText = LocalText.getLocalString("String267");
			this.addQSM.Properties.TooltipText = LocalText.getLocalString("String268");
			this.addSRM.Properties.TooltipText = LocalText.getLocalString("String269");
			// The project combo box is a ToolStripComboBox and takes ToolTipText directly, unlike
			// the docking toolbar commands above, which use Properties.TooltipText.
			this.projectSelectComboBox.ToolTipText = LocalText.getLocalString("String270");

		}

		/// <summary>
		/// Wenn kein valides Projekt ausgewählt wir, wird der Datenbankpfad wieder gelöscht
		/// Dadurch wird die bereitgestelle Datenbank angesprochen
		/// </summary>
		private void WipeConnectionString()
		{
			// Clears the connection both in the stored settings and in DataBase so the current
			// session and the next start agree.
			userSettings.Add("ConnectionString", "");
			userSettings.Save();
			DataBase.ConnectionString = "";

			ChangeWindowCaptionText("");
			// During the constructor the tree is not yet added, so Controls is empty there and the
			// clear is skipped.
			if (projectPanel != null)
			{
				if (projectPanel.Controls.Count > 0)
				{
					ProjectTree pt = (ProjectTree)projectPanel.Controls[0];
					pt.Nodes.Clear();
				}
			}
			// Without a database, the project list, shrinking, extending and all project commands
			// go away until a valid database enables them again.
			projectSelectComboBox.Items.Clear();
			shrinkDatabaseToolStripMenuItem.Enabled = false;
			extendDatabaseToolStripMenuItem.Enabled = false;
			projectToolStripMenuItem.Enabled = false;


			// The status light goes busy; ProjectChange sets it ready again.
			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
			if (statusbarService != null)
				statusbarService.SetAmpelBusy();

		}

		/// <summary>
		/// Passt die MainMenuesitems beim Laden des Hauptprogrammes richtig.
		/// Es werden die Richtigen Menüpunkte entsprechend der Benutzereinstellung
		/// aktiviert.
		/// </summary>
		private void SetMainMenuItems()
		{
			//--- CommandLineArguments --
			string[] arguments = Environment.GetCommandLineArgs();
			foreach (string temp in arguments)
			{
				// --adminmode reveals the service and internal menus that the constructor hid.
				if (temp == "--adminmode")
				{
					this.serviceToolStripMenuItem.Visible = true;
					this.internalToolStripMenuItem.Visible = true;
				}
			}
			//--- Language Options ---
			switch (userSettings["Language"].ToString())
			{
				// The active language's item is checked and disabled so it cannot be chosen again;
				// any value other than de-DE counts as English.
				case "de-DE":
					this.deutschToolStripMenuItem.Enabled = false;
					this.deutschToolStripMenuItem.Checked = true;
					break;
				case "en-US":
				default:
					this.englishToolStripMenuItem.Enabled = false;
					this.englishToolStripMenuItem.Checked = true;
					break;
			}


			//--- deleteProjectToolStripMenuItem ---
			if (userSettings["ProjectID"].ToString() == "1")
				this.deleteProjectToolStripMenuItem.Enabled = false;
			else
				this.deleteProjectToolStripMenuItem.Enabled = true;


			//--- ShowAllMeasurements ---
			if (userSettings["ShowAllMeasurements"].ToString() == "1")
			{
				// A stored "1" shows the active icon and checks the menu item, any other value the
				// inactive state.
				this.showAllMeasurementsButton.Image = Resources.icon_alle_messungen_anzeigen_aktiv;
				this.showAllMeasurementsToolStripMenuItem.Checked = true;
			}
			else
			{
				this.showAllMeasurementsButton.Image = Resources.icon_alle_messungen_anzeigen_inaktiv;
				this.showAllMeasurementsToolStripMenuItem.Checked = false;
			}

			Set_Project_Export_MenuItem();
		}
		/// <summary>
		/// Enables the Project-Export-Menuitem. if the project-Tree
		/// is empty the the menu item becomes inaktive
		/// </summary>
		public void Set_Project_Export_MenuItem()
		{
			// Export is possible only when the tree's database node has child nodes; a missing
			// service or node disables it.
			ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			if (tvs != null && tvs.RefDataBaseTreeNode != null && (tvs.RefDataBaseTreeNode as TreeNode).Nodes.Count > 0)
			{
				this.exportProjectToolStripMenuItem.Enabled = true;
			}
			else
				this.exportProjectToolStripMenuItem.Enabled = false;
		}
		/// <summary>
		/// Projekt-Toolbar mit Projektinformationen aus der Datenbank befüllen
		/// </summary>
		private void FillProjectToolbar()
		{
			// The list is rebuilt on each call, and settings are reloaded so the stored ProjectID
			// is current.
			this.projectSelectComboBox.Items.Clear();
			userSettings.LoadData();

			DataBase.ReadProjects(DBProjectsArray, false);
			SortDBProjects(DBProjectsArray);

			foreach (KeyValuePair<short, DataRow> kvp in DBProjectsArray)
			{
				// Each item carries name, project ID and creation time;
				// ProjectSelectComboBox_SelectedIndexChanged later stores the selected item's
				// HiddenValue as ProjectID.
				ComboBoxItem hvi = new ComboBoxItem(kvp.Value["projectName"].ToString(),
													kvp.Key,
													kvp.Value["created_at"].ToString());
				this.projectSelectComboBox.Items.Add(hvi);

				if (kvp.Key.ToString() == userSettings["ProjectID"].ToString())
				{
					// The change handler is detached while the stored project is selected, so this
					// selection does not ask about saving, switch project and call ProjectChange,
					// which would refill this toolbar again.
					this.projectSelectComboBox.SelectedIndexChanged -= new EventHandler(ProjectSelectComboBox_SelectedIndexChanged);
					this.projectSelectComboBox.SelectedIndex = this.projectSelectComboBox.Items.Count - 1;
					this.projectSelectComboBox.SelectedIndexChanged += new EventHandler(ProjectSelectComboBox_SelectedIndexChanged);
				}
			}
		}
		/// <summary>
		/// Sorts the project list and than puts the sorted version back into
		/// the source dictionary
		/// </summary>
		private void SortDBProjects(Dictionary<short, DataRow> DBProjectsArray)
		{
			// Sorts the pairs by project name with culture-sensitive string CompareTo, then clears
			// the dictionary and re-adds them in that order for the enumeration in
			// FillProjectToolbar. Example: names "B", "a", "C" come out as "a", "B", "C".
			List<KeyValuePair<short, DataRow>> myList = DBProjectsArray.ToList();
			myList.Sort((pair1, pair2) => pair1.Value["projectName"].ToString().CompareTo(pair2.Value["projectName"].ToString()));
			DBProjectsArray.Clear();
			myList.ForEach(delegate (KeyValuePair<short, DataRow> item)
			{
				DBProjectsArray.Add(item.Key, item.Value);
			});
		}
		/// <summary>
		/// Prüft ob die userSetting-Datei vorhanden ist. Wenn nicht beschafft sie sich
		/// die Datei aus dem Installationsverzeichnis
		/// </summary>
		private void CheckUserSettingsFile()
		{
			// When the store reports damagedConfigFile, a warning is posted, the flag is stored
			// back as false and the settings are reloaded, so the warning appears once.
			this.userSettings.LoadData();
			if (Convert.ToBoolean(userSettings["damagedConfigFile"].ToString()))
			{
				IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				if (mfs != null)
					mfs.Add(enumMessageTypes.Warning, LocalText.getLocalString("String55"), string.Empty, string.Empty);

				userSettings.Add("damagedConfigFile", "false");
				userSettings.Save();
				userSettings.LoadData();
			}

			// A missing folder is created; if that fails only a warning is posted and startup
			// continues.
			if (!Directory.Exists(userSettings["ExportDataPath"].ToString()))
			{
				try
				{
					// try to create the directory
					Directory.CreateDirectory(userSettings["ExportDataPath"].ToString());
				}
				catch (Exception)
				{
					IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
					if (mfs != null)
						mfs.Add(enumMessageTypes.Warning, LocalText.getLocalString("String52"), string.Empty, string.Empty);
				}
			}
			if (!Directory.Exists(userSettings["DatasheetPath"].ToString()))
			{
				try
				{
					// try to create the directory
					Directory.CreateDirectory(userSettings["DatasheetPath"].ToString());
				}
				catch (Exception)
				{
					IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
					if (mfs != null)
						mfs.Add(enumMessageTypes.Warning, LocalText.getLocalString("String53"), string.Empty, string.Empty);
				}
			}
		}
		/// <summary>
		/// Event auf betriebssystemübergreifende Hotkeys
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Id 1 is the Ctrl+M hotkey registered in the Load handler; it starts a measurement on
			// the panel that matches the selected node's type, and other node types do nothing.
			if (m.Msg == WM_HOTKEY && m.WParam == (IntPtr)1)
			{
				ProjectTree projectTree = (ProjectTree)this.projectPanel.Controls[0];
				TreeNode measurementTreeNode = projectTree.selected;
				if (measurementTreeNode is HysteresisModuleTreeNode)
					hysteresisModulePanel.StartMeasuringButton_Click(this, null);
				if (measurementTreeNode is StepResponseModuleTreeNode)
					stepResponseModulePanel.StartMeasuringButton_Click(this, null);
			}
			// Every message, including a handled hotkey, still goes to the base window procedure.
			base.WndProc(ref m);

		}
		/// <summary>
		/// Wechsel der Bezeichnung über der Arbeitsfläche anhand einer Datenbankverbindung
		/// Beim Datenbanktausch muss die Überschrift geändert werden
		/// </summary>
		/// <param name="projectPath">muss der Verbindungsstring in Besonderheit der Projektpfad sein</param>
		public void ChangeWindowCaptionText(string projectPath)
		{
			// Any non-empty argument gives the caption with database path and current project
			// name; an empty one leaves only the plain title.
			if (projectPath != "")
				this.Text = "MagHyst modular - Datenbank: " + projectPath + " Projekt: " + DataBase.GetCurrentProjectName();
			else
				this.Text = "MagHyst modular";
		}

		/// <summary>
		/// Wechsel der Bezeichnung über der Arbeitsfläche anhand der Benutzereinstellung
		/// </summary>
		public void ChangeWindowCaptionText()
		{
			// Settings are reloaded so the caption reflects values written by dialogs.
			userSettings.LoadData();
			if (DataBase.IsRemoteConnection())
			{
				// For a remote connection server and database come from keys built from the
				// current connection ID; for example currentDBConnectionID 2 reads DB2Server and
				// DB2Database.
				this.Text = "MagHyst modular - " + LocalText.getLocalString("String208") + ": " + userSettings["DB" + userSettings["currentDBConnectionID"] + "Server"].ToString() + "/" + userSettings["DB" + userSettings["currentDBConnectionID"] + "Database"].ToString() + " - " + LocalText.getLocalString("String209") + ": " + DataBase.GetCurrentProjectName();
				if (userSettings["ShowAllMeasurements"].ToString() == "1")
					this.Text += " " + LocalText.getLocalString("String207");
			}
			else
			{
				// A local connection without a file name shows only the no-database text.
				if (userSettings["ProjectFileName"].ToString() == "")
				{
					this.Text = "MagHyst modular - " + LocalText.getLocalString("String50");
				}
				else
				{
					this.Text = "MagHyst modular - " + LocalText.getLocalString("String208") + ": " + userSettings["ProjectFileName"].ToString() + " - " + LocalText.getLocalString("String209") + ": " + DataBase.GetCurrentProjectName();
					if (userSettings["ShowAllMeasurements"].ToString() == "1")
						this.Text += " " + LocalText.getLocalString("String207");
				}
			}
		}

		/// <summary>
		/// Wenn in der zuletzt geöffneten Dateien ein Projekst ausgewählt wird
		/// </summary>
		private void MostRecentFileManager_MRUListClicked(object sender, ToolStripMenuItem mruListfileObject)
		{
			// The clicked menu item's Name carries the file path.
			String filePath = mruListfileObject.Name;
			// Nothing happens when the user cancels the unsaved-measurements question.
			if (SaveDataOnExit(true))
			{
				// Projektdatei wird gelöscht --> Änderungen uns aus der MRU-Liste enfernen
				if (!File.Exists(filePath))
				{
					// A missing file is removed from the list only if the user answers Yes.
					if (MessageBox.Show(String.Format(LocalText.getLocalString("String56"), filePath), LocalText.getLocalString("String57"), MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
					{
						mostRecentFileManager.RemoveFileName(filePath);
						mostRecentFileManager.Update();
					}
				}
				else
				{
					if (userSettings["ProjectFileName"].ToString() != "" || userSettings["ProjectFileName"].ToString() != " ")
					{
						// The file open so far is put into the recent list before switching, so it
						// stays reachable.
						mostRecentFileManager.AddFileName(userSettings["ProjectFileName"].ToString());
						mostRecentFileManager.Update();
					}
					// The current database is detached before the connection string is replaced.
					DataBase.DetachDataBase();

					userSettings.LoadData();
					userSettings.Add("ConnectionString", LocalConnect(filePath));
					userSettings.Add("ProjectFileName", filePath);
					userSettings.Save();
					DataBase.ConnectionString = LocalConnect(filePath);
					if (userSettings["ProjectFileName"].ToString() != "" || userSettings["ProjectFileName"].ToString() != " ")
					{
						mostRecentFileManager.AddFileName(userSettings["ProjectFileName"].ToString());
						mostRecentFileManager.Update();
						// A database failing CheckDatabase leaves the application without a
						// connection.
						if (DataBase.CheckDatabase())
						{
							ProjectChange(null, null);

							shrinkDatabaseToolStripMenuItem.Enabled = true;
							projectToolStripMenuItem.Enabled = true;
							// The measurement bar follows the connection state, as measurements
							// need an open port.
							measurementBar.Visible = this.connected;
						}
						else
						{
							WipeConnectionString();
						}
					}
				}
			}
		}
		/// <summary>
		/// Diese Methode initialisiert zwecks Kommunikation und Überwachung der einzelnen
		/// Module und der Hardwareprüfung (Sensorkopf der angeschlossen ist)
		///  </summary>
		private void InitializeHardware()
		{
			// This first port keeps SerialPort's default port name and 100 ms timeouts; the
			// connect paths replace it with a new SerialPort carrying the chosen name and 1000 ms
			// timeouts.
			serialPort = new SerialPort();
			serialPort.BaudRate = 937500;
			serialPort.ReadTimeout = 100;
			serialPort.WriteTimeout = 100;

			// All modules are built on this one communication module, so connecting or
			// disconnecting it affects all of them.
			this.communicationModule = new CommunicationModule(serialPort);
			this.powerModule = new PowerModule(this.communicationModule);
			this.mainModule = new MainModule(this.communicationModule, this.writeTimingLog);
			// Registered by type and name so other code fetches these same instances through
			// ObjectFactory.
			ObjectFactory.RegisterInstance(typeof(MainModule), "MainModule", this.mainModule);
			this.stepResponseModule = new ParameterPanelTime(this.communicationModule);
			ObjectFactory.RegisterInstance(typeof(ParameterPanelTime), "ParameterPanelTime", this.stepResponseModule);

			// Hardware events become information messages, hardware errors go to
			// OnHardwareErrorMessage, which also refreshes the connection state, and module
			// software errors go to OnErrorMessage.
			this.communicationModule.OnHardwareEvent += new EventMessageEventHandler(OnHardwareEvent);
			this.communicationModule.OnHardwareError += new ErrorEventHandler(OnHardwareErrorMessage);
			this.communicationModule.OnError += new ErrorEventHandler(OnErrorMessage);
			((IModule)this.mainModule).OnError += new ErrorEventHandler(OnErrorMessage);
			((IModule)this.stepResponseModule).OnError += new ErrorEventHandler(OnErrorMessage);
			((IModule)this.powerModule).OnError += new ErrorEventHandler(OnErrorMessage);
		}
		/// <summary>
		/// Behandlung der Hardwareinformationen
		/// Auswertung von Ereignissen wie Parametersatzüberlauf
		/// oder anderweitigen Hardwarefehlern
		/// Fehlerquelleninformationen die eine bestimmte Seriennummer des Moduls haben
		/// können zugeordnet werden
		/// </summary>
		private void OnHardwareErrorMessage(object sender, ErrorEventArgs e)
		{
			// Without a message service the error is dropped and the connection state is not
			// refreshed.
			IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
			if (mfs == null)
				return;

			// e.Error must be a HardwareErrorMessage, else the cast throws; its serial number
			// fills the source column, for example "SN1234", and other error types count as
			// information instead of warning.
			if (((HardwareErrorMessage)e.Error).IsOtherErrorTyp)
				mfs.Add(enumMessageTypes.Information, ((HardwareErrorMessage)e.Error).DebugText, "SN" + ((HardwareErrorMessage)e.Error).SerialNumber.ToString(), ((HardwareErrorMessage)e.Error).GeneralText);
			else
				mfs.Add(enumMessageTypes.Warning, ((HardwareErrorMessage)e.Error).DebugText, "SN" + ((HardwareErrorMessage)e.Error).SerialNumber.ToString(), ((HardwareErrorMessage)e.Error).GeneralText);
			// Recomputes icon, connected flag and measurement bar from the port's IsOpen state
			// after each hardware error.
			this.UpdateConnectionState();
		}
		/// <summary>
		/// Ausgabe der Hardwareevent-Meldungen
		/// </summary>
		private void OnHardwareEvent(object sender, EventMessageEventArgs e)
		{
			IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
			if (mfs == null)
				return;

			// Only GeneralText is shown; source and detail columns stay empty.
			mfs.Add(enumMessageTypes.Information, e.Message.GeneralText, string.Empty, string.Empty);
		}
		/// <summary>
		/// Ausgabe der Softwarefehler der Module
		/// </summary>
		private void OnErrorMessage(object sender, ErrorEventArgs e)
		{
			IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
			if (mfs == null)
				return;

			// As for hardware errors: other error types are shown as information, the rest as warnings.
			if (e.Error.IsOtherErrorTyp)
				mfs.Add(enumMessageTypes.Information, e.Error.GeneralText, string.Empty, e.Error.DebugText ?? string.Empty);
			else
				mfs.Add(enumMessageTypes.Warning, e.Error.GeneralText, string.Empty, e.Error.DebugText ?? string.Empty);
		}
		/// <summary>
		/// Fügt die einzelnen Module/Panels in die DockingControlle ein
		/// </summary>
		private void InitializeWorkingPanels()
		{
			// The panels are created once and kept in fields; ReconnectWorkingPanels reuses these
			// same instances each time the layout is reset.
			this.rootPanel = new RootPanel();
			this.measuringPanel = new MeasuringPanel();
			this.hysteresisModulePanel = new HysteresisModulePanel();
			this.stepResponseModulePanel = new StepResponseModulePanel();
			this.characteristicPanel = new CharacteristicPanel();
			this.dataBasePanel = new DataBasePanel();
			this.dBHysteresisModulePanel = new DBHysteresisModulePanel();
			this.dBStepResponseModulePanel = new DBStepResponseModulePanel();
			this.dBCharacteristicPanel = new DBCharacteristicPanel();
			this.metaDataPanel = new MetaDataPanel();

			// Damit das Layout schon einmal geladen werden kann wird immer die ID vergeben
			// der Fenster
			this.dockManager.RootContainer.RootZone.ID = new Guid("{B714AE57-96E6-4b46-B0D9-F6F381402F49}");

			// manche DockingZonen werden nicht in der GUI verwendet somit mit alter ID wieder laden und dann
			// ignorieren lassen (AllowDockingControls auf 0)
			foreach (INDockAreaProvider adp in this.dockManager.RootContainer.DockAreaProviders)
			{
				// Fixed zone IDs let a saved layout find the same zones again; the names matched
				// here are those given in InitializeComponent.
				NDockingPanelHost zone = adp as NDockingPanelHost;
				switch (zone.Name)
				{
					case "nDockZone1": zone.ID = new Guid("{8B3BD077-9B09-4c0a-892C-15FD72B440FA}"); break;
					case "nDockZone2": zone.ID = new Guid("{659BA2DD-7ECC-44d3-9CCA-409AB474E709}"); break;
					case "nDockZone3": zone.ID = new Guid("{FAAD25EB-3DF8-41e1-A143-0BB55E84EF14}"); break;
					case "nDockZone4":
						zone.ID = new Guid("{D0D9FCA5-A8EC-4edb-A72E-55117203F642}");
						// Zone 4 is the working zone that all working panels are added to.
						this.nDockZone4 = zone;
						this.nDockZone4.DockAreaMask = 0;
						break;
					case "nDockZone5": zone.ID = new Guid("{16B27DD4-8CFD-4357-B85D-C1C6B3B662A2}"); break;
					case "nDockZone6": zone.ID = new Guid("{5EF270A2-BC6C-4d7e-8F11-ABD1AEC5F9A6}"); break;
				}
			}


			// Assigns the panel IDs and adds the panels to zone 4.
			ReconnectWorkingPanels();
		}
		/// <summary>
		/// Baumaufbau im Pannel für die Module, Messungen und den vorhandenden Messungen in der Datenbank
		/// </summary>
		/// <param name="treeView">Baum der Darzustellenden Module, Messungen und vorhandenen Messungen in der Datenbank</param>
		public void UpdateWorkingDockingZone(TreeView treeView)
		{
			// Returns early on an empty tree or with no selected node, leaving the panels as they
			// are.
			if (treeView == null || treeView.Nodes.Count == 0)
				return;


			ITreeViewService itv = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			if (itv == null || itv.Selected == null)
				return;

			NDockingPanel activePanel = null;
			// Zeige die entsprechenden DockingWorkingPanel zum Baumknoten an
			foreach (KeyValuePair<Guid, string> kvp in (itv.Selected as BaseTreeNode).AssociatedDockingPanels)
			{
				NDockingPanel dockingPanel = this.dockManager.FindPanel(kvp.Key) as NDockingPanel;
				if (dockingPanel == null)
					continue;
				if (activePanel == null)
					activePanel = dockingPanel;
				// Edit and dock permissions are lifted only around Display and set back right
				// after, so the program can change the panels while the user cannot rearrange
				// them.
				dockingPanel.Permissions.Editable = true;
				dockingPanel.Permissions.AllowDock = true;
				dockingPanel.Display();
				dockingPanel.Permissions.Editable = false;
				dockingPanel.Permissions.AllowDock = false;
			}

			// Schließe alle nicht unter dem aktuellen Baumknoten befindlichen Arbeitsflächen
			for (int i = this.nDockZone4.Children.Count; i > 0; i--)
			{
				// Walking from the last child to the first keeps the indexes still to visit valid
				// if Close removes a panel from Children. Example: children A, B, C with only B
				// associated close C, then A.
				NDockingPanel dockingPanel = this.nDockZone4.Children[i-1] as NDockingPanel;
				if (!(itv.Selected as BaseTreeNode).AssociatedDockingPanels.ContainsKey(dockingPanel.ID))
				{
					dockingPanel.Permissions.Editable = true;
					dockingPanel.Permissions.AllowDock = true;
					dockingPanel.Close();
					dockingPanel.Permissions.Editable = false;
					dockingPanel.Permissions.AllowDock = false;
				}
			}

			// Stellt auch bei nicht aktiven Bäumen sicher, dass die globale Datenbank oben zu sehen ist
			if (this.nDockZone4.Children.Contains(this.metaDataPanel))
			{
				// Every child with the meta-data panel's ID is closed first.
				for (int i = this.nDockZone4.Children.Count; i > 0; i--)
				{
					NDockingPanel dockingPanel = this.nDockZone4.Children[i - 1] as NDockingPanel;
					if (this.metaDataPanel.ID == dockingPanel.ID)
						dockingPanel.Close();
				}
				// Removing and adding again places the meta-data panel last among zone 4's
				// children.
				this.nDockZone4.RemoveChild((INDockZoneChild)this.metaDataPanel);
				this.nDockZone4.AddChild((INDockZoneChild)this.metaDataPanel);
			}

			// Erstes Arbeitspanel sichtbar machen
			if (activePanel != null)
				activePanel.Activate();
		}
		/// <summary>
		/// Wenn sich ein Baumknoten ändert wird die Anzeige angepasst
		/// </summary>
		private void TreeViewService_OnSelectionChanged(object sender, TreeNode treeNode)
		{
			// A null node is ignored; sender must be the tree view, otherwise
			// UpdateWorkingDockingZone receives null and returns.
			if (treeNode == null)
				return;

			UpdateWorkingDockingZone(sender as TreeView);
		}
		/// <summary>
		/// Beim Laden des Hauptformulars
		/// Das Standardlayout wird als temporäre Datei
		/// im Windows-Temp-Verzeichnis gespeichert
		/// Das Layout ist immer Bildschirmvollgroß
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			userSettings.LoadData();

			// Hotkey STRG-M binden
			RegisterHotKey(this.Handle, 1, MOD_CONTROL, (int)Keys.M);

			// The form fills the working area of the primary screen, placed at its top-left
			// corner.
			Rectangle screenSize = Screen.PrimaryScreen.WorkingArea;
			this.Size = new Size(screenSize.Width, screenSize.Height);
			this.Location = new Point(screenSize.X, screenSize.Y);
			//--- Layout für das Magnethysteresis-Hauptprogramm ---
			NDockingFrameworkState state = new NDockingFrameworkState(dockManager);
			state.Format = PersistencyFormat.XML;
			// The current dock layout is written as XML to the TEMP folder;
			// ResetLayoutToolStripMenuItem_Click loads this file to restore it.
			bool result = state.Save(Environment.GetEnvironmentVariable("temp") + "\\MaghystLayout.xml");
			this.Show();
			this.Refresh();

			//--- Connect Hardware ---
			if (Convert.ToBoolean(userSettings["AutoConnect"].ToString()))
				Connect_MagHyst();

			// Stelle die Combobox sofort leer bzw. lade die bislang vorhanden Geräte
			UpdateAvailableSerialPorts();

			// Starte den Timer für die zyklischen Aktualiesierungen der GUI Elemente
			guiTimer.Enabled = true;
			// Autoconnect and the port list fill come first, so the combo boxes show the connected
			// port; then the timer runs and the waiting bar from the constructor ends.
			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
			if (statusbarService != null)
				statusbarService.WaitingBarEndWaiting();

			// Adjusts the file menu for remote or local databases after the settings were
			// reloaded.
			CheckSQLSelection();
		}
		/// <summary>
		/// Wrapper for MainForm_Load which can be externally triggered
		/// </summary>
		public void MainForm_Load()
		{
			// Layout der Hauptübersicht
			this.projectPanel.UseEmbeddedContextMenuCommands = false;
			// The built-in context menu commands of the three main panels are switched off.
			this.messagePanel.UseEmbeddedContextMenuCommands = false;
			this.propertyPanel.UseEmbeddedContextMenuCommands = false;
			Rectangle screenSize = Screen.PrimaryScreen.WorkingArea;
			this.Size = new Size(1280, 1024);
			// Centres a 1280×1024 window. Example: a 1920×1040 working area gives location (320,
			// 8); a smaller area gives negative values, e.g. height 728 yields y = -148.
			this.Location = new Point((int)((screenSize.Width - 1280) / 2.0), (int)((screenSize.Height - 1024) / 2.0));


			//--- Initialize Modules ---
			this.InitializeHardware();
			// InitializeHardware runs before Show, so serialPort and the modules exist before
			// anything the Load handler triggers.
			this.Show();


			//--- ProjectBar Settings ---
			communicationDockingToolbar.Visible = communicationToolbarMenuItem.Checked;

			// With a usable database the caption, measurement bar and project menu are enabled;
			// shrinking is offered only for local files and extending only where
			// DataBase.CanExtend allows it.
			if (DataBase.CheckDatabase())
			{
				DataBase.CheckProjectExistence();
				ChangeWindowCaptionText();
				measurementBar.Visible = true;
				shrinkDatabaseToolStripMenuItem.Enabled = !DataBase.IsRemoteConnection();
				extendDatabaseToolStripMenuItem.Enabled = DataBase.CanExtend();
				projectToolStripMenuItem.Enabled = true;
			}
			else
			{
				// Without one, the caption is the plain title and the database and project menus
				// are disabled.
				ChangeWindowCaptionText("");
				shrinkDatabaseToolStripMenuItem.Enabled = false;
				extendDatabaseToolStripMenuItem.Enabled = false;
				projectToolStripMenuItem.Enabled = false;
			}

			Cursor.Current = Cursors.Default;
		}

		#region Kommunikation mit den Hardwareelementen

		public bool Connect_MagHyst()
		{
			bool success = false;
			string[] ports = SerialPort.GetPortNames();
			// Tries the ports in the order GetPortNames returns and stops at the first success.
			// COM1 and COM2 are tried at 128000 baud and then at the stored baudRate, other ports
			// only at the stored rate. Example: ports COM1, COM3 with baudRate 937500 try COM1 at
			// 128000, COM1 at 937500, then COM3 at 937500.
			for (int i = 0; i < ports.Length; i++)
			{
				try
				{
					if (ports[i] == "COM1" || ports[i] == "COM2")
					{
						success = this.ConnectCommand_Flow(ports[i], "128000");
						if (success) break;
					}

					userSettings.LoadData();
					success = ConnectCommand_Flow(ports[i], userSettings["baudRate"].ToString());
					if (success) break;
				}
				catch (Exception)
				{
					// Any exception ends the search with false, so later ports are not tried.
					return false;
				}
			}
			return success;
		}

		/// <summary>
		/// Diese Methoder für den Verbindungsablauf
		/// </summary>
		private bool ConnectCommand_Flow(string portName, string baudRate)
		{
			// keine Hardware angeschlossen
			if (SerialPort.GetPortNames().Length == 0)
			{
				// With no serial ports at all an error is posted and false returned.
				IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				if (mfs != null)
					mfs.Add(enumMessageTypes.Error, LocalText.getLocalString("String58"), string.Empty, string.Empty);

				return false;
			}

			try
			{
				// kein Port ausgewählt
				if (serialPort == null)
					return false;

				// Verbindungsabbau
				if (serialPort.IsOpen)
				{
					// An open port makes the call a disconnect: the module disconnects before the
					// port closes, and the method then falls through to return false.
					this.communicationModule.Disconnect();
					serialPort.Close();
				}
				// Verbindungsaufbau
				else
				{
					// A fresh SerialPort is built for each attempt and handed to the communication
					// module before Open, so the module talks over the port just opened.
					serialPort = new SerialPort();
					serialPort.PortName = portName;
					// A non-numeric baud rate makes int.Parse throw; the catch closes the port and
					// returns false.
					serialPort.BaudRate = int.Parse(baudRate);
					serialPort.ReadTimeout = 1000;
					serialPort.WriteTimeout = 1000;
					this.communicationModule.SerialPort = serialPort;

					serialPort.Open();
					// An opened port is not enough: the module's Connect must succeed, otherwise
					// the port is closed again and false returned.
					if (this.communicationModule.Connect())
					{
						IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
						if (mfs != null)
							mfs.Add(enumMessageTypes.Information, string.Format(LocalText.getLocalString("String59"), serialPort.PortName), string.Empty, string.Empty);
						this.UpdateConnectionState();
						return true;
					}
					else
					{
						IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
						if (mfs != null)
							mfs.Add(enumMessageTypes.Information, string.Format(LocalText.getLocalString("String60"), serialPort.PortName), string.Empty, string.Empty);
						serialPort.Close();
						return false;
					}
				}
			}
			catch (Exception)
			{
				serialPort.Close();
				return false;
			}
			return false;
		}
		#endregion


		/// <summary>
		/// Beim Schließen des MagHyst-Programms (modular) bzw. Wechsel der Datenbankangabe
		/// wird abgefragt, ob die letzten Messungen (nicht gespeichert) behalten werden sollen.
		/// </summary>
		/// <param name="bShowDialog">das Dialogfenster kann ohne zu fragen einfach abgeschlossen werden</param>
		private bool SaveDataOnExit(bool bShowDialog)
		{
			// Unsaved measurements are the children of the tree's measuring node; with none, the
			// method returns true without asking.
			ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			bool hasUnsavedMeasurements = false;
			if (tvs != null && tvs.RefMeasuringTreeNode != null && (tvs.RefMeasuringTreeNode as TreeNode).Nodes.Count > 0)
				hasUnsavedMeasurements = true;

			if (hasUnsavedMeasurements)
			{
				// Frage: Nicht gespeicherte messung soll behalten werden?
				DialogResult result = DialogResult.Yes;

				// Without the dialog the answer stays Yes, so the measurements are kept without a
				// question.
				if (bShowDialog)
					result = MessageBox.Show(LocalText.getLocalString("String61"), LocalText.getLocalString("String62"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

				// Ja und Abfrage beim Beenden, dass Daten behalten werden sollen abschalten
				if (result == DialogResult.Yes)
				{
					// Yes marks the rows of both measurement tables permanent and refills the tree
					// from the database.
					DataBase.SetPermanent("HysteresisModule");
					DataBase.SetPermanent("StepResponseModule");

					// Projekt Neu laden (damit die Bäume sich ändern)
					if (tvs != null)
					{
						tvs.FillTreeView();
						Set_Project_Export_MenuItem();
					}
				}
				// Nein die Daten werden komplett löschen
				else if (result == DialogResult.No)
				{
					// No deletes every row whose IsPermanent is 'FALSE' in both tables.
					DataBase.Delete("DELETE FROM HysteresisModule WHERE [HysteresisModule].[IsPermanent] = 'FALSE'");
					DataBase.Delete("DELETE FROM StepResponseModule WHERE [StepResponseModule].[IsPermanent] = 'FALSE'");
				}
				// Return --> raus aus der Prozedur => meldet dass ein Beenden nicht mehr möglich ist
				else
					return false;

			}
			// true lets the caller continue; only Cancel returns false.
			return true;
		}

		#region Ereignisse zwischen Arbeitsflächen und zugeordneten Tree-Nodes

		/// <summary>
		/// Programm schliessen
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Hotkey STRG-M abmelden
			UnregisterHotKey(this.Handle, 1);

			Cursor.Current = Cursors.WaitCursor;
			// Closing goes on only when SaveDataOnExit returns true; Cancel sets e.Cancel and the
			// form stays open.
			if (SaveDataOnExit(true))
			{
				if (userSettings["ProjectFileName"].ToString() != "" || userSettings["ProjectFileName"].ToString() != " ")
					mostRecentFileManager.AddFileName(userSettings["ProjectFileName"].ToString());
				// The database is detached after the current file has been added to the recent
				// list.
				DataBase.DetachDataBase();
				Cursor.Current = Cursors.Default;
			}
			else
				e.Cancel = true;

		}
		/// <summary>
		/// Verbindet die GUI-Control wie die ArbeitsflächenPanels mit dem Arbeitspanelhostcontrol für den BaumView
		/// auf der GUI
		/// </summary>
		private void ReconnectWorkingPanels()
		{
			// Zone 4 is found by the fixed ID set in InitializeWorkingPanels, which must still be
			// present after a layout load.
			this.nDockZone4 = this.dockManager.FindZone(new Guid("{D0D9FCA5-A8EC-4edb-A72E-55117203F642}")) as NDockingPanelHost;

			// These fixed IDs are the keys tree nodes use in AssociatedDockingPanels and that
			// FindPanel resolves in UpdateWorkingDockingZone.
			this.rootPanel.ID = new Guid("{6F99E4D1-36F0-4312-B2CD-4DB3ADDF3ADB}");
			this.measuringPanel.ID = new Guid("{6843FA02-8CFE-4390-9D4D-01704073B731}");
			this.hysteresisModulePanel.ID = new Guid("{CB6A4022-FEC9-46a4-942B-4FD30BADDFA9}");
			this.stepResponseModulePanel.ID = new Guid("{7D871D46-27AC-4b61-A5AB-432083884C68}");
			this.characteristicPanel.ID = new Guid("{5766C0C9-9AC6-42dd-8965-82349E81D0BB}");
			this.dataBasePanel.ID = new Guid("{1DEA9D21-F61F-460d-AD5B-1C775E4115E8}");
			this.dBHysteresisModulePanel.ID = new Guid("{EA75CB4A-23FD-4b06-858E-4D2337EDECC8}");
			this.dBStepResponseModulePanel.ID = new Guid("{2E83053C-5335-4237-8B49-54927C1D517F}");
			this.dBCharacteristicPanel.ID = new Guid("{795592AD-499F-4a8b-8E99-37354C0146C8}");
			this.metaDataPanel.ID = new Guid("{F500783D-1452-4cda-9CFE-C48A42D7432B}");

			// The panels are added with positions 1 to 10 in this order, the meta-data panel last.
			int i = 0;
			this.nDockZone4.AddChild(this.rootPanel, ++i);
			this.nDockZone4.AddChild(this.measuringPanel, ++i);
			this.nDockZone4.AddChild(this.hysteresisModulePanel, ++i);
			this.nDockZone4.AddChild(this.stepResponseModulePanel, ++i);
			this.nDockZone4.AddChild(this.characteristicPanel, ++i);
			this.nDockZone4.AddChild(this.dataBasePanel, ++i);
			this.nDockZone4.AddChild(this.dBHysteresisModulePanel, ++i);
			this.nDockZone4.AddChild(this.dBStepResponseModulePanel, ++i);
			this.nDockZone4.AddChild(this.dBCharacteristicPanel, ++i);
			this.nDockZone4.AddChild(this.metaDataPanel, ++i);

			// Damit ein Arbeitsfenster angezeigt wird
			ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			// Raising the selection event for the current node makes UpdateWorkingDockingZone show
			// the matching panels at once.
			if (tvs != null)
				tvs.SelectionChanged(tvs, tvs.Selected);
		}
		#endregion

		#region Schnittstellen

		public string MeasurementCounter
		{
			get
			{
				// Text of the counter field, "-1" while it keeps its start value.
				return this.measurementCounter.ToString();
			}
		}


		/// <summary>
		/// Gibt die Commandbarmanager-Referenz
		/// </summary>
		public NCommandBarsManager CommandBarsManager
		{
			get
			{
				return this.commandBarsManager;
			}
		}
		/// <summary>
		/// Gibt die Projektpanel-Referenz
		/// </summary>
		public NDockingPanel ProjectPanel
		{
			get
			{
				return this.projectPanel;
			}
		}
		/// <summary>
		/// Gibt und setzt das Datei-Menü
		/// </summary>
		public ToolStripMenuItem FileToolStripMenuItem
		{
			get
			{
				return this.fileToolStripMenuItem;
			}
			set
			{
				this.fileToolStripMenuItem = value;
			}
		}
		/// <summary>
		/// Gibt und setzt den Zustand des Start-Buttons der Hysteresismessung
		/// </summary>
		public bool QSMStartButtonStatus
		{
			get
			{
				// Passes straight through to the hysteresis panel, which InitializeWorkingPanels
				// creates during construction.
				return this.hysteresisModulePanel.StartMeasurementButtonStatus;
			}
			set
			{
				this.hysteresisModulePanel.StartMeasurementButtonStatus = value;
			}
		}
		/// <summary>
		/// Gibt und setzt den Zustand des Start-Buttons der Sprungantwortmessung
		/// </summary>
		public bool SRMStartButtonStatus
		{
			get
			{
				return this.stepResponseModulePanel.StartMeasurementButtonStatus;
			}
			set
			{
				this.stepResponseModulePanel.StartMeasurementButtonStatus = value;
			}
		}
		/// <summary>
		/// Gibt und setzt die Visibilityeigenschaft der Eigenschaften
		/// </summary>
		public bool ShowPropertys
		{
			get
			{
				return this.propertyPanel.Visible;
			}
			set
			{
				// true displays the panel; false closes it and also sets Visible false.
				if (value)
					this.propertyPanel.Display();
				else
				{
					this.propertyPanel.Close();
					this.propertyPanel.Visible = value;
				}

			}
		}
		#endregion

		#region Toolbar


		/// <summary>
		/// Verbindungsauf- bzw. -abbau über die Kommunikationstoolbar
		/// Der Verbindungszustand wird anschließend in der Toolbar dargestellt
		/// </summary>
		private void ConnectCommand_Click(object sender, CommandEventArgs e)
		{
			// Toggles the connection: an open port is disconnected and closed, a closed one is
			// replaced by a new port built from the combo box choices and connected.
			Cursor.Current = Cursors.WaitCursor;

			// keine Hardware angeschlossen
			if (SerialPort.GetPortNames().Length == 0)
			{
				IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				if (mfs != null)
					mfs.Add(enumMessageTypes.Error, LocalText.getLocalString("String58"), string.Empty, string.Empty);

				return;
			}

			// Buttons deaktivieren
			this.Enabled = false;
			// The form and the connect and port controls are disabled during the attempt and
			// enabled again afterwards, also after an exception, since the catch does not leave
			// the method.
			connectCommandToolbar.Enabled = false;
			portComboBoxCommand.Enabled = false;

			try
			{
				// A null serialPort makes the click only refresh the state.
				if (serialPort != null)
				{
					// Verbindungsabbau
					if (serialPort.IsOpen)
					{
						this.communicationModule.Disconnect();
						serialPort.Close();
					}
					// Verbindungsaufbau
					else
					{
						serialPort = new SerialPort();
						// Port and baud come from the toolbar combo boxes; a missing selection
						// throws and is reported through PostException.
						serialPort.PortName = (this.portComboBoxCommand.HostedControl.SelectedItem).ToString();
						serialPort.BaudRate = int.Parse(this.baudrateComboBoxCommand.HostedControl.SelectedItem.ToString());
						serialPort.ReadTimeout = 1000;
						serialPort.WriteTimeout = 1000;
						this.communicationModule.SerialPort = serialPort;

						serialPort.Open();
						if (this.communicationModule.Connect())
						{
							IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
							if (mfs != null)
								mfs.Add(enumMessageTypes.Information, string.Format(LocalText.getLocalString("String59"), serialPort.PortName), string.Empty, string.Empty);
						}
						else
						{
							// Unlike ConnectCommand_Flow, a failed Connect here is posted as an
							// error, not as information.
							IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
							if (mfs != null)
								mfs.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String60"), serialPort.PortName), string.Empty, string.Empty);
							serialPort.Close();
						}
					}
				}
			}
			catch (Exception ex)
			{
				PostException(string.Format(LocalText.getLocalString("String60"), serialPort.PortName), ex);
				serialPort.Close();
			}

			// Buttons aktivieren
			this.Enabled = true;
			connectCommandToolbar.Enabled = true;
			portComboBoxCommand.Enabled = true;
			// Statusbar aktualisieren
			UpdateConnectionState();
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Icon der Verbindungs-Statusbar aktualisieren.
		/// </summary>
		private void UpdateConnectionState()
		{
			// connected mirrors serialPort.IsOpen; image indexes 2 and 3 are the connect and
			// disconnect icons of imageListToolBar.
			if (serialPort != null)
			{
				if (serialPort.IsOpen)
				{
					connected = true;
					connectCommandToolbar.Properties.ImageIndex = 2;
					// The measurement bar needs both an open port and a database that passes
					// CheckDatabase.
					measurementBar.Visible = DataBase.CheckDatabase();
				}
				else
				{
					connected = false;
					connectCommandToolbar.Properties.ImageIndex = 3;
					measurementBar.Visible = false;
				}
			}
			else
			{
				connected = false;
				measurementBar.Visible = false;
			}
		}
		/// <summary>
		/// Exceptionhandler für Platzhalter
		/// </summary>
		private void PostException(string message, Exception ex)
		{
			// Joins the messages of the exception chain. Example: outer "A" with inner "B" gives
			// "[Exception] A\n[InnerException] [Exception] B".
			string exceptionMessage = "";
			for (; ex != null; ex = ex.InnerException)
			{
				exceptionMessage = exceptionMessage + "[Exception] ";
				exceptionMessage = exceptionMessage + ex.Message;
				if (ex.InnerException != null)
					exceptionMessage = exceptionMessage + "\n[InnerException] ";
			}
			// The caller's text becomes the message and the joined chain its detail column.
			IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
			if (mfs != null)
				mfs.Add(enumMessageTypes.Error, message, string.Empty, exceptionMessage);
		}
		/// <summary>
		/// Manuelles Mappen des Ports Complex Container
		/// using a combobox as a complex container hosted control see
		/// http://www.nevron.com/Documentation2013-2.0/html/TN1092200a-ece3-4f9a-afea-07cfeb3db51c.htm
		/// </summary>
		private void PortComboBox_HostedControl_BeforeDrop(object sender, EventArgs e)
		{
			UpdateAvailableSerialPorts();
		}

		/// <summary>
		/// Stellt die erlaubten Baudrateneinstellung dar
		/// </summary>
		private void UpdateBaudRateComboBox()
		{
			// Only 115200 and 937500 are offered; index 1 is the fallback, replaced by the item
			// equal to the port's rate. Example: a port at 115200 selects the first item, a port
			// at 128000 keeps 937500.
			NCommandComboBox comboBox = this.baudrateComboBoxCommand.HostedControl;
			comboBox.Items.Clear();
			comboBox.Items.Add("115200");
			comboBox.Items.Add("937500");
			comboBox.SelectedIndex = 1;

			foreach (NListBoxItem baudRateItem in comboBox.Items)
			{
				// serialPort must exist here, which InitializeHardware ensures before this first
				// runs.
				if (baudRateItem.Text == serialPort.BaudRate.ToString())
				{
					comboBox.SelectedItem = baudRateItem;
					return;
				}
			}
		}
		/// <summary>
		/// Stellt in der Combobox die richtigen Ports
		/// </summary>
		private void UpdatePortComboBox()
		{
			// The list is rebuilt from the system's current ports and the entry equal to the
			// port's name is selected; if none matches, no new selection is set.
			string[] ports = SerialPort.GetPortNames();
			this.portComboBoxCommand.Items.Clear();

			foreach (string port in ports)
			{
				int id = this.portComboBoxCommand.Items.Add(port);
				if (port == serialPort.PortName)
					this.portComboBoxCommand.HostedControl.SelectedIndex = id;
			}
		}
		/// <summary>
		/// Erkennung der verfügbaren seriellen Schnittstellen
		/// </summary>
		private void UpdateAvailableSerialPorts()
		{
			// The click handlers are removed during the refill and added back afterwards, so each
			// is attached exactly once and the refill cannot run them.
			this.connectCommandToolbar.Click -= new CommandEventHandler(this.ConnectCommand_Click);
			this.baudrateComboBoxCommand.Click -= new CommandEventHandler(this.BaudrateComboBoxCommand_Click);

			this.UpdatePortComboBox();
			this.UpdateBaudRateComboBox();
			this.connectCommandToolbar.Click += new CommandEventHandler(this.ConnectCommand_Click);
			this.baudrateComboBoxCommand.Click += new CommandEventHandler(this.BaudrateComboBoxCommand_Click);

		}
		/// <summary>
		/// Einstellung der Baudrate
		/// </summary>
		private void BaudrateComboBoxCommand_Click(object sender, CommandEventArgs e)
		{
			if (baudrateComboBoxCommand.HostedControl.Items.Count == 0)
				return;

			// A different rate disconnects and closes the port before it is set; the user then
			// reconnects with the connect command. Choosing the current rate only refreshes the
			// state.
			if (baudrateComboBoxCommand.HostedControl.SelectedItem.ToString() != serialPort.BaudRate.ToString())
			{
				this.communicationModule.Disconnect();
				serialPort.Close();
				serialPort.BaudRate = int.Parse(baudrateComboBoxCommand.HostedControl.SelectedItem.ToString());
			}
			UpdateConnectionState();
		}
		/// <summary>
		/// Dieser Timer aktualisiert die Erscheinung der Comboboxen. Weiterhin wird hier auf eine Veränderung
		/// der verbundenen Hardware geprüft um diese dann wieder zu aktualisieren.
		/// </summary>
		private void GuiTimer_Tick(object sender, EventArgs e)
		{
			// While a port is open the list is left alone.
			if (serialPort.IsOpen)
				return;
			// Prüfe ob eine Hardware angeschlossen wurde
			if (!SerialPort.GetPortNames().Contains(serialPort.PortName) || portComboBoxCommand.Items.Count == 0)
			{
				// Refreshes when the current port has vanished from the system or the list is
				// still empty.
				this.UpdateAvailableSerialPorts();
			}
		}
		#endregion

		/// <summary>
		/// Verbindungsstring in die richtige Form bringen
		/// </summary>
		private string LocalConnect(String projectname)
		{
			IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;

			//Prüfen ob SqlLocalDB existiert
			string versionregpath = @"HKEY_LOCAL_MACHINE\Software\Microsoft\Microsoft SQL Server Local DB\Installed Versions\";
			// LocalDB counts as installed if any listed version key has a ParentInstance value;
			// all keys are checked.
			List<string> versionlist = new List<string>();
			bool localDBexist = false;

			//Verschiedene LocalDB-Versionen
			versionlist.AddRange(new[] { "11.0", "12.0", "13.0", "14.0",
											"15.0" });

			foreach (string vers in versionlist)
			{
				if (Microsoft.Win32.Registry.GetValue(versionregpath + vers, "ParentInstance", null) != null)
					localDBexist = true;
			}

			// An express instance, or no LocalDB, gives a user-instance string for .\InstanceName
			// with SQLEXPRESS stored as default name; otherwise a LocalDB string with MSSQLLocalDB
			// as default. Both non-express branches post an information message on every call.
			if (Convert.ToBoolean(userSettings["isExpressInstance"].ToString()))
			{
				if (userSettings["InstanceName"].ToString() == "")
				{
					userSettings.LoadData();
					userSettings.Add("InstanceName", "SQLEXPRESS");
					userSettings.Save();
				}
				// Example: instance SQLEXPRESS and file D:\x\p.mdf give "Data
				// Source=.\SQLEXPRESS;AttachDbFilename=D:\x\p.mdf;Integrated Security=True;Connect
				// Timeout=30;User Instance=True".
				return "Data Source=.\\" + userSettings["InstanceName"].ToString() + ";AttachDbFilename=" + projectname + ";Integrated Security=True;Connect Timeout=30;User Instance=True";
			}
			else
			{
				if (!localDBexist)
				{
					if (mfs != null)
					{
						mfs.Add(enumMessageTypes.Information, LocalText.getLocalString("String67"), string.Empty, string.Empty);
					}
					if (userSettings["InstanceName"].ToString() == "")
					{
						userSettings.LoadData();
						userSettings.Add("InstanceName", "SQLEXPRESS");
						userSettings.Save();
					}
					return "Data Source=.\\" + userSettings["InstanceName"].ToString() + ";AttachDbFilename=" + projectname + ";Integrated Security=True;Connect Timeout=30;User Instance=True";

				}
				else
				{
					if (mfs != null) mfs.Add(enumMessageTypes.Information, LocalText.getLocalString("String68"), string.Empty, string.Empty);
					if (userSettings["InstanceName"].ToString() == "")
					{
						userSettings.Add("InstanceName", "MSSQLLocalDB");
						userSettings.Save();
						userSettings.LoadData();
					}
					// Example: an empty InstanceName stores MSSQLLocalDB and yields
					// "Server=(localdb)\MSSQLLocalDB;AttachDbFileName=D:\x\p.mdf;Integrated
					// Security=true".
					return "Server=(localdb)\\" + userSettings["InstanceName"].ToString() + ";AttachDbFileName=" + projectname + ";Integrated Security=true";
				}
			}


		}

		private void AddSRM_Click(object sender, CommandEventArgs e)
		{
			// Controls[0] must be the ProjectTree added in the constructor; it gets focus before
			// its key handler runs.
			this.projectPanel.Controls[0].Select();
			// The measurement is added by handing F8 to the project tree's key handling, which
			// decides what is created (SendKeys delivers no keys under Mono).
			((ProjectTree)this.projectPanel.Controls[0]).ProjectTree_KeyDown(this, new KeyEventArgs(Keys.F8));
		}

		private void AddQSM_Click(object sender, CommandEventArgs e)
		{
			// F7 reaches the same key handler as F8 in AddSRM_Click and lets the tree create the
			// other measurement type.
			this.projectPanel.Controls[0].Select();
			((ProjectTree)this.projectPanel.Controls[0]).ProjectTree_KeyDown(this, new KeyEventArgs(Keys.F7));

		}

		/// <summary>
		/// Projektünderung => Erneutes Befüllen des Baumes (Aktuelles Projekt) => Änderung im Titeltext
		/// Aktualisieren des Projektbaumes und der Projecttoolbar
		/// es werden die entsprechenden Meßwerte aus der Datenbank gelade
		/// </summary>
		internal void ProjectChange(object obj, EventArgs e)
		{
			// Settings are reloaded and the project's existence checked before the tree, toolbar
			// and caption are rebuilt from them.
			userSettings.LoadData();
			DataBase.CheckProjectExistence();
			// Project ID "1" cannot be deleted, matching the check in
			// DeleteProjectToolStripMenuItem_Click.
			if (userSettings["ProjectID"].ToString() == "1")
				this.deleteProjectToolStripMenuItem.Enabled = false;
			else
				this.deleteProjectToolStripMenuItem.Enabled = true;

			ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			if (tvs != null)
				tvs.FillTreeView();

			// The toolbar refill selects the stored project with its change handler detached, so
			// it does not loop back into this method.
			FillProjectToolbar();
			ChangeWindowCaptionText();
			Set_Project_Export_MenuItem();

			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
			if (statusbarService != null)
				statusbarService.SetAmpelReady();

			// Extending is re-evaluated for the database now active.
			extendDatabaseToolStripMenuItem.Enabled = DataBase.CanExtend();
		}
		/// <summary>
		/// Datebankänderung => Erneute befüllen des Baumes => Änderung im Titeltext
		/// </summary>
		internal void DatabaseChange(object obj, EventArgs e)
		{
			ProjectChange(null, null);
		}

		/// <summary>
		/// Ändert die angezeigten Menüelement basierend auf Lokaler MDF Datei oder SQL-Instanz
		/// und entfernt falls nur SQL-Server genutzt werden soll voher geöffnetet Dateien
		/// </summary>
		internal void SQLChange(object obj, EventArgs e)
		{
			// The old connection is wiped before the menus are switched between remote and local
			// mode.
			WipeConnectionString();
			CheckSQLSelection();
		}

		/// <summary>
		/// Prüft ob SQL remote oder local genutzt wird und passt die Menüelemente an.
		/// </summary>
		private void CheckSQLSelection()
		{
			userSettings.LoadData();
			// Remote mode relabels the new-database item, hides the open item and removes the
			// recent-file entries; local mode restores them and rebuilds the list.
			if (DataBase.IsRemoteConnection())
			{
				newDatabaseFileToolStripMenuItem.Text = LocalText.getLocalString("String221");
				openDatabaseFileToolStripMenuItem.Visible = false;
				RemoveMRUMenuItems();
			}
			else
			{
				newDatabaseFileToolStripMenuItem.Text = LocalText.getLocalString("String222");
				openDatabaseFileToolStripMenuItem.Text = LocalText.getLocalString("String223");
				openDatabaseFileToolStripMenuItem.Visible = true;
				mostRecentFileManager.Update();
			}
		}

		/// <summary>
		/// Removes the Menuitems canged in MRUmanager.cs
		/// </summary>
		private void RemoveMRUMenuItems()
		{
			// Items tagged "MRU" are removed walking backwards, so a removal does not shift items
			// still to check.
			for (int i = fileToolStripMenuItem.DropDownItems.Count; i > 0; i--)
			{
				if (fileToolStripMenuItem.DropDownItems[i - 1].Tag != null &&
					fileToolStripMenuItem.DropDownItems[i - 1].Tag.ToString() == "MRU")
				{
					fileToolStripMenuItem.DropDownItems.RemoveAt(i - 1);
				}
			}
		}

		/// <summary>
		/// Zeigt den Speicherdialog für die MagHystDatenbank Datei
		/// </summary>
		private void NewDatabaseFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SaveDataOnExit(true);
			// Remote: the management dialog sets up the connection, which DataBase then reads
			// back. Local: the empty template file is copied to a chosen path.
			if (DataBase.IsRemoteConnection())
			{
				DatabaseManagementForm dbManagement = new DatabaseManagementForm();
				if (dbManagement.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					DataBase.GetCurrentConnectionString();
					if (DataBase.CheckDatabase())
					{
						DataBase.CheckProjectExistence();
						ProjectChange(null, null);
						this.projectToolStripMenuItem.Enabled = true;
					}
					else
					{
						WipeConnectionString();
					}
				}
			}
			else
			{
				SaveFileDialog saveDialog = new SaveFileDialog();
				saveDialog.Filter = LocalText.getLocalString("String63") + " (*.mdf)|*.mdf|" + LocalText.getLocalString("String64") + " (*.*)|*.*";
				saveDialog.Title = LocalText.getLocalString("String66");
				saveDialog.OverwritePrompt = true;
				saveDialog.ShowDialog();


				// A cancelled dialog leaves FileName empty, and the database and project menus are
				// disabled.
				if (saveDialog.FileName != "")
				{
					Cursor.Current = Cursors.WaitCursor;
					string sourcePath = Application.StartupPath + "\\MaghystEmpty.mdf";
					string destPath = saveDialog.FileName;

					// A log file at the target, same name without ".mdf" plus "_log.ldf", is
					// deleted before the template overwrites the file. Example: D:\x\p.mdf gives
					// D:\x\p_log.ldf.
					if (File.Exists(destPath.Substring(0, destPath.Length - 4) + "_log.ldf"))
						File.Delete(destPath.Substring(0, destPath.Length - 4) + "_log.ldf");

					// The template next to the executable is copied over any existing target.
					File.Copy(sourcePath, destPath, true);
					userSettings.Add("ConnectionString", LocalConnect(destPath));
					userSettings.Add("ProjectFileName", destPath);
					userSettings.Save();
					DataBase.ConnectionString = LocalConnect(destPath);
					// CheckDatabase decides both the measurement bar and whether the project is
					// loaded or the connection wiped.
					measurementBar.Visible = DataBase.CheckDatabase();
					if (measurementBar.Visible)
					{
						DataBase.CheckProjectExistence();
						ProjectChange(null, null);
						this.projectToolStripMenuItem.Enabled = true;
						this.shrinkDatabaseToolStripMenuItem.Enabled = true;
					}
					else
					{
						WipeConnectionString();
					}

					// Wichtig für updateTreeview nach "create new Project"
					ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
					if (tvs != null)
						tvs.FillTreeView();
				}
				else
				{
					this.shrinkDatabaseToolStripMenuItem.Enabled = false;
					this.extendDatabaseToolStripMenuItem.Enabled = false;
					this.projectToolStripMenuItem.Enabled = false;
				}
			}
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Zeigt den Öffnen-Dialog für die MagHystDatenbank Datei
		/// </summary>
		private void OpenDatabaseFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Nothing happens when the unsaved-measurements question is cancelled.
			if (SaveDataOnExit(true))
			{
				userSettings.LoadData();
				if (DataBase.IsRemoteConnection())
				{
					this.shrinkDatabaseToolStripMenuItem.Enabled = true;
					this.projectToolStripMenuItem.Enabled = true;
					DataBase.GetCurrentConnectionString();
					ProjectChange(null, null);
					ChangeWindowCaptionText();
				}
				else
				{
					this.newDatabaseFileToolStripMenuItem.Enabled = true;
					// The current local file is detached before the file dialog opens.
					DataBase.DetachDataBase();
					OpenFileDialog openDialog = new OpenFileDialog();
					openDialog.Filter = LocalText.getLocalString("String63") + " (*.mdf)|*.mdf|" + LocalText.getLocalString("String64") + " (*.*)|*.*";
					openDialog.ValidateNames = false;
					openDialog.Multiselect = false;

					if (openDialog.ShowDialog() == DialogResult.OK)
					{
						Cursor.Current = Cursors.WaitCursor;
						// The file open so far goes into the recent list before the new path
						// replaces it.
						if (userSettings["ProjectFileName"].ToString() != "" || userSettings["ProjectFileName"].ToString() != " ")
						{
							mostRecentFileManager.AddFileName(userSettings["ProjectFileName"].ToString());
							mostRecentFileManager.Update();
						}
						// The new path goes into the settings, its connection string into DataBase
						// and the settings.
						userSettings.Add("ProjectFileName", openDialog.FileName);
						DataBase.ConnectionString = LocalConnect(openDialog.FileName);
						userSettings.Add("ConnectionString", DataBase.ConnectionString);
						userSettings.Save();
					}
				}
				// With a stored file name the database is checked; shrink and project menus are
				// enabled only for a local database that passes.
				if (userSettings["ProjectFileName"].ToString() != "")
				{
					measurementBar.Visible = DataBase.CheckDatabase();
					if (measurementBar.Visible)
					{
						DataBase.CheckProjectExistence();
						ChangeWindowCaptionText();
						if (!DataBase.IsRemoteConnection())
						{
							this.shrinkDatabaseToolStripMenuItem.Enabled = true;
							this.projectToolStripMenuItem.Enabled = true;
						}
					}
					else
					{
						ChangeWindowCaptionText("");
						this.shrinkDatabaseToolStripMenuItem.Enabled = false;
						this.projectToolStripMenuItem.Enabled = false;
					}
				}
				else
				{
					this.shrinkDatabaseToolStripMenuItem.Enabled = false;
					this.projectToolStripMenuItem.Enabled = false;
				}
				ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
				if (tvs != null)
					tvs.FillTreeView();

				// ProjectChange runs in every case and rebuilds tree, toolbar and caption from the
				// current settings.
				ProjectChange(null, null);
				Cursor.Current = Cursors.Default;
			}
		}
		/// <summary>
		/// Datenbank reparieren und verkleinern
		/// </summary>
		private void ShrinkDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Tables are repaired before the database is shrunk.
			DataBase.RepairTable();
			DataBase.Shrink(true);
		}
		/// <summary>
		/// Anwendung schließen
		/// </summary>
		private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Close runs MainForm_FormClosing, which may cancel; an exception is posted to the
				// message panel.
				this.Close();
			}
			catch (Exception ex)
			{
				PostException(ex.Message, ex);
			}
		}
		/// <summary>
		/// Öffnen des Projekt erstellen Dialogs
		/// </summary>
		private void NewProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The project dialogs open only after the unsaved-measurements question is answered
			// Yes or No.
			if (SaveDataOnExit(true))
			{
				ProjectAddForm projAdFrm = new ProjectAddForm();
				projAdFrm.ShowDialog();
			}
		}
		/// <summary>
		/// öffnen des Projekt öffnen Dialogs
		/// </summary>
		private void OpenProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (SaveDataOnExit(true))
			{
				ProjectOpenForm projOpFrm = new ProjectOpenForm();
				projOpFrm.ShowDialog();
			}
		}
		/// <summary>
		/// öffnen des Projekt umbennen Dialogs
		/// </summary>
		private void RenameProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (SaveDataOnExit(true))
			{
				ProjectRenameForm projReFrm = new ProjectRenameForm();
				projReFrm.ShowDialog();
			}
		}
		/// <summary>
		/// Speichern
		/// </summary>
		private void SaveProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Saves without asking, because SaveDataOnExit(false) treats the answer as Yes.
			SaveDataOnExit(false);

			this.Set_Project_Export_MenuItem();

		}
		/// <summary>
		/// Projekt löschen
		/// </summary>
		private void DeleteProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			userSettings.LoadData();
			// Project "1" is protected; another project is deleted after confirmation, with No as
			// default button, and the selection falls back to "1".
			if (userSettings["ProjectID"].ToString() != "1")
			{

				if (MessageBox.Show(LocalText.getLocalString("String203"), LocalText.getLocalString("String204"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					DataBase.DeleteProject(userSettings["ProjectID"].ToString());
					userSettings.Add("ProjectID", "1");
					userSettings.Save();
					this.ProjectChange(null, null);
				}
			}
			else
				MessageBox.Show(LocalText.getLocalString("String205"), LocalText.getLocalString("String206"), MessageBoxButtons.OK, MessageBoxIcon.Information);

		}
		/// <summary>
		/// Öffnen von Projektpanel
		/// </summary>
		private void ProjectPanelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Häckchen nach dem klick ist gesetzt --> Aktivierung
			if (this.projectPanelToolStripMenuItem.Checked)
				this.projectPanel.Display();
			// Häckchen nach dem Klick ist nicht gesetzt --> Deaktivierung
			else
				this.projectPanel.Close();
		}
		/// <summary>
		/// Offnen der Messagepanel
		/// </summary>
		private void MessagePanelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Häckchen nach dem Klick ist gesetzt --> Aktivierung
			if (this.messagePanelToolStripMenuItem.Checked)
				this.messagePanel.Display();
			// Häckchen nach dem Klick ist nicht gesetzt --> Deaktivierung
			else
				this.messagePanel.Close();
		}
		/// <summary>
		/// Offnen der Communicationstoolbar
		/// </summary>
		private void CommunicationToolbarMenuItem_Click(object sender, EventArgs e)
		{
			this.communicationDockingToolbar.Visible = communicationToolbarMenuItem.Checked;
		}
		/// <summary>
		/// Sprachenwechsel auf deutsch
		/// </summary>
		private void DeutschToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The new language is only stored and the form closes; the constructor applies it as
			// culture at the next start.
			if (MessageBox.Show(LocalText.getLocalString("String48"), LocalText.getLocalString("String49"), MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
			{
				userSettings.Add("Language", "de-DE");
				userSettings.Save();
				this.Close();
			}
		}
		/// <summary>
		/// Sprachenwechsel auf englisch
		/// </summary>
		private void EnglishToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(LocalText.getLocalString("String48"), LocalText.getLocalString("String49"), MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
			{
				userSettings.Add("Language", "en-US");
				userSettings.Save();
				this.Close();
			}
		}
		/// <summary>
		/// Alle Messungen zeigen
		/// </summary>
		private void ShowAllMeasurementsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The stored "1" or "0" is flipped, menu check and button image follow it, the
			// database nodes are reloaded and the caption gains or loses its marker text.
			ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			userSettings.LoadData();
			// Alle Messungen wieder ausblenden
			if (userSettings["ShowAllMeasurements"].ToString() == "1")
			{
				this.showAllMeasurementsToolStripMenuItem.Checked = false;
				this.showAllMeasurementsButton.Image = Resources.icon_alle_messungen_anzeigen_inaktiv;
				userSettings.Add("ShowAllMeasurements", "0");
			}
			// Alle Messungen anzeigen
			else
			{
				this.showAllMeasurementsButton.Image = Resources.icon_alle_messungen_anzeigen_aktiv;
				this.showAllMeasurementsToolStripMenuItem.Checked = true;
				userSettings.Add("ShowAllMeasurements", "1");
			}
			userSettings.Save();

			// Baum neu laden
			if (tvs != null)
				tvs.ReloadDBNodes();
			ChangeWindowCaptionText();
		}
		/// <summary>
		/// Bruspruenglichen Layout wieder herstellen!
		/// </summary>
		private void ResetLayoutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Layout aus der Windowsverzeichnis temp/Maghyst.xml laden
			NDockingFrameworkState state = new NDockingFrameworkState(dockManager);
			state.Format = PersistencyFormat.XML;
			// Loads the layout saved by the Load handler; the working panels are then given their
			// IDs and added to zone 4 again.
			bool result = state.Load(Environment.GetEnvironmentVariable("temp") + "\\MaghystLayout.xml");
			this.ReconnectWorkingPanels();
		}
		/// <summary>
		/// Kennlinienwerkzeug starten
		/// </summary>
		private void CharacteristicToolToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Each click opens a new window, then places it at 300,300 with size 300×300.
			CharacteristicToolForm cForm = new CharacteristicToolForm();
			cForm.Show();
			cForm.Size = new Size(300, 300);
			cForm.Location = new Point(300, 300);
		}
		/// <summary>
		/// Entmagnetisierungswerkzeug
		/// </summary>
		private void DegaussingToolToolStripMenuItem_Click(object sender, EventArgs e)
		{
			//Check if already opened
			bool alreadyopen = false;
			// Keeps one instance: an open one is restored from minimized and brought to front. The
			// field is compared by reference, so once that form has closed a new one is created.
			foreach (Form openedform in Application.OpenForms)
			{
				if (openedform == degaussingToolForm)
				{
					alreadyopen = true;
					if (openedform.WindowState == FormWindowState.Minimized)
						openedform.WindowState = FormWindowState.Normal;

					// Bring the form to front
					openedform.BringToFront();
					break;
				}
			}

			if (!alreadyopen)
			{
				degaussingToolForm = new DegaussingToolForm();
				degaussingToolForm.Show();
			}
		}

		/// <summary>
		/// Dialog für das Einstellen der Pfade für DataSheets und Datenexport
		/// </summary>
		private void PreferencesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			PropertiesForm pFrm = new PropertiesForm();
			pFrm.ShowDialog();
		}
		/// <summary>
		/// Handbuch aufrufen
		/// </summary>
		private void ManualToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string manualPath;
			// Any language other than de-DE uses the English file; if starting it fails, a warning
			// with the file name is posted.
			switch (userSettings["Language"].ToString())
			{
				case "de-DE": manualPath = "/MagHyst_Software_de.pdf"; break;
				case "en-US": manualPath = "/MagHyst_Software_en.pdf"; break;
				default: manualPath = "/MagHyst_Software_en.pdf"; break;
			}
			try
			{
				System.Diagnostics.Process.Start(Application.StartupPath + manualPath);
			}
			catch (Exception)
			{
				IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				if (mfs != null)
					mfs.Add(enumMessageTypes.Warning, LocalText.getLocalString("String318") + manualPath, string.Empty, string.Empty);
			}
		}
		/// <summary>
		/// Zeigt die Homepage zu MagHyst an
		/// </summary>
		private void MagHystHomepageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("https://vendor.example");
		}

		/// <summary>
		/// Benutzerabregte Suche im Server nach Updates von MagHyst
		/// Nach Versionsunterschieden wird gefragt und die entsprechende Webseite aufgerufen
		/// Überprüfen Sie die Versionsnummer und laden Sie diese von unserer Webseite!
		/// </summary>
		private void CheckForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
		{

			using (WebClient client = new WebClient())
			{
				string[] localVersionParts;
				string[] serverVersionParts;
				string[] serverFields;
				string[] downloadField;
				bool newerVersionAvailable = false;
				string message;
				string caption;
				try
				{
					// Proxy authentication uses the current user's default credentials.
					client.Proxy.Credentials = CredentialCache.DefaultCredentials;
					//Eine Datei mit der Versionsnummer vom Server laden (die Datei wird vor jedem Release angepasst!)
					// The user setting UpdateCheckAddress, when present, replaces the vendor's address.
					string stream = client.DownloadString(userSettings.Contains("UpdateCheckAddress") ? userSettings["UpdateCheckAddress"].ToString() : "https://vendor.example/version.html");


					serverFields = stream.Split(';');
					string[] versionField = serverFields[0].Split(':');
					downloadField = serverFields[1].Split(':');
					serverVersionParts = versionField[1].Split('.');

					localVersionParts = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.');

					for (int i = 0; i < 4; i++)
					{
						if (Convert.ToInt16(serverVersionParts[i]) > Convert.ToInt16(localVersionParts[i]))
						{
							newerVersionAvailable = true;
							break;
						}
						else
							if (Convert.ToInt16(serverVersionParts[i]) < Convert.ToInt16(localVersionParts[i]))
							break;
					}


					if (newerVersionAvailable)
					{
						message = string.Format(LocalText.getLocalString("String69"), versionField[1].ToString(), downloadField[1].ToString()) + "\n" + LocalText.getLocalString("String74");
						caption = LocalText.getLocalString("String70");
						DialogResult dialogResult = MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						if (dialogResult == DialogResult.Yes)
						{
							System.Diagnostics.Process.Start("https://vendor.example/software");
						}
					}
					else
					{
						message = LocalText.getLocalString("String71");
						caption = LocalText.getLocalString("String70");
						DialogResult dialogResult = MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					}
					return;
				}
				catch (WebException ex)
				{
					// Download failures are shown with the exception text.
					DialogResult result1 = MessageBox.Show(LocalText.getLocalString("String72") + "\n" + ex.Message, LocalText.getLocalString("String73"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				}
			}
		}
		/// <summary>
		/// Zeige das Splash-Fenster als Info
		/// </summary>
		private void InfoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SplashWindow info = new SplashWindow(true);
			info.ShowDialog();
		}
		/// <summary>
		/// Hauptmodul im Serviceteil anzeigen
		/// </summary>
		private void MainModuleToolStripMenuItem_Click(object sender, EventArgs e)
		{
			((IService)this.mainModule).ShowServiceDialog();
		}
		/// <summary>
		/// Kommunikationsmodul im Serviceteil anzeigen
		/// </summary>
		private void communicationModulToolStripMenuItem_Click(object sender, EventArgs e)
		{
			((IService)this.communicationModule).ShowServiceDialog();
		}

		/// <summary>
		/// MagHyst.settings anzeigen
		/// </summary>
		private void ViewSettingsFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SettingsEditorForm sef = new SettingsEditorForm();
			sef.ShowDialog();
		}
		/// <summary>
		/// Psi(U) wird durch Psi(i) ersetzt
		/// </summary>
		private void PsiiPsiuToolStripMenuItem_Click(object sender, EventArgs e)
		{

			// Converts in the direction opposite to the current mode, then SetPsiUMod records it;
			// InternalToolStripMenuItem_DropDownOpened labels the item by the same check.
			if (DataBase.CheckPsiUMod())
				DataBase.ConvertPsiUtoPsiI();
			else
				DataBase.ConvertPsiItoPsiU();
			DataBase.SetPsiUMod();
		}

		private void PortComboBoxCommand_Click(object sender, CommandEventArgs e)
		{
			// An empty list is ignored and a missing selection becomes the first port. A different
			// port disconnects and closes before the name is set; the user then reconnects.
			if (portComboBoxCommand.HostedControl.Items.Count == 0)
				return;

			if (portComboBoxCommand.HostedControl.SelectedItem == null && portComboBoxCommand.HostedControl.Items.Count > 0)
				portComboBoxCommand.HostedControl.SelectedIndex = 0;

			if (portComboBoxCommand.HostedControl.SelectedItem.ToString() != serialPort.PortName)
			{
				this.communicationModule.Disconnect();
				serialPort.Close();
				serialPort.PortName = portComboBoxCommand.HostedControl.SelectedItem.ToString();
			}
			UpdateConnectionState();
		}

		private void ProjectToolbarMenuItem_Click(object sender, EventArgs e)
		{
			if (projectToolbarMenuItem.Checked)
				this.projectToolStrip.Visible = true;
			else
				this.projectToolStrip.Visible = false;
		}

		private void ProjectSelectComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The selected item's hidden value becomes ProjectID before ProjectChange reloads
			// tree, toolbar and caption.
			SaveDataOnExit(true);
			if (this.projectSelectComboBox.SelectedItem != null)
				userSettings.Add("ProjectID", ((ComboBoxItem)this.projectSelectComboBox.SelectedItem).HiddenValue);
			userSettings.Save();
			ProjectChange(this, e);
		}

		private void ShowAllMeasurementsButton_Click(object sender, EventArgs e)
		{
			// The button's Tag toggles between "show" and "hide" and sets its image; the menu
			// handler then flips the stored setting and sets the image again from it.
			if (showAllMeasurementsButton.Tag.ToString() == "show")
			{
				showAllMeasurementsButton.Image = Resources.icon_alle_messungen_anzeigen_inaktiv;
				showAllMeasurementsButton.Tag = "hide";

			}
			else
			{
				showAllMeasurementsButton.Image = Resources.icon_alle_messungen_anzeigen_aktiv;
				showAllMeasurementsButton.Tag = "show";
			}
			ShowAllMeasurementsToolStripMenuItem_Click(null, null);
		}



		private void ExportProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Exports the project stored as current ProjectID.
			DataBase.ExportXMLData(userSettings["ProjectID"].ToString());
		}

		private void automationDBToolStripMenuItem_Click(object sender, EventArgs e)
		{
			PostgresDatabaseForm form = new PostgresDatabaseForm();
			form.ShowDialog();
		}

		/// <summary>
		/// Dynamisch den PsiUPsiI-MenuItem anpassen.
		/// </summary>
		private void InternalToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
		{
			// The label names the conversion PsiiPsiuToolStripMenuItem_Click would perform.
			if (DataBase.CheckPsiUMod())
				this.psiiPsiuToolStripMenuItem.Text = "Psi(U) => Psi(i)";
			else
				this.psiiPsiuToolStripMenuItem.Text = "Psi(i) => Psi(U)";
		}

		private void HowTotoolStripMenuItem_Click(object sender, EventArgs e)
		{
			string manualPath;
			switch (userSettings["Language"].ToString())
			{
				case "de-DE": manualPath = "/HowTo_Richtig_Messen.pdf"; break;
				case "en-US": manualPath = "/HowTo_Measure_Correctly.pdf"; break;
				default: manualPath = "/HowTo_Measure_Correctly.pdf"; break;
			}
			try
			{
				System.Diagnostics.Process.Start(Application.StartupPath + manualPath);
			}
			catch (Exception)
			{
				IMessageService mfs = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				if (mfs != null)
					mfs.Add(enumMessageTypes.Warning, LocalText.getLocalString("String318") + manualPath, string.Empty, string.Empty);
			}
		}
		/// <summary>
		/// Update drop down button
		/// </summary>
		private void ProjectPanel_Closed(object sender, PanelEventArgs e)
		{
			projectPanelToolStripMenuItem.Checked = false;
		}

		private void MessagePanel_Closed(object sender, PanelEventArgs e)
		{
			messagePanelToolStripMenuItem.Checked = false;
		}

		private void ReferenceImportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ReferenceImportForm form = new ReferenceImportForm();
			form.ShowDialog();
		}

		private void ImportMeasurementsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Imports into the current project; ProjectID must be numeric for int.Parse. The
			// database nodes are reloaded and export re-evaluated, as the tree may have gained
			// nodes.
			DataBase.ImportMeasurement(int.Parse(userSettings["ProjectID"].ToString()));
			ProjectTree pt = (ProjectTree)projectPanel.Controls[0];
			pt.ReloadDBNodes();
			Set_Project_Export_MenuItem();
		}

		/// <summary>
		/// returns a reference to the project tree
		/// </summary>
		public ProjectTree GetProjectTree()
		{
			return (ProjectTree)projectPanel.Controls[0];
		}

		private void ExtendDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The current database size is shown in the confirmation; only OK starts the
			// extension.
			DialogResult result = MessageBox.Show(String.Format(LocalText.getLocalString("String366"), DataBase.GetDataBaseSize()),
												LocalText.getLocalString("String368"),
												MessageBoxButtons.OKCancel,
												MessageBoxIcon.Information,
												MessageBoxDefaultButton.Button1,
												MessageBoxOptions.DefaultDesktopOnly);
			if (result == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				DatabaseExtensionForm form = new DatabaseExtensionForm();
				form.DoExtension();
			}

		}

		internal void EnableExtendDatabaseToolStripMenuItem(bool enabled)
		{
			extendDatabaseToolStripMenuItem.Enabled = enabled;
		}

		internal void AskForExtend()
		{
			// Both answers record that the question was asked; Yes also leads to the extension
			// confirmation.
			DialogResult result = MessageBox.Show(String.Format(LocalText.getLocalString("String124"), Environment.NewLine + Environment.NewLine),
												LocalText.getLocalString("String125"),
												MessageBoxButtons.YesNo,
												MessageBoxIcon.Warning,
												MessageBoxDefaultButton.Button1,
												MessageBoxOptions.DefaultDesktopOnly);
			if (result == DialogResult.No)
			{
				DataBase.SetExtendAskAnswer();
			}
			if (result == DialogResult.Yes)
			{
				DataBase.SetExtendAskAnswer();
				ExtendDatabaseToolStripMenuItem_Click(null, null);
			}
		}
		#region InitializeComponents
		/// <summary>
		/// Verwendete Ressourcen bereinigen
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer's component container is disposed here, along with the base form's
			// resources.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Mehtode zur Initialisierung der GUI-Element wie zum Beispiel Button
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			NDockingPanelHost nDockZone1 = new NDockingPanelHost();
			NDockZone nDockZone2 = new NDockZone();
			NDockZone nDockZone3 = new NDockZone();
			NDockingPanelHost nDockZone6 = new NDockingPanelHost();
			NDockingPanelHost nDockZone4 = new NDockingPanelHost();
			NDockingPanelHost nDockZone5 = new NDockingPanelHost();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.dockManager = new Nevron.UI.WinForm.Docking.NDockManager(this.components);
			this.placeholderPanel1 = new Nevron.UI.WinForm.Docking.NDockingPanel();
			this.propertyPanel = new Nevron.UI.WinForm.Docking.NDockingPanel();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.messagePanel = new Nevron.UI.WinForm.Docking.NDockingPanel();
			this.messageControl1 = new SYTARA.Mechatronik.Controls.MessageControl();
			this.imageListToolBar = new System.Windows.Forms.ImageList(this.components);
			this.statusbar1 = new SYTARA.Mechatronik.Controls.Statusbar();
			this.guiTimer = new System.Windows.Forms.Timer(this.components);
			this.projectPanel = new Nevron.UI.WinForm.Docking.NDockingPanel();
			this.commandBarsManager = new Nevron.UI.WinForm.Controls.NCommandBarsManager(this.components);
			this.projectComboBoxCommand = new Nevron.UI.WinForm.Controls.NComboBoxCommand();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.communicationDockingToolbar = new Nevron.UI.WinForm.Controls.NDockingToolbar();
			this.portComboBoxCommand = new Nevron.UI.WinForm.Controls.NComboBoxCommand();
			this.baudrateComboBoxCommand = new Nevron.UI.WinForm.Controls.NComboBoxCommand();
			this.connectCommandToolbar = new Nevron.UI.WinForm.Controls.NCommand();
			this.measurementBar = new Nevron.UI.WinForm.Controls.NDockingToolbar();
			this.addQSM = new Nevron.UI.WinForm.Controls.NCommand();
			this.addSRM = new Nevron.UI.WinForm.Controls.NCommand();
			this.projectToolStrip = new System.Windows.Forms.ToolStrip();
			this.projectSelectComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.showAllMeasurementsButton = new System.Windows.Forms.ToolStripButton();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newDatabaseFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openDatabaseFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.shrinkDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.projectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.renameProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importMeasurementsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.projectPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.messagePanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolbarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.communicationToolbarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.projectToolbarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.deutschToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.showAllMeasurementsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.resetLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.extrasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.characteristicToolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.degaussingToolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.manualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.HowTotoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.magHystHomepageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.serviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mainModuleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.communicationModulToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewSettingsFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.internalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.psiiPsiuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.automationDBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.referenceImportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.extendDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
			this.propertyPanel.SuspendLayout();
			this.messagePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.commandBarsManager)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this.projectToolStrip.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dockManager
			// 
			this.dockManager.DocumentStyle.DocumentViewEnabled = false;
			this.dockManager.Form = this;
			// 
			// dockManager.RootContainer
			// 
			this.dockManager.RootContainer.RootZone.AddChild(nDockZone1);
			this.dockManager.RootContainer.RootZone.AddChild(nDockZone2);
			this.dockManager.RootContainerZIndex = 1;
			this.dockManager.RootContainer.RootZone.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// nDockZone1
			// 
			nDockZone1.AddChild(this.projectPanel);
			nDockZone1.Index = 0;
			nDockZone1.Name = "nDockZone1";
			nDockZone1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// nDockZone2
			// 
			nDockZone2.AddChild(nDockZone3);
			nDockZone2.AddChild(nDockZone6);
			nDockZone2.Index = 1;
			nDockZone2.Name = "nDockZone2";
			nDockZone2.Orientation = System.Windows.Forms.Orientation.Vertical;
			nDockZone2.SizeInfo.AutoSizePercent = new System.Drawing.SizeF(0.2648699F, 0F);
			nDockZone2.SizeInfo.PrefferedSize = new System.Drawing.Size(698, 200);
			// 
			// nDockZone3
			// 
			nDockZone3.AddChild(nDockZone4);
			nDockZone3.AddChild(nDockZone5);
			nDockZone3.Index = 0;
			nDockZone3.Name = "nDockZone3";
			nDockZone3.Orientation = System.Windows.Forms.Orientation.Horizontal;
			nDockZone3.SizeInfo.AutoSizePercent = new System.Drawing.SizeF(0.2648699F, 0.2017937F);
			nDockZone3.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 318);
			// 
			// nDockZone6
			// 
			nDockZone6.AddChild(this.messagePanel);
			nDockZone6.Index = 1;
			nDockZone6.Name = "nDockZone6";
			nDockZone6.Orientation = System.Windows.Forms.Orientation.Horizontal;
			nDockZone6.SizeInfo.AutoSizePercent = new System.Drawing.SizeF(0.2648699F, -0.2017937F);
			nDockZone6.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 106);
			// 
			// nDockZone4
			// 
			nDockZone4.AddChild(this.placeholderPanel1);
			nDockZone4.Index = 0;
			nDockZone4.Name = "nDockZone4";
			nDockZone4.Orientation = System.Windows.Forms.Orientation.Horizontal;
			nDockZone4.SizeInfo.AutoSizePercent = new System.Drawing.SizeF(0.2826618F, 0.2017937F);
			nDockZone4.SizeInfo.PrefferedSize = new System.Drawing.Size(457, 550);
			nDockZone4.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.UsePreferredSize;
			// 
			// nDockZone5
			// 
			nDockZone5.AddChild(this.propertyPanel);
			nDockZone5.Index = 1;
			nDockZone5.Name = "nDockZone5";
			nDockZone5.Orientation = System.Windows.Forms.Orientation.Horizontal;
			nDockZone5.SizeInfo.AutoSizePercent = new System.Drawing.SizeF(-0.2826618F, 0.2017937F);
			nDockZone5.SizeInfo.PrefferedSize = new System.Drawing.Size(243, 200);
			// 
			// placeholderPanel1
			// 
			this.placeholderPanel1.Key = "{731CE01E-2BCE-4025-A984-3734C734E62C}";
			resources.ApplyResources(this.placeholderPanel1, "placeholderPanel1");
			this.placeholderPanel1.Name = "placeholderPanel1";
			this.placeholderPanel1.SizeInfo.PrefferedSize = new System.Drawing.Size(457, 550);
			this.placeholderPanel1.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.UsePreferredSize;
			// 
			// propertyPanel
			// 
			this.propertyPanel.Controls.Add(this.propertyGrid);
			this.propertyPanel.Key = "{0752AA74-6FBC-434d-A6C4-712EC1775014}";
			resources.ApplyResources(this.propertyPanel, "propertyPanel");
			this.propertyPanel.Name = "propertyPanel";
			this.propertyPanel.PrefferedState = Nevron.UI.WinForm.Docking.DockState.AutoHideRight;
			this.propertyPanel.SizeInfo.PrefferedSize = new System.Drawing.Size(243, 200);
			this.propertyPanel.TabStop = true;
			// 
			// propertyGrid
			// 
			this.propertyGrid.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
			resources.ApplyResources(this.propertyGrid, "propertyGrid");
			this.propertyGrid.HelpBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
			this.propertyGrid.HelpForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.propertyGrid.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.ViewBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			this.propertyGrid.ViewForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			// 
			// messagePanel
			// 
			this.messagePanel.Controls.Add(this.messageControl1);
			this.messagePanel.Key = "{DAD89FC8-16D9-4896-96E3-C9CC68E8D5AB}";
			resources.ApplyResources(this.messagePanel, "messagePanel");
			this.messagePanel.Name = "messagePanel";
			this.messagePanel.SizeInfo.PrefferedSize = new System.Drawing.Size(200, 106);
			this.messagePanel.Closed += new Nevron.UI.WinForm.Docking.PanelEventHandler(this.MessagePanel_Closed);
			// 
			// messageControl1
			// 
			resources.ApplyResources(this.messageControl1, "messageControl1");
			this.messageControl1.Name = "messageControl1";
			this.messageControl1.TabStop = false;
			// 
			// imageListToolBar
			// 
			this.imageListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBar.ImageStream")));
			this.imageListToolBar.TransparentColor = System.Drawing.Color.Magenta;
			this.imageListToolBar.Images.SetKeyName(0, "start16x16.png");
			this.imageListToolBar.Images.SetKeyName(1, "stop16x16.png");
			this.imageListToolBar.Images.SetKeyName(2, "connect16x16.png");
			this.imageListToolBar.Images.SetKeyName(3, "disconnect16x16.png");
			this.imageListToolBar.Images.SetKeyName(4, "Edit_CopyIcon.bmp");
			this.imageListToolBar.Images.SetKeyName(5, "Edit_DeleteIcon.bmp");
			this.imageListToolBar.Images.SetKeyName(6, "sprung_Plus.bmp");
			this.imageListToolBar.Images.SetKeyName(7, "MagHyst_Logo_Plus.bmp");
			// 
			// statusbar1
			// 
			this.statusbar1.DateTimeVisible = true;
			resources.ApplyResources(this.statusbar1, "statusbar1");
			this.statusbar1.Name = "statusbar1";
			this.statusbar1.Separators = true;
			this.statusbar1.ShowPanels = true;
			this.statusbar1.WaitingProgressBarVisible = true;
			// 
			// guiTimer
			// 
			this.guiTimer.Tick += new System.EventHandler(this.GuiTimer_Tick);
			// 
			// projectPanel
			// 
			this.projectPanel.Key = "{039B5F36-2D24-4233-A5CE-E9CA1A61CEA2}";
			resources.ApplyResources(this.projectPanel, "projectPanel");
			this.projectPanel.Name = "projectPanel";
			this.projectPanel.Closed += new Nevron.UI.WinForm.Docking.PanelEventHandler(this.ProjectPanel_Closed);
			// 
			// commandBarsManager
			// 
			this.commandBarsManager.AllowCustomize = false;
			this.commandBarsManager.EditorConfig.HasMenuOptionsButton = false;
			this.commandBarsManager.ParentControl = this;
			// 
			// projectComboBoxCommand
			// 
			this.projectComboBoxCommand.ControlText = "";
			// 
			// projectComboBoxCommand.Items
			// 
			this.projectComboBoxCommand.Items.AddRange(new object[] {
            new Nevron.UI.WinForm.Controls.NListBoxItem(null, -1, false, 0, new System.Drawing.Size(0, 0)),
            new Nevron.UI.WinForm.Controls.NListBoxItem("test", -1, false, 0, new System.Drawing.Size(0, 0))});
			this.projectComboBoxCommand.ListProperties.ColumnOnLeft = false;
			this.projectComboBoxCommand.PrefferedWidth = 70;
			this.projectComboBoxCommand.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.DropDownPart;
			this.projectComboBoxCommand.Properties.Text = resources.GetString("resource.Text5");
			this.projectComboBoxCommand.Properties.TooltipHeading = false;
			this.projectComboBoxCommand.Properties.TooltipImage = false;
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
			this.flowLayoutPanel1.Controls.Add(this.communicationDockingToolbar);
			this.flowLayoutPanel1.Controls.Add(this.measurementBar);
			this.flowLayoutPanel1.Controls.Add(this.projectToolStrip);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// communicationDockingToolbar
			// 
			this.communicationDockingToolbar.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.portComboBoxCommand,
            this.baudrateComboBoxCommand,
            this.connectCommandToolbar});
			this.communicationDockingToolbar.DefaultLocation = new System.Drawing.Point(0, 26);
			this.communicationDockingToolbar.HasGripper = false;
			this.communicationDockingToolbar.HasPendantCommand = false;
			this.communicationDockingToolbar.Name = "communicationDockingToolbar";
			this.communicationDockingToolbar.PrefferedRowIndex = 1;
			// 
			// portComboBoxCommand
			// 
			this.portComboBoxCommand.ControlText = "";
			this.portComboBoxCommand.ListProperties.ColumnOnLeft = false;
			this.portComboBoxCommand.PrefferedWidth = 70;
			this.portComboBoxCommand.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.DropDownPart;
			this.portComboBoxCommand.Properties.Text = resources.GetString("resource.Text");
			this.portComboBoxCommand.Properties.TooltipHeading = false;
			this.portComboBoxCommand.Properties.TooltipImage = false;
			this.portComboBoxCommand.Properties.TooltipText = resources.GetString("resource.TooltipText");
			this.portComboBoxCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.PortComboBoxCommand_Click);
			// 
			// baudrateComboBoxCommand
			// 
			this.baudrateComboBoxCommand.ControlText = "";
			this.baudrateComboBoxCommand.ListProperties.ColumnOnLeft = false;
			this.baudrateComboBoxCommand.PrefferedWidth = 100;
			this.baudrateComboBoxCommand.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.DropDownPart;
			this.baudrateComboBoxCommand.Properties.Text = resources.GetString("resource.Text1");
			this.baudrateComboBoxCommand.Properties.TooltipHeading = false;
			this.baudrateComboBoxCommand.Properties.TooltipImage = false;
			this.baudrateComboBoxCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.BaudrateComboBoxCommand_Click);
			// 
			// connectCommandToolbar
			// 
			this.connectCommandToolbar.Properties.ImageIndex = 3;
			this.connectCommandToolbar.Properties.ImageList = this.imageListToolBar;
			this.connectCommandToolbar.Properties.Text = resources.GetString("resource.Text2");
			this.connectCommandToolbar.Properties.TooltipHeading = false;
			this.connectCommandToolbar.Properties.TooltipImage = false;
			this.connectCommandToolbar.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ConnectCommand_Click);
			// 
			// measurementBar
			// 
			this.measurementBar.CanFloat = false;
			this.measurementBar.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.addQSM,
            this.addSRM});
			this.measurementBar.DefaultLocation = new System.Drawing.Point(196, 53);
			this.measurementBar.HasGripper = false;
			this.measurementBar.HasPendantCommand = false;
			this.measurementBar.Name = "measurementBar";
			this.measurementBar.PrefferedRowIndex = 2;
			resources.ApplyResources(this.measurementBar, "measurementBar");
			// 
			// addQSM
			// 
			this.addQSM.Properties.ImageIndex = 7;
			this.addQSM.Properties.ImageList = this.imageListToolBar;
			this.addQSM.Properties.Text = resources.GetString("resource.Text3");
			this.addQSM.Properties.TooltipHeading = false;
			this.addQSM.Properties.TooltipImage = false;
			this.addQSM.Properties.TooltipText = resources.GetString("resource.TooltipText1");
			this.addQSM.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.AddQSM_Click);
			// 
			// addSRM
			// 
			this.addSRM.Properties.ImageIndex = 6;
			this.addSRM.Properties.ImageList = this.imageListToolBar;
			this.addSRM.Properties.Text = resources.GetString("resource.Text4");
			this.addSRM.Properties.TooltipHeading = false;
			this.addSRM.Properties.TooltipImage = false;
			this.addSRM.Properties.TooltipText = resources.GetString("resource.TooltipText2");
			this.addSRM.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.AddSRM_Click);
			// 
			// projectToolStrip
			// 
			this.projectToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.projectToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.projectSelectComboBox,
            this.showAllMeasurementsButton});
			resources.ApplyResources(this.projectToolStrip, "projectToolStrip");
			this.projectToolStrip.Name = "projectToolStrip";
			// 
			// projectSelectComboBox
			// 
			this.projectSelectComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.projectSelectComboBox.DropDownWidth = 250;
			this.projectSelectComboBox.Margin = new System.Windows.Forms.Padding(0);
			resources.ApplyResources(this.projectSelectComboBox, "projectSelectComboBox");
			this.projectSelectComboBox.Name = "projectSelectComboBox";
			this.projectSelectComboBox.SelectedIndexChanged += new System.EventHandler(this.ProjectSelectComboBox_SelectedIndexChanged);
			// 
			// showAllMeasurementsButton
			// 
			this.showAllMeasurementsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.showAllMeasurementsButton.Image = global::SYTARA.Mechatronik.MagHyst.Properties.Resources.icon_alle_messungen_anzeigen_inaktiv;
			resources.ApplyResources(this.showAllMeasurementsButton, "showAllMeasurementsButton");
			this.showAllMeasurementsButton.Name = "showAllMeasurementsButton";
			this.showAllMeasurementsButton.Tag = "show";
			this.showAllMeasurementsButton.Click += new System.EventHandler(this.ShowAllMeasurementsButton_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.projectToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.extrasToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.serviceToolStripMenuItem,
            this.internalToolStripMenuItem});
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Name = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newDatabaseFileToolStripMenuItem,
            this.openDatabaseFileToolStripMenuItem,
            this.toolStripSeparator6,
            this.extendDatabaseToolStripMenuItem,
            this.shrinkDatabaseToolStripMenuItem,
            this.toolStripSeparator7,
            this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
			// 
			// newDatabaseFileToolStripMenuItem
			// 
			this.newDatabaseFileToolStripMenuItem.Name = "newDatabaseFileToolStripMenuItem";
			resources.ApplyResources(this.newDatabaseFileToolStripMenuItem, "newDatabaseFileToolStripMenuItem");
			this.newDatabaseFileToolStripMenuItem.Click += new System.EventHandler(this.NewDatabaseFileToolStripMenuItem_Click);
			// 
			// openDatabaseFileToolStripMenuItem
			// 
			this.openDatabaseFileToolStripMenuItem.Name = "openDatabaseFileToolStripMenuItem";
			resources.ApplyResources(this.openDatabaseFileToolStripMenuItem, "openDatabaseFileToolStripMenuItem");
			this.openDatabaseFileToolStripMenuItem.Click += new System.EventHandler(this.OpenDatabaseFileToolStripMenuItem_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// shrinkDatabaseToolStripMenuItem
			// 
			this.shrinkDatabaseToolStripMenuItem.Name = "shrinkDatabaseToolStripMenuItem";
			resources.ApplyResources(this.shrinkDatabaseToolStripMenuItem, "shrinkDatabaseToolStripMenuItem");
			this.shrinkDatabaseToolStripMenuItem.Click += new System.EventHandler(this.ShrinkDatabaseToolStripMenuItem_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
			// 
			// projectToolStripMenuItem
			// 
			this.projectToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newProjectToolStripMenuItem,
            this.openProjectToolStripMenuItem,
            this.saveProjectToolStripMenuItem,
            this.renameProjectToolStripMenuItem,
            this.exportProjectToolStripMenuItem,
            this.importMeasurementsToolStripMenuItem,
            this.deleteProjectToolStripMenuItem});
			this.projectToolStripMenuItem.Name = "projectToolStripMenuItem";
			resources.ApplyResources(this.projectToolStripMenuItem, "projectToolStripMenuItem");
			// 
			// newProjectToolStripMenuItem
			// 
			this.newProjectToolStripMenuItem.Name = "newProjectToolStripMenuItem";
			resources.ApplyResources(this.newProjectToolStripMenuItem, "newProjectToolStripMenuItem");
			this.newProjectToolStripMenuItem.Click += new System.EventHandler(this.NewProjectToolStripMenuItem_Click);
			// 
			// openProjectToolStripMenuItem
			// 
			this.openProjectToolStripMenuItem.Name = "openProjectToolStripMenuItem";
			resources.ApplyResources(this.openProjectToolStripMenuItem, "openProjectToolStripMenuItem");
			this.openProjectToolStripMenuItem.Click += new System.EventHandler(this.OpenProjectToolStripMenuItem_Click);
			// 
			// saveProjectToolStripMenuItem
			// 
			this.saveProjectToolStripMenuItem.Name = "saveProjectToolStripMenuItem";
			resources.ApplyResources(this.saveProjectToolStripMenuItem, "saveProjectToolStripMenuItem");
			this.saveProjectToolStripMenuItem.Click += new System.EventHandler(this.SaveProjectToolStripMenuItem_Click);
			// 
			// renameProjectToolStripMenuItem
			// 
			this.renameProjectToolStripMenuItem.Name = "renameProjectToolStripMenuItem";
			resources.ApplyResources(this.renameProjectToolStripMenuItem, "renameProjectToolStripMenuItem");
			this.renameProjectToolStripMenuItem.Click += new System.EventHandler(this.RenameProjectToolStripMenuItem_Click);
			// 
			// exportProjectToolStripMenuItem
			// 
			this.exportProjectToolStripMenuItem.Name = "exportProjectToolStripMenuItem";
			resources.ApplyResources(this.exportProjectToolStripMenuItem, "exportProjectToolStripMenuItem");
			this.exportProjectToolStripMenuItem.Click += new System.EventHandler(this.ExportProjectToolStripMenuItem_Click);
			// 
			// importMeasurementsToolStripMenuItem
			// 
			this.importMeasurementsToolStripMenuItem.Name = "importMeasurementsToolStripMenuItem";
			resources.ApplyResources(this.importMeasurementsToolStripMenuItem, "importMeasurementsToolStripMenuItem");
			this.importMeasurementsToolStripMenuItem.Click += new System.EventHandler(this.ImportMeasurementsToolStripMenuItem_Click);
			// 
			// deleteProjectToolStripMenuItem
			// 
			this.deleteProjectToolStripMenuItem.Name = "deleteProjectToolStripMenuItem";
			resources.ApplyResources(this.deleteProjectToolStripMenuItem, "deleteProjectToolStripMenuItem");
			this.deleteProjectToolStripMenuItem.Click += new System.EventHandler(this.DeleteProjectToolStripMenuItem_Click);
			// 
			// viewToolStripMenuItem
			// 
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.panelsToolStripMenuItem,
            this.toolbarToolStripMenuItem,
            this.toolStripSeparator1,
            this.deutschToolStripMenuItem,
            this.englishToolStripMenuItem,
            this.toolStripSeparator2,
            this.showAllMeasurementsToolStripMenuItem,
            this.toolStripSeparator3,
            this.resetLayoutToolStripMenuItem});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
			// 
			// panelsToolStripMenuItem
			// 
			this.panelsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.projectPanelToolStripMenuItem,
            this.messagePanelToolStripMenuItem});
			this.panelsToolStripMenuItem.Name = "panelsToolStripMenuItem";
			resources.ApplyResources(this.panelsToolStripMenuItem, "panelsToolStripMenuItem");
			// 
			// projectPanelToolStripMenuItem
			// 
			this.projectPanelToolStripMenuItem.Checked = true;
			this.projectPanelToolStripMenuItem.CheckOnClick = true;
			this.projectPanelToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.projectPanelToolStripMenuItem.Name = "projectPanelToolStripMenuItem";
			resources.ApplyResources(this.projectPanelToolStripMenuItem, "projectPanelToolStripMenuItem");
			this.projectPanelToolStripMenuItem.Click += new System.EventHandler(this.ProjectPanelToolStripMenuItem_Click);
			// 
			// messagePanelToolStripMenuItem
			// 
			this.messagePanelToolStripMenuItem.Checked = true;
			this.messagePanelToolStripMenuItem.CheckOnClick = true;
			this.messagePanelToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.messagePanelToolStripMenuItem.Name = "messagePanelToolStripMenuItem";
			resources.ApplyResources(this.messagePanelToolStripMenuItem, "messagePanelToolStripMenuItem");
			this.messagePanelToolStripMenuItem.Click += new System.EventHandler(this.MessagePanelToolStripMenuItem_Click);
			// 
			// toolbarToolStripMenuItem
			// 
			this.toolbarToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.communicationToolbarMenuItem,
            this.projectToolbarMenuItem});
			this.toolbarToolStripMenuItem.Name = "toolbarToolStripMenuItem";
			resources.ApplyResources(this.toolbarToolStripMenuItem, "toolbarToolStripMenuItem");
			// 
			// communicationToolbarMenuItem
			// 
			this.communicationToolbarMenuItem.Checked = true;
			this.communicationToolbarMenuItem.CheckOnClick = true;
			this.communicationToolbarMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.communicationToolbarMenuItem.Name = "communicationToolbarMenuItem";
			resources.ApplyResources(this.communicationToolbarMenuItem, "communicationToolbarMenuItem");
			this.communicationToolbarMenuItem.Click += new System.EventHandler(this.CommunicationToolbarMenuItem_Click);
			// 
			// projectToolbarMenuItem
			// 
			this.projectToolbarMenuItem.Checked = true;
			this.projectToolbarMenuItem.CheckOnClick = true;
			this.projectToolbarMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.projectToolbarMenuItem.Name = "projectToolbarMenuItem";
			resources.ApplyResources(this.projectToolbarMenuItem, "projectToolbarMenuItem");
			this.projectToolbarMenuItem.Click += new System.EventHandler(this.ProjectToolbarMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// deutschToolStripMenuItem
			// 
			this.deutschToolStripMenuItem.Name = "deutschToolStripMenuItem";
			resources.ApplyResources(this.deutschToolStripMenuItem, "deutschToolStripMenuItem");
			this.deutschToolStripMenuItem.Click += new System.EventHandler(this.DeutschToolStripMenuItem_Click);
			// 
			// englishToolStripMenuItem
			// 
			this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
			resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
			this.englishToolStripMenuItem.Click += new System.EventHandler(this.EnglishToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// showAllMeasurementsToolStripMenuItem
			// 
			this.showAllMeasurementsToolStripMenuItem.Name = "showAllMeasurementsToolStripMenuItem";
			resources.ApplyResources(this.showAllMeasurementsToolStripMenuItem, "showAllMeasurementsToolStripMenuItem");
			this.showAllMeasurementsToolStripMenuItem.Click += new System.EventHandler(this.ShowAllMeasurementsToolStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// resetLayoutToolStripMenuItem
			// 
			this.resetLayoutToolStripMenuItem.Name = "resetLayoutToolStripMenuItem";
			resources.ApplyResources(this.resetLayoutToolStripMenuItem, "resetLayoutToolStripMenuItem");
			this.resetLayoutToolStripMenuItem.Click += new System.EventHandler(this.ResetLayoutToolStripMenuItem_Click);
			// 
			// extrasToolStripMenuItem
			// 
			this.extrasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.characteristicToolToolStripMenuItem,
            this.degaussingToolToolStripMenuItem,
            this.toolStripSeparator4,
            this.preferencesToolStripMenuItem});
			this.extrasToolStripMenuItem.Name = "extrasToolStripMenuItem";
			resources.ApplyResources(this.extrasToolStripMenuItem, "extrasToolStripMenuItem");
			// 
			// characteristicToolToolStripMenuItem
			// 
			this.characteristicToolToolStripMenuItem.Name = "characteristicToolToolStripMenuItem";
			resources.ApplyResources(this.characteristicToolToolStripMenuItem, "characteristicToolToolStripMenuItem");
			this.characteristicToolToolStripMenuItem.Click += new System.EventHandler(this.CharacteristicToolToolStripMenuItem_Click);
			// 
			// degaussingToolToolStripMenuItem
			// 
			this.degaussingToolToolStripMenuItem.Name = "degaussingToolToolStripMenuItem";
			resources.ApplyResources(this.degaussingToolToolStripMenuItem, "degaussingToolToolStripMenuItem");
			this.degaussingToolToolStripMenuItem.Click += new System.EventHandler(this.DegaussingToolToolStripMenuItem_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// preferencesToolStripMenuItem
			// 
			this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
			resources.ApplyResources(this.preferencesToolStripMenuItem, "preferencesToolStripMenuItem");
			this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.PreferencesToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.manualToolStripMenuItem,
            this.HowTotoolStripMenuItem,
            this.magHystHomepageToolStripMenuItem,
            this.checkForUpdatesToolStripMenuItem,
            this.toolStripSeparator5,
            this.infoToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			// 
			// manualToolStripMenuItem
			// 
			this.manualToolStripMenuItem.Name = "manualToolStripMenuItem";
			resources.ApplyResources(this.manualToolStripMenuItem, "manualToolStripMenuItem");
			this.manualToolStripMenuItem.Click += new System.EventHandler(this.ManualToolStripMenuItem_Click);
			// 
			// HowTotoolStripMenuItem
			// 
			this.HowTotoolStripMenuItem.Name = "HowTotoolStripMenuItem";
			resources.ApplyResources(this.HowTotoolStripMenuItem, "HowTotoolStripMenuItem");
			this.HowTotoolStripMenuItem.Click += new System.EventHandler(this.HowTotoolStripMenuItem_Click);
			// 
			// magHystHomepageToolStripMenuItem
			// 
			this.magHystHomepageToolStripMenuItem.Name = "magHystHomepageToolStripMenuItem";
			resources.ApplyResources(this.magHystHomepageToolStripMenuItem, "magHystHomepageToolStripMenuItem");
			this.magHystHomepageToolStripMenuItem.Click += new System.EventHandler(this.MagHystHomepageToolStripMenuItem_Click);
			// 
			// checkForUpdatesToolStripMenuItem
			// 
			this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
			resources.ApplyResources(this.checkForUpdatesToolStripMenuItem, "checkForUpdatesToolStripMenuItem");
			this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.CheckForUpdatesToolStripMenuItem_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// infoToolStripMenuItem
			// 
			this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
			resources.ApplyResources(this.infoToolStripMenuItem, "infoToolStripMenuItem");
			this.infoToolStripMenuItem.Click += new System.EventHandler(this.InfoToolStripMenuItem_Click);
			// 
			// serviceToolStripMenuItem
			// 
			this.serviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainModuleToolStripMenuItem,
            this.communicationModulToolStripMenuItem,
            this.viewSettingsFileToolStripMenuItem});
			this.serviceToolStripMenuItem.Name = "serviceToolStripMenuItem";
			resources.ApplyResources(this.serviceToolStripMenuItem, "serviceToolStripMenuItem");
			// 
			// mainModuleToolStripMenuItem
			// 
			this.mainModuleToolStripMenuItem.Name = "mainModuleToolStripMenuItem";
			resources.ApplyResources(this.mainModuleToolStripMenuItem, "mainModuleToolStripMenuItem");
			this.mainModuleToolStripMenuItem.Click += new System.EventHandler(this.MainModuleToolStripMenuItem_Click);
			// 
			// communicationModulToolStripMenuItem
			// 
			this.communicationModulToolStripMenuItem.Name = "communicationModulToolStripMenuItem";
			resources.ApplyResources(this.communicationModulToolStripMenuItem, "communicationModulToolStripMenuItem");
			this.communicationModulToolStripMenuItem.Click += new System.EventHandler(this.communicationModulToolStripMenuItem_Click);
			// 
			// viewSettingsFileToolStripMenuItem
			// 
			this.viewSettingsFileToolStripMenuItem.Name = "viewSettingsFileToolStripMenuItem";
			resources.ApplyResources(this.viewSettingsFileToolStripMenuItem, "viewSettingsFileToolStripMenuItem");
			this.viewSettingsFileToolStripMenuItem.Click += new System.EventHandler(this.ViewSettingsFileToolStripMenuItem_Click);
			// 
			// internalToolStripMenuItem
			// 
			this.internalToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.psiiPsiuToolStripMenuItem,
            this.automationDBToolStripMenuItem,
            this.referenceImportToolStripMenuItem});
			this.internalToolStripMenuItem.Name = "internalToolStripMenuItem";
			resources.ApplyResources(this.internalToolStripMenuItem, "internalToolStripMenuItem");
			this.internalToolStripMenuItem.DropDownOpened += new System.EventHandler(this.InternalToolStripMenuItem_DropDownOpened);
			// 
			// psiiPsiuToolStripMenuItem
			// 
			this.psiiPsiuToolStripMenuItem.Name = "psiiPsiuToolStripMenuItem";
			resources.ApplyResources(this.psiiPsiuToolStripMenuItem, "psiiPsiuToolStripMenuItem");
			this.psiiPsiuToolStripMenuItem.Click += new System.EventHandler(this.PsiiPsiuToolStripMenuItem_Click);
			// 
			// automationDBToolStripMenuItem
			// 
			this.automationDBToolStripMenuItem.Name = "automationDBToolStripMenuItem";
			resources.ApplyResources(this.automationDBToolStripMenuItem, "automationDBToolStripMenuItem");
			this.automationDBToolStripMenuItem.Click += new System.EventHandler(this.automationDBToolStripMenuItem_Click);
			// 
			// referenceImportToolStripMenuItem
			// 
			this.referenceImportToolStripMenuItem.Name = "referenceImportToolStripMenuItem";
			resources.ApplyResources(this.referenceImportToolStripMenuItem, "referenceImportToolStripMenuItem");
			this.referenceImportToolStripMenuItem.Click += new System.EventHandler(this.ReferenceImportToolStripMenuItem_Click);
			// 
			// extendDatabaseToolStripMenuItem
			// 
			this.extendDatabaseToolStripMenuItem.Name = "extendDatadaseToolStripMenuItem";
			resources.ApplyResources(this.extendDatabaseToolStripMenuItem, "extendDatadaseToolStripMenuItem");
			this.extendDatabaseToolStripMenuItem.Click += new System.EventHandler(this.ExtendDatabaseToolStripMenuItem_Click);
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.statusbar1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
			this.propertyPanel.ResumeLayout(false);
			this.messagePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.commandBarsManager)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.projectToolStrip.ResumeLayout(false);
			this.projectToolStrip.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
