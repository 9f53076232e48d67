/*
 * Holds the constant software description and DLL version text that PowerModule returns through
 * its IModule methods.
 */
namespace SYTARA.Mechatronik.MagHyst.PM
{
    public struct PNM
    { 
        public const string DLLSoftwareDescription = "Das Netzteilmodul stellt die Betriebsspannung (+- 12 V) für alle Module her. Weiterhin erzeugt es die +- 24 V Spannung für die Leistungsendstufe.";
        public const string SoftwareVersionDLL = "V0.5";        
    }
}
