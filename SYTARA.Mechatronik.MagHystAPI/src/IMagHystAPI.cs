/*
 * Declares what callers can do with the device: start or abort a measurement, fetch its recorded
 * curves as Series, set winding, minimum current and sampling rate, read connection statistics,
 * and show, store, load, reset or synchronise the device configuration.
 */
using SYTARA.Mechatronik.Controls;

namespace SYTARA.Mechatronik.MagHystAPI
{
    /// <summary>
    /// The API of the MagHyst device, whatever the connection (see MagHystAPICreator).
    /// </summary>
    public interface IMagHystAPI
    {
        string DeviceVersionInfo { get; }
        void StartMeasurement();
        void AbortMeasurement();
        Series GetSeries_I_t();
        Series GetSeries_Usek_t();
        Series GetSeries_U_t();
        Series GetSeries_Psi_I();
        Series GetSeries_Phi_Theta();
        Series GetSeries_B_H();
        int WindingPrimary { get; set; }
        double CurrentMiniumum { get; set; }
        int SamplingRate { get; set; }
        ConnectionStatistics ConnectionStatistics { get; }
        void ShowConfigDialog();
        void StoreDeviceConfig(string filename);
        void LoadDeviceConfig(string filename);
        void RestoreFactoryDefaults();
        void SyncDeviceConfig(bool toMagHyst);
    }
}
