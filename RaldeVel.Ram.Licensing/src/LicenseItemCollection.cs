/*
 * Stores LicenseItem values in order and serializes them by hand. GetObjectData writes a version
 * entry and then one entry per item, keyed "item1", "item2" and so on, and the protected
 * constructor reads them back in the same order.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Security.Permissions;

namespace RaldeVel.Ram.Licensing
{
    [Serializable]
    [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
    public class LicenseItemCollection : Collection<LicenseItem>, ISerializable
    {
        public LicenseItemCollection()
            : base()
        {

        }

        protected LicenseItemCollection(SerializationInfo info, StreamingContext context)
            : base()
        {
            string classVersion = (string)info.GetValue("classVersion", typeof(string));

            Items.Clear();

            // One serialized member is the version entry, so the loop stops at MemberCount - 1;
            // with 3 members it reads item1 and item2.
            for (int index = 1; index <= info.MemberCount - 1; index++)
            {
                Items.Add((LicenseItem)info.GetValue("item" + index.ToString(), typeof(LicenseItem)));
            }
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("classVersion", "1.0");

            // Keys start at 1 to match the numbering the constructor reads.
            int index = 1;

            foreach (LicenseItem iCurrentItem in Items)
            {
                info.AddValue("item" + index.ToString(), iCurrentItem);

                index++;
            }
        }
    }
}
