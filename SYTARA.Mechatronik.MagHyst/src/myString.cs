/*
 * Looks a label up in the assembly's embedded MagHyst resources for the current UI culture; if
 * those resources cannot be found, it shows a message box and returns an empty string.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.MagHyst
{
	public class myString
	{
		public myString()
		{
			
		}

		public string getLocalString(string label)
		{
			ResourceManager rm = new ResourceManager("SYTARA.Mechatronik.MagHyst.Properties.MagHyst", Assembly.GetExecutingAssembly());

			try
			{
				return rm.GetString(label);
			}
			catch (MissingManifestResourceException)
			{
				MessageBox.Show("(MagHyst) Übersetzung fehlt: " + label);
				return "";
			}
		}
	}
}
