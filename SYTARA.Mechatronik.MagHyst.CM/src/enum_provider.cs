/*
 * Supplies localized text. Three property-grid attributes resolve their category, display name or
 * description from a key given to the constructor, choosing a German or English table by the
 * current culture and falling back to the key itself. myString reads CommunicationModule's
 * messages from the assembly's embedded resources.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.MagHyst.CM
{
    /// <summary>
    /// The attribute may be applied once to a property or class and is not inherited by derived
    /// classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property|AttributeTargets.Class,AllowMultiple=false,Inherited=false)]
    public class CategoryLocalizedAttribute : CategoryAttribute
    {
        private readonly string m_ResourceName;
        private readonly System.Collections.Hashtable hashstrings_en = new System.Collections.Hashtable();
        private readonly System.Collections.Hashtable hashstrings_de = new System.Collections.Hashtable();   
    
        public CategoryLocalizedAttribute(string resourceName)
        {
            m_ResourceName = resourceName;
        }

        /// <summary>
        /// The value passed in by CategoryAttribute is ignored; the key given to the constructor
        /// decides the text.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return getLocalString(m_ResourceName);
        }

        public  string getLocalString(string label) 
        {
            string str;
            
            // Only the exact culture name de-DE selects the German table; other German cultures
            // such as de-AT get the English one.
            if    (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
            {
                // Hashtable returns null for a missing key; the label itself is then shown.
                str = (hashstrings_de[label] ?? label).ToString();
            }
            else
            {
                str = (hashstrings_en[label] ?? label).ToString();
            }
            return str;
        }
    }

    [AttributeUsage(AttributeTargets.Property|AttributeTargets.Class,AllowMultiple=false,Inherited=false)]
    public class DisplayNameLocalizedAttribute : DisplayNameAttribute
    {
        private readonly string m_ResourceName;
        private readonly System.Collections.Hashtable hashstrings_en = new System.Collections.Hashtable();
        private readonly System.Collections.Hashtable hashstrings_de = new System.Collections.Hashtable();   
    
        
        public DisplayNameLocalizedAttribute(string resourceName)
        {
            m_ResourceName = resourceName;
        }

        /// <summary>
        /// The display name is looked up on every access, so a culture change takes effect without
        /// recreating the attribute.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return getLocalString(m_ResourceName);
            }
        }

        public  string getLocalString(string label) 
        {
            string str;
            
            if    (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
            {
                str = (hashstrings_de[label] ?? label).ToString();
            }
            else
            {
                str = (hashstrings_en[label] ?? label).ToString();
            }
            return str;
        }
    }
    
    [AttributeUsage(AttributeTargets.Property|AttributeTargets.Class,AllowMultiple=false,Inherited=false)]
    public class DescriptionLocalizedAttribute : DescriptionAttribute
    {
        private readonly string m_ResourceName;
        private readonly System.Collections.Hashtable hashstrings_en = new System.Collections.Hashtable();
        private readonly System.Collections.Hashtable hashstrings_de = new System.Collections.Hashtable();     
        
        public DescriptionLocalizedAttribute(string resourceName)
        {
            m_ResourceName = resourceName;
        }

        /// <summary>
        /// Resolved on each read, in the same way as DisplayNameLocalizedAttribute.
        /// </summary>
        public override string Description
        {
            get
            {
                return getLocalString(m_ResourceName);
            }
        }

        public  string getLocalString(string label) 
        {
            string str;
            
            if    (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
            {
                str = (hashstrings_de[label] ?? label).ToString();
            }
            else
            {
                str = (hashstrings_en[label] ?? label).ToString();
            }
            return str;
        }
    }

    public class myString
    {
        public  string getLocalString(string label) 
        {
            // A new ResourceManager is built on each call for this assembly's embedded resource
            // set.
            System.Resources.ResourceManager manager = new ResourceManager("SYTARA.Mechatronik.MagHyst.CM.Properties.MagHyst.CM",Assembly.GetExecutingAssembly());
           
            try{
                // GetString returns null for a key missing from an existing resource set; the
                // exception below covers a resource set that is missing entirely.
                return manager.GetString(label);
            }
            catch(System.Resources.MissingManifestResourceException){
                // A missing translation is shown to the user in a message box, and an empty string
                // is returned, so the caller continues with blank text.
                System.Windows.Forms.MessageBox.Show("(MagHyst CM) Übersetzung fehlt: " + label);
                return "";
            }
        }
    }
    
}
