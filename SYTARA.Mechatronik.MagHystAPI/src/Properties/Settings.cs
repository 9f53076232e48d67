/*
 * Keeps the last connection parameters per user through ApplicationSettingsBase, with every access
 * going through the shared Default instance.
 */
using System.Configuration;

namespace SYTARA.Mechatronik.MagHystAPI.Properties
{
    /// <summary>
    /// The last connection used (user settings), read by MagHystAPICreator.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so its settings can be read and written from several
        /// threads.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Assigned values are kept across runs only after Save is called on this instance.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        public string lastPortName
        {
            get { return (string)this["lastPortName"]; }
            set { this["lastPortName"] = value; }
        }

        /// <summary>
        /// The text default is converted to int, so a user who never saved reads 115200; lastPort
        /// likewise reads 502.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("115200")]
        public int lastBaudrate
        {
            get { return (int)this["lastBaudrate"]; }
            set { this["lastBaudrate"] = value; }
        }

        [UserScopedSetting]
        public string lastHostname
        {
            get { return (string)this["lastHostname"]; }
            set { this["lastHostname"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("502")]
        public int lastPort
        {
            get { return (int)this["lastPort"]; }
            set { this["lastPort"] = value; }
        }
    }
}
