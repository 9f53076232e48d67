namespace SYTARA.Mechatronik.MagHyst.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx (images and the datasheet/metadata HTML).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("SYTARA.Mechatronik.MagHyst.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap icon_alle_messungen_anzeigen_aktiv => (Bitmap)ResourceManager.GetObject("icon_alle_messungen_anzeigen_aktiv", Culture);
        internal static Bitmap icon_alle_messungen_anzeigen_inaktiv => (Bitmap)ResourceManager.GetObject("icon_alle_messungen_anzeigen_inaktiv", Culture);
        internal static Bitmap Splashscreen_2015_de => (Bitmap)ResourceManager.GetObject("Splashscreen_2015_de", Culture);
        internal static Bitmap Splashscreen_2015_en => (Bitmap)ResourceManager.GetObject("Splashscreen_2015_en", Culture);
        internal static Bitmap maghyst_modular => (Bitmap)ResourceManager.GetObject("maghyst_modular", Culture);
        internal static string DatasheetTemplate => ResourceManager.GetString("DatasheetTemplate", Culture);
        internal static string DatasheetStyle => ResourceManager.GetString("DatasheetStyle", Culture);
        internal static string CompanyHeader => ResourceManager.GetString("CompanyHeader", Culture);
        internal static string DataSheetHysteresis_de => ResourceManager.GetString("DataSheetHysteresis_de", Culture);
        internal static string DataSheetHysteresis_en => ResourceManager.GetString("DataSheetHysteresis_en", Culture);
        internal static string DataSheetStepResponse_de => ResourceManager.GetString("DataSheetStepResponse_de", Culture);
        internal static string DataSheetStepResponse_en => ResourceManager.GetString("DataSheetStepResponse_en", Culture);
        internal static string DataSheetCharts => ResourceManager.GetString("DataSheetCharts", Culture);
        internal static string MetaPanel_de => ResourceManager.GetString("MetaPanel_de", Culture);
        internal static string MetaPanel_en => ResourceManager.GetString("MetaPanel_en", Culture);
    }
}
