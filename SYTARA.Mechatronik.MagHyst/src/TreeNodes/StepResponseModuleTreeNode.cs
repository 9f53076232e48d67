/*
 * Builds a tree node for one record set in the StepResponseModule table, chosen by GUID and sorted
 * by the Display column, with copy, rename, delete, export, database-insert and calculation
 * entries. Its icon depends on a flag read from the main form at construction time. The
 * parameterless constructor fixes kind, table, query, flags, icon and two docking panels, and the
 * text and GUID constructors chain to it before replacing the label and GUID. GetObjectData and
 * the protected constructor share one set of string keys, so each entry written must be read under
 * the same name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using System.Runtime.Serialization;
using SYTARA.Mechatronik.Interfaces;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst.TreeNodes
{
    /// <summary>
    /// Treenode for the StepResponseModuleobject
    /// </summary>
    [Serializable()]
    internal class StepResponseModuleTreeNode : BaseTreeNode, ISerializable
    {
        // Methods
        #region Contructors

        /// <summary>
        /// Standard constructor typ -5
        /// </summary>
        public StepResponseModuleTreeNode()
        {
            // Restored nodes take their kind from "currentType" instead of this line.
            CurrentType = enumTreeNodeTypes.StepResponseModule;

            // Default label, which the string constructors overwrite.
            Text = "new StepResponseModule";
            // The order column, table and key column must be set before the query concatenation
            // below.
            OrderObject = "Display";
            DataBaseTable = "StepResponseModule";
            GuidName = "StepResponseModuleGUID";

            // For this node: SELECT * FROM StepResponseModule WHERE
            // [StepResponseModule].[StepResponseModuleGUID] = '<guid text>' ORDER BY
            // [StepResponseModule].[Display], with the GUID text from DataBaseGUID as it stands
            // here. This is the same table as the database step-response node.
            SqlQuery = "SELECT * FROM " + DataBaseTable + " WHERE [" + DataBaseTable + "].[" + GuidName + "] = '" + DataBaseGUID.ToString() + "' ORDER BY [" + DataBaseTable + "].[" + OrderObject + "]";

            // Add contextmenuitems 
            CanContextMenuCopyParameters = true;
            // Unlike the database step-response node, this one enables database insert but not
            // print, datasheet or project change. Unset flags keep the base class value.
            CanContextMenuExportData = true;
            CanContextMenuExportXML = true;
            CanContextMenuCopy = true;
            CanContextMenuRename = true;
            CanContextMenuDelete = true;
            CanContextMenuInsertDB = true;
            // CanContextMenuCalcR is not among the values GetObjectData writes, so it is not
            // restored from a stream.
            CanContextMenuCalcR = true;
            // ObjectFactory must return a MainForm here; otherwise the as cast yields null and the
            // member access throws. If stepResponseModule.seriesUsed is true the icon is 14,
            // otherwise 13, and the choice is made once, at construction.
            ImageIndex = (ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm).stepResponseModule.seriesUsed ? 14 : 13;
            // Copies the chosen index so the selected icon matches the normal one.
            SelectedImageIndex = ImageIndex;

            // Panel keys are fixed GUIDs; on deserialization the panels come from the stream
            // instead.
            AssociatedDockingPanels.Add(new Guid("{7D871D46-27AC-4b61-A5AB-432083884C68}"), "StepResponseModulePanel");
            // The same GUID and name as the metadata entry of the other module nodes.
            AssociatedDockingPanels.Add(new Guid("{F500783D-1452-4cda-9CFE-C48A42D7432B}"), "MetaDataPanel");
        }


        /// <summary>
        /// constructor typ -5 with string
        /// </summary>
        /// <param name="text"></param>
        public StepResponseModuleTreeNode(string text) : this()
        {
            // Runs after this(), so icon, flags and panels stay as set there.
            Text = text;
        }

        /// <summary>
        /// constructor typ -5 with string
        /// </summary>
        /// <param name="text"></param>
        /// <param name="guid"></param>
        public StepResponseModuleTreeNode(string text, Guid guid) : this()
        {
            // Runs after this(): the label and GUID set here replace the defaults.
            Text = text;
            DataBaseGUID = guid;
        }

        /// <summary>
        /// constructor typ -5 with serilalisation info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected StepResponseModuleTreeNode(SerializationInfo info, StreamingContext context)
        {
            // Binäres deserialisieren
            this.Text = (string)info.GetValue("text", typeof(string));
            // This constructor does not chain to this(), so MainForm is not consulted and the icon
            // comes from the stored "imageIndex". A missing key makes GetValue throw a
            // SerializationException.
            this.Tag = info.GetValue("tag", typeof(object));
            this.ImageIndex = (int)info.GetValue("imageIndex", typeof(int));
            this.SelectedImageIndex = (int)info.GetValue("selectedImageIndex", typeof(int));

            // The GUID and key column name are restored independently; the query is not rebuilt
            // from them.
            this.DataBaseGUID = (Guid)info.GetValue("dataBaseGUID", typeof(Guid));
            this.GuidName = (string)info.GetValue("guidName", typeof(string));

            this.MakeDate = (DateTime)info.GetValue("makeDate", typeof(DateTime));
            this.ChangeDate = (DateTime)info.GetValue("changeDate", typeof(DateTime));
            this.Project_ID = (int)info.GetValue("Project_ID", typeof(int));
            this.HTMLFileName = (string)info.GetValue("htmlFileName", typeof(string));

            // The query text is taken as stored at save time.
            this.SqlQuery = (string)info.GetValue("sqlQuery", typeof(string));

            // The flags are matched by key name, not by position.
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
            // The stored kind overrides the class default.
            this.CurrentType = (enumTreeNodeTypes)info.GetValue("currentType", typeof(enumTreeNodeTypes));
            this.DataBaseTable = (string)info.GetValue("dataBaseTable", typeof(string));
            this.OrderObject = (string)info.GetValue("orderObject", typeof(string));
            // The count bounds the loop; for example, 2 reads "keyValuePair_0" and
            // "keyValuePair_1".
            int associatedDockingPanelsCount = (int)info.GetValue("associatedDockingPanelsCount", typeof(int));
            // Emptied first so only the serialized pairs remain.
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
            // The key set written here must equal the one the serialization constructor reads.
            // This class writes no "canContextChangeProject" entry.
            info.AddValue("tag", Tag);
            // The current icon index is saved, so a restored node keeps the 13 or 14 chosen when
            // it was built.
            info.AddValue("imageIndex", ImageIndex);
            info.AddValue("selectedImageIndex", SelectedImageIndex);

            info.AddValue("dataBaseGUID", DataBaseGUID);
            info.AddValue("guidName", GuidName);
            info.AddValue("makeDate", MakeDate);
            info.AddValue("changeDate", ChangeDate);
            info.AddValue("Project_ID", Project_ID);
            info.AddValue("htmlFileName", HTMLFileName);

            // The query is stored as finished text.
            info.AddValue("sqlQuery", SqlQuery);
            
            info.AddValue("canContextMenuNew", CanContextMenuNew);
            info.AddValue("canContextMenuImport", CanContextMenuImport);
            info.AddValue("canContextMenuDelete", CanContextMenuDelete);
            info.AddValue("canContextMenuCopy", CanContextMenuCopy);
            info.AddValue("canContextMenuPaste", CanContextMenuPaste);
            info.AddValue("canContextMenuCopyParameters", CanContextMenuCopyParameters);
            info.AddValue("canContextMenuPasteParameters", CanContextMenuPasteParameters);
            // Saved as "canContextMenuCreateDatasheet", the key the reader uses.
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
            // Written before the pairs so the reader knows how many indexed keys to fetch.
            info.AddValue("associatedDockingPanelsCount", AssociatedDockingPanels.Count);
            foreach (KeyValuePair<Guid, string> keyValuePair in AssociatedDockingPanels)
            {
                // index++ numbers the pairs 0, 1, … in enumeration order, matching the reader's
                // loop.
                info.AddValue("keyValuePair_" + index++, keyValuePair);
            }
        }

        #endregion
        
        #endregion
    }
}
