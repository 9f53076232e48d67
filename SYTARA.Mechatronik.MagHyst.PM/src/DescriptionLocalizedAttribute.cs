/*
 * Supplies a description text chosen by culture: each read of Description looks up the name given
 * to the constructor in a German or English table, rather than returning the base attribute's
 * text.
 */
namespace SYTARA.Mechatronik.MagHyst.PM
{
    using System;
    using System.ComponentModel;
    using System.Resources;
    using System.Collections;

    public class DescriptionLocalizedAttribute : DescriptionAttribute
    {
        private readonly string m_ResourceName;

        readonly Hashtable hashstrings_en = new Hashtable();
        readonly Hashtable hashstrings_de = new Hashtable();
        public DescriptionLocalizedAttribute(string resourceName) 
        {
            this.m_ResourceName = resourceName;
        }

        public override string Description
        {
             get
             {
                return getLocalString(m_ResourceName);
             }
         }
         public String getLocalString(String label) //LoadString Lokale Sprache
         {
             String myLString;

            // Only the exact culture name de-DE picks the German table; de-AT or de-CH use the
            // English one.
            if (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
            {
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
