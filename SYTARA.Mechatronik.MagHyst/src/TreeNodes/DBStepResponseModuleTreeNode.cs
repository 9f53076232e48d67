/*
 * Builds a tree node for one record set in the StepResponseModule table, chosen by GUID and sorted
 * by the Display column, with copy, rename, delete, export, print, project-change and calculation
 * entries in its context menu. The parameterless constructor sets the node kind, the table and
 * column names, the query text, the menu flags and two docking panels. The text and GUID
 * constructors chain to it and then replace the label and GUID. GetObjectData writes the node
 * state under fixed string keys, and the protected constructor reads those same keys back, so the
 * two lists must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using System.Runtime.Serialization;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst.TreeNodes
{
    /// <summary>
    /// Treenode for the database StepResponseModuleobject
    /// </summary>
    [Serializable()]
    internal class DBStepResponseModuleTreeNode : BaseTreeNode, ISerializable
    {
        // Methods
        #region Contructors

        /// <summary>
        /// Standard constructor typ -7
        /// </summary>
        public DBStepResponseModuleTreeNode()
        {
            // Nodes rebuilt from a stream skip this constructor and take CurrentType from the
            // stored "currentType" entry instead.
            CurrentType = enumTreeNodeTypes.DBStepResponseModule;

            // Placeholder label, which the string constructors overwrite after this constructor
            // returns.
            Text = "new DBStepResponseModule";
            // The table, key column and order column have to be set before SqlQuery below, because
            // the query is concatenated from them.
            OrderObject = "Display";
            DataBaseTable = "StepResponseModule";
            GuidName = "StepResponseModuleGUID";

            // Built once from the current values: with table "StepResponseModule", key
            // "StepResponseModuleGUID" and order "Display" the text becomes SELECT * FROM
            // StepResponseModule WHERE [StepResponseModule].[StepResponseModuleGUID] = '<guid
            // text>' ORDER BY [StepResponseModule].[Display], where the GUID text is whatever
            // DataBaseGUID holds when this line runs.
            SqlQuery = "SELECT * FROM " + DataBaseTable + " WHERE [" + DataBaseTable + "].[" + GuidName + "] = '" + DataBaseGUID.ToString() + "' ORDER BY [" + DataBaseTable + "].[" + OrderObject + "]";

            // Add contextmenuitems 
            CanContextMenuCopyParameters = true;
            // CanContextMenuSaveDatasheet is persisted under the key
            // "canContextMenuCreateDatasheet", not under a key matching its own name.
            CanContextMenuSaveDatasheet = true;
            CanContextMenuExportData = true;
            CanContextMenuExportXML = true;
            CanContextMenuCopy = true;
            CanContextMenuRename = true;
            CanContextMenuDelete = true;
            CanContextMenuPrint = true;
            CanContextMenuPageSetup = true;
            CanContextMenuPrintPreview = true;
            // Of the node classes here, only this one also writes and reads this flag, under
            // "canContextChangeProject".
            CanContextChangeProject = true;
            // CanContextMenuCalcR is enabled here but is not among the values GetObjectData
            // writes, so a deserialized node does not get it back from the stream.
            CanContextMenuCalcR = true;
            // The same index is used for the normal and the selected state, so the icon stays the
            // same when the node is selected.
            ImageIndex = 13;
            SelectedImageIndex = 13;

            // Panels are keyed by fixed GUIDs. On deserialization the collection is refilled from
            // the stored pairs, not from these lines.
            AssociatedDockingPanels.Add(new Guid("{2E83053C-5335-4237-8B49-54927C1D517F}"), "DBStepResponseModulePanel");
            // Uses the same GUID and panel name as the metadata entries of the hysteresis and
            // step-response module nodes.
            AssociatedDockingPanels.Add(new Guid("{F500783D-1452-4cda-9CFE-C48A42D7432B}"), "MetaDataPanel");
        }

        /// <summary>
        /// constructor typ -7 with string
        /// </summary>
        /// <param name="text"></param>
        public DBStepResponseModuleTreeNode(string text) : this()
        {
            // Runs after this(), so only the label changes and every other default set there is
            // kept.
            Text = text;
        }

        /// <summary>
        /// constructor typ -7 with string
        /// </summary>
        /// <param name="text"></param>
        /// <param name="guid"></param>
        public DBStepResponseModuleTreeNode(string text, Guid guid) : this()
        {
            // Runs after this(): the label and GUID set here replace the defaults, while all menu
            // flags and panels from the parameterless constructor stay.
            Text = text;
            DataBaseGUID = guid;
        }

        /// <summary>
        /// constructor typ -7 with serilalisation info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected DBStepResponseModuleTreeNode(SerializationInfo info, StreamingContext context)
        {
            // Binäres deserialisieren
            Text = (string)info.GetValue("text", typeof(string));
            // This constructor does not chain to this(), so none of the defaults above apply.
            // Every value comes from the stream, and a key that was never written makes GetValue
            // throw a SerializationException.
            Tag = info.GetValue("tag", typeof(object));
            ImageIndex = (int)info.GetValue("imageIndex", typeof(int));
            SelectedImageIndex = (int)info.GetValue("selectedImageIndex", typeof(int));

            // The GUID and key column name are restored on their own; the query is not rebuilt
            // from them.
            DataBaseGUID = (Guid)info.GetValue("dataBaseGUID", typeof(Guid));
            GuidName = (string)info.GetValue("guidName", typeof(string));

            MakeDate = (DateTime)info.GetValue("makeDate", typeof(DateTime));
            ChangeDate = (DateTime)info.GetValue("changeDate", typeof(DateTime));
            Project_ID = (int)info.GetValue("Project_ID", typeof(int));
            HTMLFileName = (string)info.GetValue("htmlFileName", typeof(string));

            // The stored query text is taken as is, so it reflects the table and GUID at save
            // time.
            SqlQuery = (string)info.GetValue("sqlQuery", typeof(string));
            
            // Each flag is read under the key GetObjectData wrote. The keys have to match; the
            // order of the calls does not matter.
            CanContextMenuNew = (bool)info.GetValue("canContextMenuNew", typeof(bool));
            CanContextMenuImport = (bool)info.GetValue("canContextMenuImport", typeof(bool));
            CanContextMenuDelete = (bool)info.GetValue("canContextMenuDelete", typeof(bool));
            CanContextChangeProject = (bool)info.GetValue("canContextChangeProject", typeof(bool));
            CanContextMenuCopy = (bool)info.GetValue("canContextMenuCopy", typeof(bool));
            CanContextMenuPaste = (bool)info.GetValue("canContextMenuPaste", typeof(bool));
            CanContextMenuCopyParameters = (bool)info.GetValue("canContextMenuCopyParameters", typeof(bool));
            CanContextMenuPasteParameters = (bool)info.GetValue("canContextMenuPasteParameters", typeof(bool));
            // Reads "canContextMenuCreateDatasheet" into CanContextMenuSaveDatasheet, matching the
            // key used when saving.
            CanContextMenuSaveDatasheet = (bool)info.GetValue("canContextMenuCreateDatasheet", typeof(bool));
            CanContextMenuExportData = (bool)info.GetValue("canContextMenuExportData", typeof(bool));
            CanContextMenuExportXML = (bool)info.GetValue("canContextMenuExportXML", typeof(bool));
            CanContextMenuInsertDB = (bool)info.GetValue("canContextMenuInsertDB", typeof(bool));
            CanContextMenuRename = (bool)info.GetValue("canContextMenuRename", typeof(bool));
            CanContextMenuPrint = (bool)info.GetValue("canContextMenuPrint", typeof(bool));
            CanContextMenuPageSetup = (bool)info.GetValue("canContextMenuPageSetup", typeof(bool));
            CanContextMenuPrintPreview = (bool)info.GetValue("canContextMenuPrintPreview", typeof(bool));
            CanContextMenuPropertys = (bool)info.GetValue("canContextMenuPropertys", typeof(bool));
            // The node kind comes from the stream, so the restored value wins over the class
            // default.
            CurrentType = (enumTreeNodeTypes)info.GetValue("currentType", typeof(enumTreeNodeTypes));
            DataBaseTable = (string)info.GetValue("dataBaseTable", typeof(string));
            OrderObject = (string)info.GetValue("orderObject", typeof(string));
            // The stored count says how many indexed entries follow; for example, a count of 2
            // reads "keyValuePair_0" and "keyValuePair_1".
            int associatedDockingPanelsCount = (int)info.GetValue("associatedDockingPanelsCount", typeof(int));
            // Clearing first leaves only the stored pairs, whatever the base class construction
            // put into the collection.
            AssociatedDockingPanels.Clear();
            for(int i = 0; i < associatedDockingPanelsCount; i++)
            {
                // Each pair was stored as a whole KeyValuePair<Guid, string> and is split back
                // into panel GUID and panel name.
                var keyValuePair = (KeyValuePair<Guid, string>)info.GetValue("keyValuePair_" + i, typeof(KeyValuePair<Guid, string>));
                AssociatedDockingPanels.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }

        #endregion

        #region Properitys

        #endregion
        
        #region Methods

        #region Serialization

        /// <summary>
        /// Returns the serialization information for the Treenode
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Binäres serialisieren
            info.AddValue("text", (this.Text));
            // Writes the exact key set the serialization constructor reads. A key added on only
            // one side either throws on load or is silently lost.
            info.AddValue("tag", Tag);
            info.AddValue("imageIndex", ImageIndex);
            info.AddValue("selectedImageIndex", SelectedImageIndex);

            info.AddValue("dataBaseGUID", DataBaseGUID);
            info.AddValue("guidName", GuidName);
            info.AddValue("makeDate", MakeDate);
            info.AddValue("changeDate", ChangeDate);
            info.AddValue("Project_ID", Project_ID);
            info.AddValue("htmlFileName", HTMLFileName);

            // The query is saved as finished text rather than rebuilt on load.
            info.AddValue("sqlQuery", SqlQuery);

            info.AddValue("canContextMenuNew", CanContextMenuNew);
            info.AddValue("canContextMenuImport", CanContextMenuImport);
            info.AddValue("canContextMenuDelete", CanContextMenuDelete);
            // This key exists only in this class's stream, so its stream carries one more flag
            // than the other node classes.
            info.AddValue("canContextChangeProject", CanContextChangeProject);
            info.AddValue("canContextMenuCopy", CanContextMenuCopy);
            info.AddValue("canContextMenuPaste", CanContextMenuPaste);
            info.AddValue("canContextMenuCopyParameters", CanContextMenuCopyParameters);
            info.AddValue("canContextMenuPasteParameters", CanContextMenuPasteParameters);
            // Saved as "canContextMenuCreateDatasheet", and the constructor has to keep reading
            // that same key.
            info.AddValue("canContextMenuCreateDatasheet", CanContextMenuSaveDatasheet);
            info.AddValue("canContextMenuExportData", CanContextMenuExportData);
            info.AddValue("canContextMenuExportXML", CanContextMenuExportXML);
            info.AddValue("canContextMenuInsertDB", CanContextMenuInsertDB);
            info.AddValue("canContextMenuRename", CanContextMenuRename);
            info.AddValue("canContextMenuPrint", CanContextMenuPrint);
            info.AddValue("canContextMenuPageSetup", CanContextMenuPageSetup);
            info.AddValue("canContextMenuPrintPreview", CanContextMenuPrintPreview);
            info.AddValue("canContextMenuPropertys", CanContextMenuPropertys);
            info.AddValue("currentType", CurrentType);
            info.AddValue("dataBaseTable", DataBaseTable);
            info.AddValue("orderObject", OrderObject);
            int index = 0;
            // The count is written before the pairs so the reader knows how many indexed keys to
            // fetch.
            info.AddValue("associatedDockingPanelsCount", AssociatedDockingPanels.Count);
            foreach (KeyValuePair<Guid, string> keyValuePair in AssociatedDockingPanels)
            {
                // index++ yields consecutive suffixes 0, 1, … in the collection's enumeration
                // order, which are the same suffixes the reader's loop asks for.
                info.AddValue("keyValuePair_" + index++, keyValuePair);
            }
        }

        #endregion
        
        #endregion
    }
}
