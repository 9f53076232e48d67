/*
 * Reads localized text by key from the assembly's embedded resource set, creating a new
 * ResourceManager on each call.
 */
namespace SYTARA.Mechatronik.MagHyst.PM
{
  using System.Windows.Forms;
  using System;
  using System.Resources;
  using System.Reflection;

    public class myString
    {
        public myString()
        {
        }

        public String getLocalString(String label) //LoadString Lokale Sprache
        {
            String myLString;
            ResourceManager MyResourceClass = new ResourceManager("SYTARA.Mechatronik.MagHyst.PM.Properties.MagHyst.PM",
                                                                     Assembly.GetExecutingAssembly());
            try
            {
                // GetString uses the current UI culture and returns null for an unknown key; only
                // a missing resource set reaches the catch, which shows a message box and returns
                // an empty string.
                myLString = MyResourceClass.GetString(label);
            }
            catch (MissingManifestResourceException)
            {
                MessageBox.Show("(MagHyst PM) Übersetzung fehlt: " + label);
                return "";
            }
            return myLString;
        }
    }
}
