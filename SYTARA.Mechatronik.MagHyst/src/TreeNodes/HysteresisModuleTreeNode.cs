/*
 * Builds a tree node for one record set in the HysteresisModule table, chosen by GUID and sorted
 * by the Display column, with copy, rename, delete, export and database-insert entries in its
 * context menu. The parameterless constructor fixes the node kind, the table and column names, the
 * query, the menu flags, an enum-based icon and two docking panels. The text and GUID constructors
 * run it first and then overwrite the label and GUID. Serialization writes and reads a matching
 * set of named entries, so a key changed on one side has to change on the other.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst.TreeNodes
{
    /// <summary>
    /// Treenode for the HysteresisModuleobject
    /// </summary>
    [Serializable()]
    internal class HysteresisModuleTreeNode : BaseTreeNode, ISerializable
    {
        // Methods
        #region Contructors

        /// <summary>
        /// Standard constructor typ -4
        /// </summary>
        public HysteresisModuleTreeNode()
        {
            // Deserialized nodes do not run this constructor; their kind comes from the stored
            // "currentType" entry.
            CurrentType = enumTreeNodeTypes.HysteresisModule;

            // Default label, which the string constructors replace.
            Text = "new HysteresisModule";
            // The order column, table and key column feed the query string below, so they must be
            // assigned first.
            OrderObject = "Display";
            DataBaseTable = "HysteresisModule";
            GuidName = "HysteresisModuleGUID";

            // For this node the text is SELECT * FROM HysteresisModule WHERE
            // [HysteresisModule].[HysteresisModuleGUID] = '<guid text>' ORDER BY
            // [HysteresisModule].[Display], with the GUID taken from DataBaseGUID as it stands
            // when this line runs.
            SqlQuery = "SELECT * FROM " + DataBaseTable + " WHERE [" + DataBaseTable + "].[" + GuidName + "] = '" + DataBaseGUID.ToString() + "' ORDER BY [" + DataBaseTable + "].[" + OrderObject + "]";

            // Add contextmenuitems 
            CanContextMenuCopyParameters = true;
            // Unlike the database step-response node, this one enables database insert but no
            // print, datasheet or project-change entries. Flags not set keep the base class value.
            CanContextMenuExportData = true;
            CanContextMenuExportXML = true;
            CanContextMenuCopy = true;
            CanContextMenuRename = true;
            CanContextMenuDelete = true;
            CanContextMenuInsertDB = true;
            // The icon index comes from the image-list enum rather than a literal and is cast to
            // int because ImageIndex is an int.
            ImageIndex = (int)enumTreeNodeImageIndexList.HysteresisModule;
            SelectedImageIndex = (int)enumTreeNodeImageIndexList.HysteresisModule;

            // Panel keys are fixed GUIDs; a restored node gets its panels from the stream instead
            // of from these lines.
            AssociatedDockingPanels.Add(new Guid("{CB6A4022-FEC9-46a4-942B-4FD30BADDFA9}"), "HysteresisModulePanel");
            // The same GUID and name as the metadata panel entry of the step-response module
            // nodes.
            AssociatedDockingPanels.Add(new Guid("{F500783D-1452-4cda-9CFE-C48A42D7432B}"), "MetaDataPanel");
        }


        /// <summary>
        /// constructor typ -4 with string
        /// </summary>
        /// <param name="text"></param>
        public HysteresisModuleTreeNode(string text) : this()
        {
            // Chained after this(), so only the label differs from the defaults.
            Text = text;
        }

        /// <summary>
        /// constructor typ -4 with string
        /// </summary>
        /// <param name="text"></param>
        /// <param name="guid"></param>
        public HysteresisModuleTreeNode(string text, Guid guid) : this()
        {
            // Chained after this(): the label and GUID replace the defaults while flags, icon and
            // panels from this() remain.
            Text = text;
            this.DataBaseGUID = guid;
        }

        /// <summary>
        /// constructor typ -4 with serilalisation info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected HysteresisModuleTreeNode(SerializationInfo info, StreamingContext context)
        {
            // Binäres deserialisieren
            this.Text = (string)info.GetValue("text", typeof(string));
            // This constructor does not call this(), so nothing from the default constructor
            // applies. Every key read here must have been written by GetObjectData, or GetValue
            // throws a SerializationException.
            this.Tag = info.GetValue("tag", typeof(object));
            this.ImageIndex = (int)info.GetValue("imageIndex", typeof(int));
            this.SelectedImageIndex = (int)info.GetValue("selectedImageIndex", typeof(int));

            // The GUID and key column name are restored as stored; the query is not recomputed
            // from them.
            this.DataBaseGUID = (Guid)info.GetValue("dataBaseGUID", typeof(Guid));
            this.GuidName = (string)info.GetValue("guidName", typeof(string));

            this.MakeDate = (DateTime)info.GetValue("makeDate", typeof(DateTime));
            this.ChangeDate = (DateTime)info.GetValue("changeDate", typeof(DateTime));
            this.Project_ID = (int)info.GetValue("Project_ID", typeof(int));
            this.HTMLFileName = (string)info.GetValue("htmlFileName", typeof(string));

            // The stored query text reflects the GUID and table at save time.
            this.SqlQuery = (string)info.GetValue("sqlQuery", typeof(string));

            // The flags are matched by key name, so the order of these reads does not need to
            // follow the write order.
            this.CanContextMenuNew = (bool)info.GetValue("canContextMenuNew", typeof(bool));
            this.CanContextMenuImport = (bool)info.GetValue("canContextMenuImport", typeof(bool));
            this.CanContextMenuDelete = (bool)info.GetValue("canContextMenuDelete", typeof(bool));
            this.CanContextMenuCopy = (bool)info.GetValue("canContextMenuCopy", typeof(bool));
            this.CanContextMenuPaste = (bool)info.GetValue("canContextMenuPaste", typeof(bool));
            this.CanContextMenuCopyParameters = (bool)info.GetValue("canContextMenuCopyParameters", typeof(bool));
            this.CanContextMenuPasteParameters = (bool)info.GetValue("canContextMenuPasteParameters", typeof(bool));
            // The datasheet flag lives under "canContextMenuCreateDatasheet" in the stream.
            this.CanContextMenuSaveDatasheet = (bool)info.GetValue("canContextMenuCreateDatasheet", typeof(bool));
            this.CanContextMenuExportData = (bool)info.GetValue("canContextMenuExportData", typeof(bool));
            this.CanContextMenuExportXML = (bool)info.GetValue("canContextMenuExportXML", typeof(bool));
            this.CanContextMenuInsertDB = (bool)info.GetValue("canContextMenuInsertDB", typeof(bool));
            this.CanContextMenuRename = (bool)info.GetValue("canContextMenuRename", typeof(bool));
            this.CanContextMenuPrint = (bool)info.GetValue("canContextMenuPrint", typeof(bool));
            this.CanContextMenuPageSetup = (bool)info.GetValue("canContextMenuPageSetup", typeof(bool));
            this.CanContextMenuPrintPreview = (bool)info.GetValue("canContextMenuPrintPreview", typeof(bool));
            this.CanContextMenuPropertys = (bool)info.GetValue("canContextMenuPropertys", typeof(bool));
            // The stored kind overrides the class default for a restored node.
            this.CurrentType = (enumTreeNodeTypes)info.GetValue("currentType", typeof(enumTreeNodeTypes));
            this.DataBaseTable = (string)info.GetValue("dataBaseTable", typeof(string));
            this.OrderObject = (string)info.GetValue("orderObject", typeof(string));
            // The count tells the loop how many "keyValuePair_i" entries exist; for example, 2
            // means suffixes 0 and 1.
            int associatedDockingPanelsCount = (int)info.GetValue("associatedDockingPanelsCount", typeof(int));
            // Emptied first so only the serialized panel pairs are present afterwards.
            AssociatedDockingPanels.Clear();
            for(int i = 0; i < associatedDockingPanelsCount; i++)
            {
                // Each entry holds a whole KeyValuePair<Guid, string>, which is split into panel
                // GUID and name.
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
            // The keys written here must be exactly those the serialization constructor reads.
            // This class writes no "canContextChangeProject" entry.
            info.AddValue("tag", Tag);
            info.AddValue("imageIndex", ImageIndex);
            info.AddValue("selectedImageIndex", SelectedImageIndex);

            info.AddValue("dataBaseGUID", DataBaseGUID);
            info.AddValue("guidName", GuidName);
            info.AddValue("makeDate", MakeDate);
            info.AddValue("changeDate", ChangeDate);
            info.AddValue("Project_ID", Project_ID);
            info.AddValue("htmlFileName", HTMLFileName);

            // The query is stored as text and reloaded unchanged.
            info.AddValue("sqlQuery", SqlQuery);

            info.AddValue("canContextMenuNew", CanContextMenuNew);
            info.AddValue("canContextMenuImport", CanContextMenuImport);
            info.AddValue("canContextMenuDelete", CanContextMenuDelete);
            info.AddValue("canContextMenuCopy", CanContextMenuCopy);
            info.AddValue("canContextMenuPaste", CanContextMenuPaste);
            info.AddValue("canContextMenuCopyParameters", CanContextMenuCopyParameters);
            info.AddValue("canContextMenuPasteParameters", CanContextMenuPasteParameters);
            // The datasheet flag is saved under "canContextMenuCreateDatasheet", the key the
            // constructor expects.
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
            // Written before the pairs so the reader knows how far to loop.
            info.AddValue("associatedDockingPanelsCount", AssociatedDockingPanels.Count);
            foreach (KeyValuePair<Guid, string> keyValuePair in AssociatedDockingPanels)
            {
                // The post-increment numbers the entries 0, 1, … in enumeration order, matching
                // the reader's indices.
                info.AddValue("keyValuePair_" + index++, keyValuePair);
            }
        }

        #endregion
        
        #endregion
    }
}
