/*
 * Shows a chart legend in a property grid and supplies three attribute types that turn keys such
 * as "String1" into English or German category names, display names and descriptions. Each
 * attribute fills its own two hashtables in its constructor. At lookup time it picks the German
 * table only when the application culture name is exactly "de-DE". LegendPropertiesWrapper passes
 * Visible straight through to the legend. It keeps Position in its own field and applies it to the
 * legend whenever it is set.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

using Nevron.UI.WinForm.Controls;
using Nevron.Chart.WinForm.Controls;
using Nevron.Chart;


namespace SYTARA.Mechatronik.Controls
{
  //
  // Define a wrapper class for the legend position
  //

  internal class LegendPropertiesWrapper 
  {
    /// <summary>
    /// Stores the legend and the given position without applying that position, so the Position
    /// getter reports this value until a new one is set.
    /// </summary>
    public LegendPropertiesWrapper(NLegend legend, PredefinedLegendStyle position)
    {
      this.legend = legend;
      this.position = position;
    }

    /// <summary>
    /// These keys resolve through the localized attribute classes below: "String1" to
    /// General/Allgemein, "String2" to Legend/Legende, and "String3" to the show/hide description.
    /// </summary>
    [CategoryLocalized("String1")]
    [DisplayNameLocalized("String2")]
    [DescriptionLocalized("String3")]
    public bool Visible
    {
      get
      {
        // Visibility is read and written on the legend as its content panel base type, so the grid
        // changes the live legend directly.
        return ((NContentPanel)(this.legend)).Visible;
      }
      set
      {
        ((NContentPanel)(this.legend)).Visible = value;
      }
    }

    [CategoryLocalized("String1")]
    [DisplayNameLocalized("String9")]
    [DescriptionLocalized("String10")]
    public PredefinedLegendStyle Position
    {
      get
      {
        // Returns the stored style, not one read back from the legend, so changes made to the
        // legend elsewhere do not show here.
        return position;
      }

      set
      {
        position = value;

        // The field only mirrors the last choice; the legend itself changes through
        // SetPredefinedLegendStyle.
        legend.SetPredefinedLegendStyle(value);
      }
    }

    private NLegend legend;
    private PredefinedLegendStyle position;
  }

  public class CategoryLocalizedAttribute : CategoryAttribute
  {
    #region Constructors

    /// <summary>
    /// Every instance fills its own English and German tables, so each use of the attribute repeats
    /// this work; the key is only stored here and resolved later.
    /// </summary>
    public CategoryLocalizedAttribute(string resourceName)
    {
      m_ResourceName = resourceName;

      hashstrings_en.Add("String1", "General");
      hashstrings_en.Add("String4", "Label");
      hashstrings_en.Add("String11", "Settings");
      hashstrings_en.Add("String18", "Data");
      hashstrings_en.Add("String27", "Properties");

      hashstrings_de.Add("String1", "Allgemein");
      hashstrings_de.Add("String4", "Beschriftung");
      hashstrings_de.Add("String11", "Einstellungen");
      hashstrings_de.Add("String18", "Daten");
      hashstrings_de.Add("String27", "Eigenschaften");
    }

    #endregion // Constructors

    #region Overriden implementation

    /// <summary>
    /// The argument is ignored; the text always comes from the key given to the constructor.
    /// </summary>
    protected override string GetLocalizedString(string value)
    {
      return getLocalString(m_ResourceName);
    }
    #endregion // Overriden implementation

    #region Private stuff

    private readonly string m_ResourceName;
    private readonly Hashtable hashstrings_en = new Hashtable();
    private readonly Hashtable hashstrings_de = new Hashtable();

    /// <summary>
    /// Picks German only for the culture name "de-DE", so other German cultures such as "de-AT" get
    /// English. A key with no entry, such as "Fehlerbehandlung" or "Darstellung" used by
    /// NumericTextBox, is returned unchanged and becomes the category name as written.
    /// </summary>
    public string getLocalString(string label)
    {
      string lokal_string;

      if (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
      {
        // The "as string" cast yields null for a missing key instead of throwing, and the null
        // check below turns that into the key itself.
        lokal_string = hashstrings_de[label] as string;
      }
      else
      {
        lokal_string = hashstrings_en[label] as string;
      }
      if (lokal_string == null)
      {
        lokal_string = label;
      }
      return lokal_string;
    }
    #endregion // Private stuff
  }

  public class DisplayNameLocalizedAttribute : DisplayNameAttribute
  {
    #region Constructors

    /// <summary>
    /// Keys given to this attribute must be among those added here, since getLocalString calls
    /// ToString on the looked-up entry and has no fallback to the key.
    /// </summary>
    public DisplayNameLocalizedAttribute(string resourceName)
    {
      m_ResourceName = resourceName;

      hashstrings_en.Add("String2", "Legend");
      hashstrings_en.Add("String5", "Text");
      hashstrings_en.Add("String7", "Text style");
      hashstrings_en.Add("String9", "Position");
      hashstrings_en.Add("String12", "Color");
      hashstrings_en.Add("String14", "Line width");
      hashstrings_en.Add("String16", "Draw points");
      hashstrings_en.Add("String19", "X");
      hashstrings_en.Add("String21", "Y");
      hashstrings_en.Add("String23", "x-Axis Label");
      hashstrings_en.Add("String25", "y-Axis Label");
      hashstrings_en.Add("String28", "Number of measurement points");

      hashstrings_de.Add("String2", "Legende");
      hashstrings_de.Add("String5", "Text");
      hashstrings_de.Add("String7", "Textstil");
      hashstrings_de.Add("String9", "Position");
      hashstrings_de.Add("String12", "Farbe");
      hashstrings_de.Add("String14", "Linienstärke");
      hashstrings_de.Add("String16", "Punkte anzeigen");
      hashstrings_de.Add("String19", "X");
      hashstrings_de.Add("String21", "Y");
      hashstrings_de.Add("String23", "Titel x-Achse");
      hashstrings_de.Add("String25", "Titel y-Achse");
      hashstrings_de.Add("String28", "Anzahl Messpunkte");
    }

    #endregion // Constructors

    #region Overriden implementation

    public override string DisplayName
    {
      // Resolved on every read, so the name follows whichever culture is current at that moment.
      get { return getLocalString(m_ResourceName); }
    }
    #endregion // Overriden implementation

    #region Private stuff

    private readonly string m_ResourceName;
    private readonly Hashtable hashstrings_en = new Hashtable();
    private readonly Hashtable hashstrings_de = new Hashtable();

    public string getLocalString(string label)
    {
      string lokal_string;

      // Same culture rule as the category attribute: German only for "de-DE", English for every
      // other culture.
      if (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
      {
        lokal_string = hashstrings_de[label].ToString();
      }
      else
      {
        lokal_string = hashstrings_en[label].ToString();
      }
      return lokal_string;
    }
    #endregion // Private stuff
  }

  public class DescriptionLocalizedAttribute : DescriptionAttribute
  {
    #region Constructors

    /// <summary>
    /// Uses the same table scheme as the other two attributes; the key is stored after the tables
    /// are filled, which does not matter because lookups happen only when Description is read.
    /// </summary>
    public DescriptionLocalizedAttribute(string resourceName)
    {
      hashstrings_en.Add("String3", "Active/deactivate legend.");
      hashstrings_en.Add("String6", "Changes the text of the label.");
      hashstrings_en.Add("String8", "Changes font, background and orientation of the label.");
      hashstrings_en.Add("String10", "Select the position of the legend.");
      hashstrings_en.Add("String13", "Changes the color of the charateristics. This setting is not persistent.");
      hashstrings_en.Add("String15", "Changes the line width of the charateristics. This setting is not persistent.");
      hashstrings_en.Add("String17", "Show the discrete measurement points. This setting is not persistent.");
      hashstrings_en.Add("String20", "The values shown on the horizontal axis.");
      hashstrings_en.Add("String22", "The values shown on the vertical axis.");
      hashstrings_en.Add("String24", "Sets the label of the horizontal axis. This setting is not persistent.");
      hashstrings_en.Add("String26", "Sets the label of the vertical axis. This setting is not persistent.");
      hashstrings_en.Add("String29", "The number of measurement points.");

      hashstrings_de.Add("String3", "Legende anzeigen / verbergen.");
      hashstrings_de.Add("String6", "Ändert den Text des Labels.");
      hashstrings_de.Add("String8", "Ändert Schriftart, Hintergrund und Ausrichtung des Labels.");
      hashstrings_de.Add("String10", "Legt die Position der Legende fest.");
      hashstrings_de.Add("String13", "Ändert die Farbe der Kennlinie. Diese Einstellung ist nicht dauerhaft.");
      hashstrings_de.Add("String15", "Ändert die Liniestärke der Kennlinie. Diese Einstellung ist nicht dauerhaft.");
      hashstrings_de.Add("String17", "Zeigt die einzelnen Messpunkte an oder nicht. Diese Einstellung ist nicht dauerhaft.");
      hashstrings_de.Add("String20", "Die auf der x-Achse gezeigten Werte.");
      hashstrings_de.Add("String22", "Die auf der y-Achse gezeigten Werte.");
      hashstrings_de.Add("String24", "Ändert den Titel der x-Achse. Diese Einstellung ist nicht dauerhaft.");
      hashstrings_de.Add("String26", "Ändert den Titel der y-Achse. Diese Einstellung ist nicht dauerhaft.");
      hashstrings_de.Add("String29", "Gibt die Anzahl der Messpunkte aus.");

      m_ResourceName = resourceName;
    }

    #endregion // Constructors

    #region Overriden implementation

    public override string Description
    {
      // The key must be present in both tables, because getLocalString has no fallback.
      get { return getLocalString(m_ResourceName); }
    }
    #endregion // Overriden implementation

    #region Private stuff

    private readonly string m_ResourceName;
    private readonly Hashtable hashstrings_en = new Hashtable();
    private readonly Hashtable hashstrings_de = new Hashtable();

    public string getLocalString(string label)
    {
      string lokal_string;

      if (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
      {
        lokal_string = hashstrings_de[label].ToString();
      }
      else
      {
        lokal_string = hashstrings_en[label].ToString();
      }
      return lokal_string;
    }
    #endregion // Private stuff
  }
}
