/*
 * Supplies a property-grid category name chosen by culture: CategoryAttribute asks
 * GetLocalizedString for its text, which looks up the name given to the constructor in a German or
 * English table.
 */
namespace SYTARA.Mechatronik.MagHyst.PM
{
    using System;
    using System.ComponentModel;
    using System.Resources;
    using System.Collections;

    public class CategoryLocalizedAttribute : CategoryAttribute
    {
        private readonly string m_ResourceName;

        readonly Hashtable hashstrings_en = new Hashtable();
        readonly Hashtable hashstrings_de = new Hashtable();
        public CategoryLocalizedAttribute(string resourceName)
        {
            this.m_ResourceName = resourceName;
        }

        /// <summary>
        /// The value argument is ignored; the key is always the stored resource name.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return getLocalString(m_ResourceName);
        }
        public String getLocalString(String label) //LoadString Lokale Sprache
        {
            String myLString;

            if (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
            {
                // A label with no table entry comes back unchanged, never null.
                myLString = (hashstrings_de[label] ?? label).ToString();
            }
            else
            {
                myLString = (hashstrings_en[label] ?? label).ToString();
            }

            return myLString;
        }
    }
}
