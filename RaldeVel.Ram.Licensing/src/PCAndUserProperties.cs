/*
 * Gathers the machine and user facts a licence is bound to. The constructor reads everything
 * except the Environment-backed values exactly once: the entry assembly's name and version, the
 * MAC and IPv4 address of the first active non-loopback network interface, and a disk serial. The
 * serial comes from WMI on Win32NT platforms and from /sys/block everywhere else. OS version,
 * domain, machine name and user name are instead read again on every property call. A fact that
 * cannot be found keeps the empty string its field starts with.
 */
using System;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace RaldeVel.Ram.Licensing
{
    /// <summary>
    /// Machine and user facts the licence is bound to, read once from this machine. A fact the
    /// machine does not give stays empty.
    /// </summary>
    public class PCAndUserProperties
    {
        private string applicationName = "";
        private string build = "";
        private string macAddress = "";
        private string ipAddress = "";
        private string hddSerial = "";

        public PCAndUserProperties()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            // GetEntryAssembly gives null when there is no managed entry point; ApplicationName
            // and Build then stay empty.
            if (entry != null)
            {
                applicationName = entry.GetName().Name;
                build = entry.GetName().Version.ToString();
            }

            // The first running network card that is not the loopback gives MAC and IPv4 address.
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Interfaces that are not Up, and loopback interfaces, are skipped. The first one
                // that passes is taken even if it has no IPv4 address, so macAddress can be set
                // while ipAddress stays empty.
                if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;

                // PhysicalAddress.ToString yields the hex digits without separators, for example
                // 001122334455.
                macAddress = ni.GetPhysicalAddress().ToString();
                foreach (UnicastIPAddressInformation ua in ni.GetIPProperties().UnicastAddresses)
                {
                    // Only InterNetwork (IPv4) addresses count. IPv6 entries are passed over and
                    // the first IPv4 entry wins.
                    if (ua.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddress = ua.Address.ToString();
                        break;
                    }
                }
                // Leaves the loop after the first qualifying interface, so the enumeration order
                // decides which card's values are bound.
                break;
            }

            // Any platform other than Win32NT uses the sysfs reader, which returns an empty string
            // when /sys/block does not exist.
            hddSerial = Environment.OSVersion.Platform == PlatformID.Win32NT ? ReadWindowsDiskSerial() : ReadSysBlockSerial();
        }

        /// <summary>
        /// Because this method is never inlined into the constructor, the System.Management types
        /// it uses are resolved only when it actually runs, which happens on Win32NT only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadWindowsDiskSerial()
        {
            // Every physical disk is queried. The first one with a non-blank serial wins, in the
            // order WMI returns them.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_DiskDrive"))
            {
                foreach (ManagementObject disk in searcher.Get())
                {
                    // Convert.ToString turns a missing (null) property value into an empty string.
                    // Trim makes a serial of only whitespace count as blank, so such a disk is
                    // skipped.
                    string serial = Convert.ToString(disk["SerialNumber"]).Trim();
                    if (serial != "")
                        return serial;
                }
            }
            return "";
        }

        // Linux: the first disk in /sys/block whose driver reports a serial number.
        private static string ReadSysBlockSerial()
        {
            if (!Directory.Exists("/sys/block"))
                return "";

            string[] disks = Directory.GetDirectories("/sys/block");
            // An ordinal sort makes the choice independent of the directory listing order. For
            // example, nvme0n1 is checked before sda, and sda before sdb.
            Array.Sort(disks, StringComparer.Ordinal);
            foreach (string disk in disks)
            {
                // For each disk, device/serial is tried before the block device's own serial file.
                foreach (string file in new string[] { Path.Combine(disk, "device/serial"), Path.Combine(disk, "serial") })
                {
                    if (File.Exists(file))
                    {
                        string serial = File.ReadAllText(file).Trim();
                        if (serial != "")
                            return serial;
                    }
                }
            }
            return "";
        }

        public string ApplicationName { get { return applicationName; } }
        public string Build { get { return build; } }
        public string MACAddress { get { return macAddress; } }
        /// <summary>
        /// Read live from Environment on every call, unlike the cached fields above.
        /// </summary>
        public string WindowsVersion { get { return Environment.OSVersion.Version.ToString(); } }
        public string DomainName { get { return Environment.UserDomainName; } }
        public string ComputerName { get { return Environment.MachineName; } }
        public string CurrentUser { get { return Environment.UserName; } }
        public string IPAddress { get { return ipAddress; } }
        public string HDDSerial { get { return hddSerial; } }
    }
}
