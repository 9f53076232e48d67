/*
 * Holds one named date value for a license category and serializes it by hand: GetObjectData
 * writes a version tag, the name and the value, and the protected constructor reads them back
 * under the same keys.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace RaldeVel.Ram.Licensing
{
    [Serializable]
    public class LicenseItem : ISerializable
    {
        private string name;
        private DateTime value;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public DateTime Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Defaults to a fixed category name and the current local time.
        /// </summary>
        public LicenseItem()
        {
            name = "licenseCategory";
            value = DateTime.Now;
        }

        #region Serialization

        protected LicenseItem(SerializationInfo info, StreamingContext context )
        {
            string classVersion = (string) info.GetValue("classVersion", typeof(System.String));
            name = (string) info.GetValue("name", typeof(System.String));
            value = (DateTime)info.GetValue("value", typeof(System.DateTime));
        }

        /// <summary>
        /// Callers must hold serialization formatter permission before the fields are written out.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("classVersion", "1.0");
            info.AddValue("name", name);
            info.AddValue("value", value);
        }

        #endregion
    }
}
