/*
 * Supplies localized text in two ways. Three attribute subclasses return a string for the resource
 * name given to their constructor, choosing a German or English table by the application's current
 * culture, and they fall back to the resource name itself when the table has no entry. myString
 * reads strings from the assembly's embedded resources through a ResourceManager.
 */
using System;
using System.ComponentModel;               // Category
using System.Text;
using System.Collections;
using System.Reflection;                 // für Attribute des Assemblys (z.B. Description)
using System.IO;              // für Fileaccess
using System.Windows.Forms;   // Appllication
using System.Resources;        // For ResourceManager Class

namespace SYTARA.Mechatronik.MagHyst.MM
{
	public class CategoryLocalizedAttribute : CategoryAttribute
	{
		private readonly string m_ResourceName;
		private readonly Hashtable hashstrings_en = new Hashtable(); //to hold the strings for
		private readonly Hashtable hashstrings_de = new Hashtable(); //the EN and DE Dialogs


		public CategoryLocalizedAttribute(string resourceName) : base()
		{
			m_ResourceName = resourceName;
		}

		/// <summary>
		/// The passed category text is ignored; the lookup key is the resource name from the
		/// constructor. CategoryAttribute calls this when its Category is first read.
		/// </summary>
		protected override string GetLocalizedString(string value)
		{
			return getLocalString(m_ResourceName);
		}

		public string getLocalString(string label)
		{
			string ls;
			// Only the exact culture name de-DE selects the German table; every other culture,
			// including other German variants, uses the English one.
			if (Application.CurrentCulture.Name == "de-DE")
			{
				ls = (hashstrings_de[label] ?? label).ToString();
			}
			else
			{
				ls = (hashstrings_en[label] ?? label).ToString();
			}
			return ls;
		}
	}
	// Class for Localization of DisplayName-Attributes
	public class DisplayNameLocalizedAttribute : DisplayNameAttribute
	{
		private readonly string m_ResourceName;
		private readonly Hashtable hashstrings_en = new Hashtable(); //to hold the strings for
		private readonly Hashtable hashstrings_de = new Hashtable(); //the EN and DE Dialogs


		public DisplayNameLocalizedAttribute(string resourceName) : base()
		{
			m_ResourceName = resourceName;
		}

		public override string DisplayName
		{
			get { return getLocalString(m_ResourceName); }
		}

		public string getLocalString(string label)
		{
			string ls;
			if (Application.CurrentCulture.Name == "de-DE")
			{
				ls = (hashstrings_de[label] ?? label).ToString();
			}
			else
			{
				ls = (hashstrings_en[label] ?? label).ToString();
			}
			return ls;
		}
	}
	// Class for Localization of Description-Attributes
	public class DescriptionLocalizedAttribute : DescriptionAttribute
	{
		private readonly string m_ResourceName;
		private readonly Hashtable hashstrings_en = new Hashtable(); //to hold the strings for
		private readonly Hashtable hashstrings_de = new Hashtable(); //the EN and DE Dialogs


		public DescriptionLocalizedAttribute(string resourceName) : base()
		{
			m_ResourceName = resourceName;
		}

		public override string Description
		{
			get { return getLocalString(m_ResourceName); }
		}

		public string getLocalString(string label)
		{
			string ls;
			if (Application.CurrentCulture.Name == "de-DE")
			{
				ls = (hashstrings_de[label] ?? label).ToString();
			}
			else
			{
				ls = (hashstrings_en[label] ?? label).ToString();
			}
			return ls;
		}
	}


	public class myString
	{
		public myString()
		{

		}

		/// <summary>
		/// Builds a new ResourceManager on each call. GetString resolves through the current UI
		/// culture, whereas the attributes test the current culture, and it returns null for an
		/// unknown label. If no resource set can be found, a message box naming the label is shown
		/// and an empty string is returned.
		/// </summary>
		public string getLocalString(string label)
		{
			ResourceManager rm = new ResourceManager("SYTARA.Mechatronik.MagHyst.MM.Properties.MagHyst.MM", Assembly.GetExecutingAssembly());
           
            try
            {
				return rm.GetString(label);
			}
			catch (MissingManifestResourceException)
			{
                MessageBox.Show("(MagHyst MM) Übersetzung fehlt: " + label);
				return "";
			}

		}

	}
}
