/*
 * Holds the database identity, audit data, workstation details and context-menu permission flags
 * for a WinForms tree node, plus the settings it reads on construction. The constructor loads the
 * user settings to get the project number, stamps the creation and change times, and assigns a
 * fresh GUID. Setting DataBaseGUID rebuilds SqlQuery from DataBaseTable, GuidName and OrderObject
 * as they stand at that moment, so a node's table, key column and sort column must be set before
 * its GUID. The remaining members store and return values without checks, and the redeclared
 * TreeNode members exist only to hide them from property grids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst.TreeNodes
{
    /// <summary>
    /// Base for the project's tree nodes: a TreeNode whose extra fields describe one database
    /// record and which context-menu commands the node allows.
    /// </summary>
    [Serializable]
    public class BaseTreeNode : TreeNode, ISerializable
    {
        #region Member

        #region Object Properties

        /// <summary>
        /// Key of the record this node stands for; written only through DataBaseGUID so that
        /// SqlQuery follows it.
        /// </summary>
        Guid   dataBaseGUID;
        string guidName;
        string makeUserName;
        DateTime makeDate;
        string changeUserName;
        DateTime changeDate;

        /// <summary>
        /// Starts empty; nothing in this class reads it.
        /// </summary>
        string htmlFileName;
        int    version;
        int    project_ID;

        /// <summary>
        /// Workstation details start as null because the constructor leaves them unset; callers
        /// fill them in through the properties.
        /// </summary>
        string computerName;
        string domainName;
        string userName;
        string hddSerial;
        string macAddress;
        string ipAddress;

        /// <summary>
        /// Cached select statement; it changes only when DataBaseGUID or SqlQuery is assigned, not
        /// when the table, key or sort names change.
        /// </summary>
        string sqlQuery;

        /// <summary>
        /// One flag per context-menu command; each starts as false, including the Propertys and
        /// CalcR flags, which the constructor leaves at the bool default.
        /// </summary>
        bool   canContextMenuNew;
        bool   canContextMenuImport;
        bool   canContextMenuDelete;
        bool   canContextChangeProject;
        bool   canContextMenuCopy;
        bool   canContextMenuPaste;
        bool   canContextMenuCopyParameters;
        bool   canContextMenuPasteParameters;
        bool   canContextMenuCreateDatasheet;
        bool   canContextMenuExportData;
        bool   canContextMenuExportXML;
        bool   canContextMenuInsertDB;
        bool   canContextMenuRename;
        bool   canContextMenuPrint;
        bool   canContextMenuPageSetup;
        bool   canContextMenuPrintPreview;
        bool   canContextMenuPropertys;
        bool   canContextMenuCalcR;

        /// <summary>
        /// Node kind; it starts at the enum's zero value.
        /// </summary>
        enumTreeNodeTypes currentType;

        /// <summary>
        /// Table and sort column used when SqlQuery is built; both must be set before the GUID for
        /// the query to name them.
        /// </summary>
        string          dataBaseTable;
        string          orderObject;

        /// <summary>
        /// Maps panel GUIDs to strings for the panels tied to this node.
        /// </summary>
        Dictionary<Guid, string> associatedDockingPanels;

        /// <summary>
        /// Untyped list, so any object can be added; it starts empty.
        /// </summary>
        ArrayList guidHistory;
        #endregion

        /// <summary>
        /// Public settings object that every node creates and loads for itself in its constructor.
        /// </summary>
        public UserSettingsStorage userSettings;
        #endregion

        /// <summary>
        /// Builds a node with version 1, current local times, a new GUID, the project number from
        /// user settings, empty strings, false flags and empty collections.
        /// </summary>
        public BaseTreeNode()
        {
            version              = 1;
            makeDate             = DateTime.Now;
            changeDate           = DateTime.Now;
            // At this point DataBaseTable, GuidName and OrderObject are still null, and C# string
            // concatenation treats null as empty, so the first SqlQuery reads "SELECT * FROM
            // WHERE [].[] = '…' ORDER BY [].[]" until the GUID is set again.
            DataBaseGUID         = Guid.NewGuid();

            // Every node constructs and loads its own storage instead of sharing one instance.
            userSettings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");
            userSettings.LoadData();
            // The stored "ProjectID" value, turned into text, must be a plain integer such as "7";
            // int.Parse throws on anything else, and the constructor then fails.
            project_ID = int.Parse(userSettings["ProjectID"].ToString());

            // These empty strings are assigned after the GUID, so they do not enter the query
            // built above.
            htmlFileName         = "";          
            sqlQuery             = "";

            dataBaseTable        = "";
            orderObject          = "";
            guidName        	 = "";

            canContextMenuNew          = false;
            canContextMenuImport       = false;
            canContextMenuDelete       = false;
            canContextChangeProject    = false;
            canContextMenuCopy         = false;
            canContextMenuPaste        = false;
            canContextMenuCopyParameters = false;
            canContextMenuPasteParameters = false;
            canContextMenuCreateDatasheet = false;
            canContextMenuExportData   = false;
            canContextMenuExportXML    = false;
            canContextMenuRename       = false;
            canContextMenuInsertDB     = false;
            canContextMenuPrint        = false;
            canContextMenuPageSetup    = false;
            canContextMenuPrintPreview = false;

            // Zero is the default member of enumTreeNodeTypes, whether or not it has a named
            // member.
            currentType        = 0;

            associatedDockingPanels = new Dictionary<Guid, string>();

            guidHistory = new ArrayList();
        }

        #region Getter/Setter Methods

        #region Object Properties
        [Category("Object Properties"), DisplayName("Unique identifier"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public Guid DataBaseGUID
        {
            get { return this.dataBaseGUID; }
            // Assigning the GUID also overwrites SqlQuery, replacing any query set directly
            // beforehand.
            set
            {
                this.dataBaseGUID = value;
                // Example: table "Coil", key "ID", order "Name" and the GUID give "SELECT * FROM
                // Coil WHERE [Coil].[ID] = '<guid>' ORDER BY [Coil].[Name]", where the GUID is the
                // default 36-character hyphenated lowercase form.
                this.SqlQuery = "SELECT * FROM " + this.DataBaseTable + " WHERE [" + this.DataBaseTable + "].[" + this.GuidName + "] = '" + this.DataBaseGUID.ToString() + "' ORDER BY [" +this.DataBaseTable + "].[" + this.OrderObject + "]";
            }
        }

        /// <summary>
        /// Column compared with the GUID in SqlQuery; changing it alone does not rebuild the query.
        /// </summary>
        [Category("Database Properties"), DisplayName("GUID name"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public string GuidName
        {
            get { return this.guidName; }
            set { this.guidName = value; }
        }

        /// <summary>
        /// Audit fields: the user names start as null and both dates as the construction time; no
        /// code here updates them when other properties change.
        /// </summary>
        [Category("Access authorisation"), DisplayName("Created by"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public string MakeUserName
        {
            get { return this.makeUserName; }
            set { this.makeUserName = value; }
        }

        [Category("Access authorisation"), DisplayName("Created on"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public DateTime MakeDate
        {
            get { return this.makeDate; }
            set { this.makeDate = value; }
        }

        [Category("Access authorisation"), DisplayName("Changed by"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public string ChangeUserName
        {
            get { return this.changeUserName; }
            set { this.changeUserName = value; }
        }

        [Category("Access authorisation"), DisplayName("Changed on"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public DateTime ChangeDate
        {
            get { return this.changeDate; }
            set { changeDate = value; }
        }

        /// <summary>
        /// Browsable(false) keeps this out of a PropertyGrid; ReadOnly(true) matters only if the
        /// grid shows it.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]public string HTMLFileName 
        {
            get { return htmlFileName; }
            set { htmlFileName = value; }
        }
        
        /// <summary>
        /// Starts as the value parsed from user settings; a caller may overwrite it freely.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]public int    Project_ID
        {
            get { return project_ID; }
            set { project_ID    = value; }
        }
        
        /// <summary>
        /// Starts at 1; nothing here increments it.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public int    Version
        {
            get { return version; }
            set { version       = value; }
        }

        [Category("Other Properties"), DisplayName("Computer name"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public string ComputerName 
        {
            get { return computerName; }
            set { computerName  = value; }
        }
        
        [Category("Other Properties"), DisplayName("Domain name"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public string DomainName   
        {
            get { return domainName; }
            set { domainName    = value; }
        }
        
        [Browsable(false), ReadOnly(true)]
        public string   UserName     
        {
            get { return userName;  }
            set { userName      = value; }
        }
        
        [Category("Other Properties"), DisplayName("HDD serial number"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public string HDDSerial    
        {
            get { return hddSerial; }
            set { hddSerial     = value; }
        }
        
        [Category("Other Properties"), DisplayName("MAC address"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public string MACAddress   
        {
            get { return macAddress; }
            set { macAddress    = value; }
        }

        [Category("Other Properties"), DisplayName("IP address"), Description("???")]
        [Browsable(false), ReadOnly(true)]
        public string IPAddress    
        {
            get { return ipAddress; }
            set { ipAddress     = value; }
        }

        #endregion

        #region Database Properties
        /// <summary>
        /// Assigning this directly keeps the new text only until DataBaseGUID is next set.
        /// </summary>
        [Category("Database Properties"), DisplayName("SQL statement"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public string SqlQuery     
        {
            get { return sqlQuery; }
            set { sqlQuery      = value; }
        }
        #endregion

        #region Context Menu
        /// <summary>
        /// Each CanContext… property plainly reads and writes its flag; the menu code that acts on
        /// them lives elsewhere.
        /// </summary>
        [Category("Context menu"), DisplayName("New"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuNew               
        {
            get { return canContextMenuNew; }
            set { canContextMenuNew                 = value; }
        }

        [Category("Context menu"), DisplayName("Import"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuImport                 
        {
            get { return canContextMenuImport; }
            set { canContextMenuImport              = value; }
        }

        [Category("Context menu"), DisplayName("Delete"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuDelete                 
        {
            get { return canContextMenuDelete; }
            set { canContextMenuDelete              = value; }
        }

        [Category("Context menu"), DisplayName("Change Project"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextChangeProject     
        {
            get { return canContextChangeProject; }
            set { canContextChangeProject           = value; }
        }

        [Category("Context menu"), DisplayName("Copy"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuCopy             
        {
            get { return canContextMenuCopy; }
            set { canContextMenuCopy                = value; }
        }
        [Category("Context menu"), DisplayName("Paste"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuPaste            
        {
            get { return canContextMenuPaste; }
            set { canContextMenuPaste               = value; }
        }

        [Category("Context menu"), DisplayName("CopyParameters"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuCopyParameters    
        {
            get { return canContextMenuCopyParameters; }
            set { canContextMenuCopyParameters      = value; }
        }
        [Category("Context menu"), DisplayName("PasteParameters"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuPasteParameters   
        {
            get { return canContextMenuPasteParameters; }
            set { canContextMenuPasteParameters     = value; }
        }

        /// <summary>
        /// The property is named SaveDatasheet, but it reads and writes the create-datasheet flag,
        /// matching its display name.
        /// </summary>
        [Category("Context menu"), DisplayName("CreateDatasheet"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuSaveDatasheet
        {
            get { return canContextMenuCreateDatasheet; }
            set { canContextMenuCreateDatasheet     = value; }
        }

        [Category("Context menu"), DisplayName("ExportData"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuExportData     
        {
            get { return canContextMenuExportData; }
            set { canContextMenuExportData          = value; }
        }
        [Category("Context menu"), DisplayName("ExportXML"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuExportXML      
        {
            get { return canContextMenuExportXML; }
            set { canContextMenuExportXML           = value; }
        }
        [Category("Context menu"), DisplayName("Rename"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuRename           
        {
            get { return canContextMenuRename; }
            set { canContextMenuRename              = value; }
        }
        [Category("Context menu"), DisplayName("ShowPrintDialog"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuPrint            
        {
            get { return canContextMenuPrint; }
            set { canContextMenuPrint               = value; }
        }
        [Category("Context menu"), DisplayName("ShowPageSetupDialog"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuPageSetup        
        {
            get { return canContextMenuPageSetup; }
            set { canContextMenuPageSetup           = value; }
        }

        [Category("Context menu"), DisplayName("ShowPrintPreviewDialog"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuPrintPreview     
        {
            get { return canContextMenuPrintPreview; }
            set { canContextMenuPrintPreview        = value; }
        }

        [Category("Context menu"), DisplayName("InsertDB"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuInsertDB         
        {
            get { return canContextMenuInsertDB; }
            set { canContextMenuInsertDB            = value; }
        }

        [Category("Context menu"), DisplayName("Properties"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public bool CanContextMenuPropertys        
        {
            get { return canContextMenuPropertys; }
            set { canContextMenuPropertys           = value; }
        }

        /// <summary>
        /// Unlike the other flags, this one has no category or Browsable attribute, so a
        /// PropertyGrid lists it under its own name.
        /// </summary>
        public bool CanContextMenuCalcR
        {
            get { return canContextMenuCalcR; }
            set { canContextMenuCalcR = value; }
        }
        #endregion
        #region Datebase Properties
        [Category("Datebase Properties"), DisplayName("Current type"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public enumTreeNodeTypes CurrentType       
        {
            get { return currentType; }
            set { currentType                        = value; }
        }
        /// <summary>
        /// Changing the table after the GUID leaves SqlQuery naming the previous table until the
        /// GUID is assigned again.
        /// </summary>
        [Category("Datebase Properties"), DisplayName("Databasse table"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public string DataBaseTable            
        {
            get { return dataBaseTable; }
            set { dataBaseTable                        = value; }
        }
        /// <summary>
        /// Column used in the ORDER BY clause of SqlQuery.
        /// </summary>
        [Category("Datebase Properties"), DisplayName("Sorting"), Description("???")]
        [ReadOnly(true), Browsable(false)]
        public string OrderObject               
        {
            get { return orderObject; }
            set { orderObject                        = value; }
        }
        #endregion
        #region Misc
        /// <summary>
        /// The CollectionEditor attribute names the design-time editor for this dictionary if it is
        /// ever shown.
        /// </summary>
        [Category("Object Properties"), DisplayName("assoc. WorkingPanels"), Description("???")]
        [EditorAttribute(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
        [ReadOnly(true), Browsable(false)]
        public Dictionary<Guid, string> AssociatedDockingPanels {
            get { return associatedDockingPanels; }
            // Replaces the dictionary reference itself, so callers holding the old one no longer
            // see this node's entries; null is accepted.
            set { associatedDockingPanels           = value; }
        }

        /// <summary>
        /// Hands out the list itself, so callers can add to it in place.
        /// </summary>
        [Browsable(false)]
        public ArrayList  GuidHistory
        {
            get { return guidHistory; }
            set { guidHistory = value; }
        }

        /// <summary>
        /// These members redeclare TreeNode properties with "new" only to attach Browsable(false);
        /// each forwards to the base member, so behaviour is unchanged, but the hiding applies only
        /// when the node is typed as BaseTreeNode.
        /// </summary>
        [Browsable(false)]
        public new Object Tag { get { return base.Tag; } set { base.Tag = value; } }
        [Browsable(false)]
        public new Color  BackColor { get { return base.BackColor; } set { base.BackColor = value; } }
        [Browsable(false)]
        public new Color  ForeColor { get { return base.ForeColor; } set { base.ForeColor = value; } }
        [Browsable(false)]
        public new string ToolTipText { get { return base.ToolTipText; } set { base.ToolTipText = value; } }
        [Browsable(false)]
        public new bool   Checked { get { return base.Checked; } set { base.Checked = value; } }
        [Browsable(false)]
        public new ContextMenu ContextMenu { get { return base.ContextMenu; } set { base.ContextMenu = value; } }
        [Browsable(false)]
        public new ContextMenuStrip ContextMenuStrip { get { return base.ContextMenuStrip; } set { base.ContextMenuStrip = value; } }
        [Browsable(false)]
        public new Int32  ImageIndex        { get { return base.ImageIndex; } set { base.ImageIndex = value; } }
        [Browsable(false)]
        public new string ImageKey          { get { return base.ImageKey; } set { base.ImageKey = value; } }
        /// <summary>
        /// Getter only, because TreeNode.Index is itself read-only.
        /// </summary>
        [Browsable(false)]
        public new Int32  Index             { get { return base.Index; } }
        [Browsable(false)]
        public new Int32  SelectedImageIndex { get { return base.SelectedImageIndex; } set { base.SelectedImageIndex = value; } }
        [Browsable(false)]
        public new string SelectedImageKey   { get { return base.SelectedImageKey; } set { base.SelectedImageKey = value; } }
        [Browsable(false)]
        public new Int32  StateImageIndex     { get { return base.StateImageIndex; } set { base.StateImageIndex = value; } }
        [Browsable(false)]
        public new string StateImageKey       { get { return base.StateImageKey; } set { base.StateImageKey = value; } }
        /// <summary>
        /// Hidden like the others; the displayed label still comes from base.Text.
        /// </summary>
        [Browsable(false)]
        public new string Text       { get { return base.Text; } set { base.Text = value; } }
        [Browsable(false)]
        public new Font   NodeFont       { get { return base.NodeFont; } set { base.NodeFont = value; } }
        #endregion

        #endregion
    }
}
