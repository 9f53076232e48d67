/*
 * Builds a tree node of the MeasuringStart kind that has no database table, key column or query,
 * and whose context menu offers creating and pasting instead of the copy, rename, delete and
 * export entries of the module nodes. The parameterless constructor sets these defaults, icon 1
 * and a single docking panel. The text and GUID constructors chain to it and then replace the
 * label and GUID. GetObjectData and the protected constructor write and read a matching set of
 * named entries, so the node round-trips with the same key layout as the module nodes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst.TreeNodes
{
    /// <summary>
    /// Treenode for the measuring object
    /// </summary>
    [Serializable()]
    internal class MeasuringTreeNode : BaseTreeNode, ISerializable
    {
        // Methods
        #region Contructors

        /// <summary>
        /// Standard constructor typ -2
        /// </summary>
        public MeasuringTreeNode()
        {
            // The kind is restored from "currentType" on deserialization rather than set here.
            CurrentType = enumTreeNodeTypes.MeasuringStart;

            // Default label, which the string constructors replace.
            Text = "new Measurements";
            // The order column, table and key names are left empty, so no record selection is tied
            // to this node.
            OrderObject = "";
            DataBaseTable = "";
            GuidName = "";

            // Left empty rather than concatenated. With the empty names, the pattern the module
            // nodes use would give SELECT * FROM  WHERE [].[] = '…' ORDER BY [].[].
            SqlQuery = "";

            // Add contextmenuitems 

            CanContextMenuNew = true;
            CanContextMenuPaste = true;
            CanContextMenuPasteParameters = true;
            // The same index for normal and selected state keeps the icon unchanged on selection.
            ImageIndex = 1;
            SelectedImageIndex = 1;

            // Registers only one panel, unlike the module nodes, which also add the metadata
            // panel.
            AssociatedDockingPanels.Add(new System.Guid("{6843FA02-8CFE-4390-9D4D-01704073B731}"), "MeasuringPanel");
        }

        /// <summary>
        /// constructor typ -2 with string
        /// </summary>
        /// <param name="text"></param>
        public MeasuringTreeNode(string text) : this()
        {
            // Runs after this(), so only the label differs from the defaults.
            Text = text;
        }

        /// <summary>
        /// constructor typ -2 with string
        /// </summary>
        /// <param name="text"></param>
        /// <param name="guid"></param>
        public MeasuringTreeNode(string text, Guid guid) : this()
        {
            // The label and GUID are set after this() has applied flags, icon and panel. The GUID
            // is still serialized even though no query here uses it.
            Text = text;
            DataBaseGUID = guid;
        }

        /// <summary>
        /// constructor typ -2 with serilalisation info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected MeasuringTreeNode(SerializationInfo info, StreamingContext context)
        {
            // Binäres deserialisieren
            this.Text = (string)info.GetValue("text", typeof(string));
            // This constructor does not call this(), so all state comes from the stream, and a key
            // missing from it makes GetValue throw a SerializationException.
            this.Tag = info.GetValue("tag", typeof(object));
            this.ImageIndex = (int)info.GetValue("imageIndex", typeof(int));
            this.SelectedImageIndex = (int)info.GetValue("selectedImageIndex", typeof(int));

            // The empty names and empty query stored from a default node come back as empty
            // strings.
            this.DataBaseGUID = (Guid)info.GetValue("dataBaseGUID", typeof(Guid));
            this.GuidName = (string)info.GetValue("guidName", typeof(string));

            this.MakeDate = (DateTime)info.GetValue("makeDate", typeof(DateTime));
            this.ChangeDate = (DateTime)info.GetValue("changeDate", typeof(DateTime));
            this.Project_ID = (int)info.GetValue("Project_ID", typeof(int));
            this.HTMLFileName = (string)info.GetValue("htmlFileName", typeof(string));

            // The query is read back as stored text.
            this.SqlQuery = (string)info.GetValue("sqlQuery", typeof(string));

            // The flags are read by key name, so only the keys, not the order of calls, must match
            // GetObjectData.
            this.CanContextMenuNew = (bool)info.GetValue("canContextMenuNew", typeof(bool));
            this.CanContextMenuImport = (bool)info.GetValue("canContextMenuImport", typeof(bool));
            this.CanContextMenuDelete = (bool)info.GetValue("canContextMenuDelete", typeof(bool));
            this.CanContextMenuCopy = (bool)info.GetValue("canContextMenuCopy", typeof(bool));
            this.CanContextMenuPaste = (bool)info.GetValue("canContextMenuPaste", typeof(bool));
            this.CanContextMenuCopyParameters = (bool)info.GetValue("canContextMenuCopyParameters", typeof(bool));
            this.CanContextMenuPasteParameters = (bool)info.GetValue("canContextMenuPasteParameters", typeof(bool));
            // The datasheet flag is stored under "canContextMenuCreateDatasheet".
            this.CanContextMenuSaveDatasheet = (bool)info.GetValue("canContextMenuCreateDatasheet", typeof(bool));
            this.CanContextMenuExportData = (bool)info.GetValue("canContextMenuExportData", typeof(bool));
            this.CanContextMenuExportXML = (bool)info.GetValue("canContextMenuExportXML", typeof(bool));
            this.CanContextMenuInsertDB = (bool)info.GetValue("canContextMenuInsertDB", typeof(bool));
            this.CanContextMenuRename = (bool)info.GetValue("canContextMenuRename", typeof(bool));
            this.CanContextMenuPrint = (bool)info.GetValue("canContextMenuPrint", typeof(bool));
            this.CanContextMenuPageSetup = (bool)info.GetValue("canContextMenuPageSetup", typeof(bool));
            this.CanContextMenuPrintPreview = (bool)info.GetValue("canContextMenuPrintPreview", typeof(bool));
            this.CanContextMenuPropertys = (bool)info.GetValue("canContextMenuPropertys", typeof(bool));
            // The stored kind replaces the class default.
            this.CurrentType = (enumTreeNodeTypes)info.GetValue("currentType", typeof(enumTreeNodeTypes));
            this.DataBaseTable = (string)info.GetValue("dataBaseTable", typeof(string));
            this.OrderObject = (string)info.GetValue("orderObject", typeof(string));
            // The count says how many indexed pairs follow; a node saved with its single default
            // panel stores 1, so only "keyValuePair_0" is read.
            int associatedDockingPanelsCount = (int)info.GetValue("associatedDockingPanelsCount", typeof(int));
            // Cleared first so only the stored pairs remain.
            AssociatedDockingPanels.Clear();
            for(int i = 0; i < associatedDockingPanelsCount; i++)
            {
                // Each entry is a whole KeyValuePair<Guid, string>, split into panel GUID and
                // name.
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
            // Writes the same keys the serialization constructor reads; a key added on one side
            // only breaks loading or loses the value.
            info.AddValue("tag", Tag);
            info.AddValue("imageIndex", ImageIndex);
            info.AddValue("selectedImageIndex", SelectedImageIndex);

            info.AddValue("dataBaseGUID", DataBaseGUID);
            info.AddValue("guidName", GuidName);
            info.AddValue("makeDate", MakeDate);
            info.AddValue("changeDate", ChangeDate);
            info.AddValue("Project_ID", Project_ID);
            info.AddValue("htmlFileName", HTMLFileName);

            // The empty query of a default node is written as-is.
            info.AddValue("sqlQuery", SqlQuery);

            info.AddValue("canContextMenuNew", CanContextMenuNew);
            info.AddValue("canContextMenuImport", CanContextMenuImport);
            info.AddValue("canContextMenuDelete", CanContextMenuDelete);
            info.AddValue("canContextMenuCopy", CanContextMenuCopy);
            info.AddValue("canContextMenuPaste", CanContextMenuPaste);
            info.AddValue("canContextMenuCopyParameters", CanContextMenuCopyParameters);
            info.AddValue("canContextMenuPasteParameters", CanContextMenuPasteParameters);
            // Saved under "canContextMenuCreateDatasheet" to match the reader.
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
            // Written before the pairs so the reader knows its loop bound.
            info.AddValue("associatedDockingPanelsCount", AssociatedDockingPanels.Count);
            foreach (KeyValuePair<Guid, string> keyValuePair in AssociatedDockingPanels)
            {
                // The post-increment produces suffixes 0, 1, … in enumeration order, as the reader
                // expects.
                info.AddValue("keyValuePair_" + index++, keyValuePair);
            }
        }

        #endregion
        
        #endregion
    }
}
