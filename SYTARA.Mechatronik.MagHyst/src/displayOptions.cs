/*
 * Supplies culture-dependent category, display-name and description text, the attribute kinds a
 * Windows Forms property grid reads for each property. Each of the three attribute classes fills
 * an English and a German Hashtable in its constructor and stores the label it was given. It looks
 * that label up only when its text is read, through its own getLocalString. That method checks
 * Application.CurrentCulture.Name: only the exact name "de-DE" selects the German table, and every
 * other name, including "de-AT" or "en-US", falls back to English. A label missing from the chosen
 * table makes the indexer return null, so the ToString call throws NullReferenceException.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Collections;

namespace SYTARA.Mechatronik.MagHyst
{
    public class CategoryLocalizedAttribute : CategoryAttribute
    {
        /// <summary>
        /// Lookup key given to the constructor; for this class it must be "String1", the only key
        /// added to both tables.
        /// </summary>
        private readonly string m_ResourceName;
        private readonly Hashtable hashstrings_en = new Hashtable();
        private readonly Hashtable hashstrings_de = new Hashtable();

        /// <summary>
        /// Every instance builds its own pair of tables, so each use of the attribute on a property
        /// repeats this setup.
        /// </summary>
        public CategoryLocalizedAttribute(string resourceName)
        {
            m_ResourceName = resourceName;
            hashstrings_en.Add("String1", "Options");

            hashstrings_de.Add("String1", "Darstellungsoptionen");
        }

        /// <summary>
        /// The base CategoryAttribute calls this when its Category text is first read; the value
        /// argument is ignored and the stored label is looked up instead.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return getLocalString(m_ResourceName);
        }

        public string getLocalString(string label)
        {
            string localString;

            // Example: with label "String1", a culture named "de-DE" yields
            // "Darstellungsoptionen", while "en-GB" or "de-CH" yields "Options".
            String currenLocale = Application.CurrentCulture.Name;
            switch (currenLocale)
            {
                case "de-DE":
                    {
                        localString = hashstrings_de[label].ToString();
                    }
                    break;
                default:
                    {
                        localString = hashstrings_en[label].ToString();
                    }
                    break;
            }
            return localString;
        }
    }  
    
    /// <summary>
    /// Keys are even-numbered, String4 to String20, and each pairs with the next odd key used by
    /// DescriptionLocalizedAttribute, e.g. String4 "Mean Value" with String5 on averaging.
    /// </summary>
    public class DisplayNameLocalizedAttribute : DisplayNameAttribute
    {
        private readonly string m_ResourceName;
        private readonly Hashtable hashstrings_en = new Hashtable();
        private readonly Hashtable hashstrings_de = new Hashtable();

        public DisplayNameLocalizedAttribute(string resourceName)
        {
            m_ResourceName = resourceName;
            hashstrings_en.Add("String4", "Mean Value");
            hashstrings_en.Add("String6", "Mean Value Points");
            hashstrings_en.Add("String8", "Close Characteristics");
            hashstrings_en.Add("String10", "Center Characteristics");
            hashstrings_en.Add("String12", "Remove Peaks");
            hashstrings_en.Add("String14", "Data Reduction");
            hashstrings_en.Add("String16", "Data Reduction Tolerance");
            hashstrings_en.Add("String18", "Filter Characteristics");
            hashstrings_en.Add("String20", "Filter Characteristics Type");


            hashstrings_de.Add("String4", "Mittelwert");
            hashstrings_de.Add("String6", "Mittelwert Punkte");
            hashstrings_de.Add("String8", "Kennlinie schließen");
            hashstrings_de.Add("String10", "Kennlinie zentrieren");
            hashstrings_de.Add("String12", "Spitzen entfernen");
            hashstrings_de.Add("String14", "Datenreduktion");
            hashstrings_de.Add("String16", "Datenreduktion Toleranz");
            hashstrings_de.Add("String18", "Kennlinie filtern");
            hashstrings_de.Add("String20", "Art des Kennlinienfilter");


        }
        /// <summary>
        /// Recomputed on every read, so the text follows the culture current at read time rather
        /// than at construction.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return getLocalString(m_ResourceName);
            }
        }

        public string getLocalString(string label)
        {
            string localString;

            String currenLocale = Application.CurrentCulture.Name;
            switch (currenLocale)
            {
                case "de-DE":
                    {
                        // With label "String16" and culture "de-DE" this gives "Datenreduktion
                        // Toleranz"; a key outside String4 to String20 throws here or in the
                        // default branch.
                        localString = hashstrings_de[label].ToString();
                    }
                    break;
                default:
                    {
                        localString = hashstrings_en[label].ToString();
                    }
                    break;
            }
            return localString;
        }
    }

    /// <summary>
    /// Keys are odd-numbered, String5 to String21, matching the display names one key lower.
    /// </summary>
    public class DescriptionLocalizedAttribute : DescriptionAttribute
    {
        private readonly string m_ResourceName;
        private readonly Hashtable hashstrings_en = new Hashtable();
        private readonly Hashtable hashstrings_de = new Hashtable();

        public DescriptionLocalizedAttribute(string resourceName)
        {
            hashstrings_en.Add("String5", "Active/deactivate averaging.");
            hashstrings_en.Add("String7", "Averaging uses two times the number of points entered.");
            hashstrings_en.Add("String9", "Activate/deactivate closing of hysteresis curves. This setting is applied to all hysteresis curves.");
            hashstrings_en.Add("String11", "Activate/deactive centering for hysteresis curves. This setting is applied to all hysteresis curves.");
            hashstrings_en.Add("String13", "Activate/deactivate removal of peaks.");
            hashstrings_en.Add("String15", "Activate/deactivate data reduction.");
            hashstrings_en.Add("String17", "Fault tolerance for data reduction in percent.");
            hashstrings_en.Add("String19", "Activate/deactive filtering for B(H) curves.");
            hashstrings_en.Add("String21", "Set type for B(H) curve filtering.");


            hashstrings_de.Add("String5", "Mittelwertbildung aktivieren/deaktivieren.");
            hashstrings_de.Add("String7", "Der Mittelwert wird aus der doppelten der eingegebenen Punktanzahl gebildet.");
            hashstrings_de.Add("String9", "Kennlinie schließen aktivieren/deaktivieren. Die Einstellung wird global auf alle Psi(I)- und B(H)-Kurven angewandt.");
            hashstrings_de.Add("String11", "Kennlinie zentrieren aktivieren/deaktivieren. Die Einstellung wird global auf alle Psi(I)- und B(H)-Kurven angewandt.");
            hashstrings_de.Add("String13", "Spitzen entfernen aktivieren/deaktivieren.");
            hashstrings_de.Add("String15", "Datenreduktion aktivieren/deaktivieren.");
            hashstrings_de.Add("String17", "Fehlertoleranz in %.");
            hashstrings_de.Add("String19", "Kennlinie filtern aktivieren/deaktivieren.");
            hashstrings_de.Add("String21", "Art der Kennlinienfilterung setzen.");

            // Assigned after the tables are filled; the order has no effect because nothing in the
            // constructor reads it.
            m_ResourceName = resourceName;
        }
        /// <summary>
        /// Like DisplayName above, each read repeats the lookup under the culture current at that
        /// moment.
        /// </summary>
        public override string Description
        {
            get
            {
                return getLocalString(m_ResourceName);
            }
        }

        public string getLocalString(string label)
        {
            string localString;

            String currenLocale = Application.CurrentCulture.Name;
            switch (currenLocale)
            {
                case "de-DE":
                    {
                        // Example: label "String17" gives "Fehlertoleranz in %." under "de-DE" and
                        // "Fault tolerance for data reduction in percent." under any other
                        // culture.
                        localString = hashstrings_de[label].ToString();
                    }
                    break;
                default:
                    {
                        localString = hashstrings_en[label].ToString();
                    }
                    break;
            }
            return localString;
        }
    }
}
