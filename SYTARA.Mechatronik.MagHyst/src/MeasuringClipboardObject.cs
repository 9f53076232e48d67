/*
 * Bundles the data of a measurement for the clipboard: the tree node it came from, its child
 * nodes, the module, characteristic, common-info and meta datasets, and one table per chart. The
 * public constructor and the setters only store references, so a holder shares the same DataSet
 * and list instances as the caller. GetObjectData writes every field under a fixed key plus a
 * version entry, and the protected constructor reads the same keys back in. The two key sets must
 * stay identical, or deserialization fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using SYTARA.Mechatronik.MagHyst.TreeNodes;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// The MagHyst custom data type to group all datasets returned from the MagHyst database.
    /// </summary>
    [Serializable()]
    public class MeasuringClipboardObject : ISerializable
    {
        /// <summary>
        /// Node the copy was taken from; it is serialized with this object, so its whole object
        /// graph travels too.
        /// </summary>
        private BaseTreeNode sourceTreeNode;

        /// <summary>
        /// Child nodes copied together with the source node; the list is stored as given, null
        /// included.
        /// </summary>
        private List<BaseTreeNode> childTreeNodes;

        private DataSet moduleDataSet;

        //The list of datatables of all charts.
        private List<DataTable> chartsTable = new List<DataTable>(4);

        //The Datatable generated out of the combined moduleDataSet of the preceeding measurements.
        private DataSet characteristicDataSet;

        //The project_name and all charakteristic name.
        private DataSet commonInfoDataSet;

        //individual datasets
        private DataSet metaDataSet;

        //constructors
        public MeasuringClipboardObject(BaseTreeNode sourceTreeNode, List<BaseTreeNode> childTreeNodes, DataSet moduleDataSet, DataSet characteristicDataSet, DataSet commonInfoDataSet, List<DataTable> chartsTable, DataSet metaDataSet)
        {
            this.sourceTreeNode = sourceTreeNode;
            this.childTreeNodes = childTreeNodes;
            this.moduleDataSet = moduleDataSet;
            this.characteristicDataSet = characteristicDataSet;
            this.commonInfoDataSet = commonInfoDataSet;
            this.metaDataSet = metaDataSet;
            // Replaces the four-slot list from the field initializer, so ChartsTable ends up as
            // exactly the caller's list, or null if null was passed.
            this.chartsTable = chartsTable;
        }

        //properties
        public BaseTreeNode SourceTreeNode
        {
            get{ return this.sourceTreeNode; }
            set{ this.sourceTreeNode = value; }
        }

        public List<BaseTreeNode> ChildTreeNodes
        {
            get{ return this.childTreeNodes; }
            set { this.childTreeNodes = value; }
        }

        public DataSet ModuleDataSet
        {
            get{ return this.moduleDataSet; }
            set{ this.moduleDataSet = value; }
        }

        public DataSet CharacteristicDataSet
        {
            get { return this.characteristicDataSet; }
            set { this.characteristicDataSet = value; }
        }

        public DataSet CommonInfoDataSet
        {
            get { return this.commonInfoDataSet; }
            set { this.commonInfoDataSet = value; }
        }

        public DataSet MetaDataSet
        {
            get { return this.metaDataSet; }
            set { this.metaDataSet = value; }
        }

        public List<DataTable> ChartsTable
        {
            get { return this.chartsTable; }
            set { this.chartsTable = value; }
        }

        //Deserialization constructor. It is called 
        //on deserialization.
        protected MeasuringClipboardObject(SerializationInfo info, StreamingContext context)
        {
            // Read first, so a stream lacking the version entry fails here with a
            // SerializationException; the fields below are read the same way whatever value it
            // holds.
            int version = (int)info.GetValue("version", typeof(int));

            sourceTreeNode = (BaseTreeNode)info.GetValue("sourceTreeNode", typeof(BaseTreeNode));
            childTreeNodes = (List<BaseTreeNode>)info.GetValue("childTreeNodes", typeof(List<BaseTreeNode>));
            moduleDataSet = (DataSet)info.GetValue("moduleDataSet", typeof(DataSet));
            characteristicDataSet = (DataSet)info.GetValue("characteristicDataSet", typeof(DataSet));
            commonInfoDataSet = (DataSet)info.GetValue("commonInfoDataSet", typeof(DataSet));
            metaDataSet = (DataSet)info.GetValue("metaDataSet", typeof(DataSet));
            // Each key mirrors a name written in GetObjectData; a missing key makes GetValue throw
            // rather than leave the field null.
            chartsTable = (List<DataTable>)info.GetValue("chartsTable", typeof(List<DataTable>));
        }

        //Implement this method to serialize data.
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", 1); //The version of this serializable Type. At a later time e.g. 2 one may add mor information here.

            //Serialize data.
            info.AddValue("sourceTreeNode", this.sourceTreeNode);
            // The formatter serializes referenced objects along with this one, so every tree node
            // type and each DataTable in chartsTable must itself be serializable.
            info.AddValue("childTreeNodes", this.childTreeNodes);
            info.AddValue("moduleDataSet", this.moduleDataSet);
            info.AddValue("characteristicDataSet", this.characteristicDataSet);
            info.AddValue("commonInfoDataSet", this.commonInfoDataSet);
            info.AddValue("metaDataSet", this.metaDataSet);
            info.AddValue("chartsTable", this.chartsTable);
        }
    }
}
