/*
 * Looks up text by key in the assembly's embedded resources; when the resource set is missing, it
 * shows a message naming the key and returns an empty string.
 */
using System.Resources;
using System.Reflection;
using System.Windows.Forms;


namespace SYTARA.Mechatronik.Controls
{
  public class myString
  {
	  public myString()
	  {
	  }
    public string getLocalString(string label)
    {
      ResourceManager res = new ResourceManager("SYTARA.Mechatronik.Controls.Properties.Controls",
                                                Assembly.GetExecutingAssembly()
                                                );
      try
      {
        return (res.GetString(label));
      }
      catch (System.Resources.MissingManifestResourceException)
      {
        MessageBox.Show("(Controls) Übersetzung fehlt: " + label);
        return "";
      }
    }
  }
}
