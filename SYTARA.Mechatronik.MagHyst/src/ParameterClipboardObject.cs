/*
 * Carries a parameter copy for the clipboard: the source tree node plus the module, common-info
 * and meta datasets, all held by reference. GetObjectData writes these four fields and a version
 * under fixed keys, and the protected constructor reads the same keys back, so the two must be
 * edited together.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using SYTARA.Mechatronik.MagHyst.TreeNodes;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// The MagHyst custom data type to group all datasets returned from the MagHyst database.
    /// </summary>
    [Serializable()]
    public class ParameterClipboardObject : ISerializable
    {
        /// <summary>
        /// Source node of the copy; it is serialized with this object, so its type and everything
        /// it references must be serializable.
        /// </summary>
        private BaseTreeNode sourceTreeNode;

        //individual datasets
        private DataSet moduleDataSet;

        private DataSet commonInfoDataSet;

        private DataSet metaDataSet;

        //constructors
        public ParameterClipboardObject(BaseTreeNode sourceTreeNode, DataSet moduleDataSet, DataSet commonInfoDataSet, DataSet metaDataSet)
        {
            // Only references are stored, so later changes to the caller's datasets show through
            // this object.
            this.sourceTreeNode = sourceTreeNode;
            this.moduleDataSet = moduleDataSet;
            this.commonInfoDataSet = commonInfoDataSet;
            this.metaDataSet = metaDataSet;
        }

        //properties
        public BaseTreeNode SourceTreeNode
        {
            get { return this.sourceTreeNode; }
            set { this.sourceTreeNode = value; }
        }

        public DataSet ModuleDataSet
        {
            get { return this.moduleDataSet; }
            set { this.moduleDataSet = value; }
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

        //Deserialization constructor. It is called 
        //on deserialization.
        protected ParameterClipboardObject(SerializationInfo info, StreamingContext context)
        {
            // A stream without the version entry fails here with a SerializationException; the
            // remaining reads do not depend on its value.
            int version = (int)info.GetValue("version", typeof(int));

            sourceTreeNode = (BaseTreeNode)info.GetValue("sourceTreeNode", typeof(BaseTreeNode));
            moduleDataSet = (DataSet)info.GetValue("moduleDataSet", typeof(DataSet));
            commonInfoDataSet = (DataSet)info.GetValue("commonInfoDataSet", typeof(DataSet));
            // Each key must match one written in GetObjectData, or GetValue throws.
            metaDataSet = (DataSet)info.GetValue("metaDataSet", typeof(DataSet));
        }

        //Implement this method to serialize data.
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", 1); //The version of this serializable Type. At a later time e.g. 2 one may add mor information here.

            //Serialize data.
            info.AddValue("sourceTreeNode", this.sourceTreeNode);
            info.AddValue("moduleDataSet", this.moduleDataSet);
            info.AddValue("commonInfoDataSet", this.commonInfoDataSet);
            info.AddValue("metaDataSet", this.metaDataSet);
        }
    }
}
