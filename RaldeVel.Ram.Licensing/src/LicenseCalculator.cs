/*
 * Builds, parses and checks a license text made of "{ key | VALUE }" items: thirteen fixed items
 * describing the application, machine, user and first and last run, followed by one item per named
 * license holding its expiry date. CreateLicense assembles that text into the shared plainText
 * field, and CreatePlainTextArray splits it back into plainTextArray, which GetLicense,
 * GetExpireDate(s) and GetLicenseItem read. GetCipherText encrypts plainText through
 * RijndaelEncryption with the passphrase, salt and init vector kept in static fields, and
 * ConvertCipherTextToPlainText reverses it. Both directions therefore need the same three values.
 * All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;

namespace RaldeVel.Ram.Licensing
{
    public static class LicenseCalculator
    {
        private static string passPhrase;
        private static string saltValue;
        private static string hashAlgorithm = "SHA1";
        /// <summary>
        /// Iteration count handed to the key derivation; it must be the same for encryption and
        /// decryption.
        /// </summary>
        private static int passwordIterations = 2;
        /// <summary>
        /// Read as ASCII, so a 16-character value gives the 16 bytes the cipher's block needs.
        /// </summary>
        private static string initVector;
        /// <summary>
        /// Key size in bits; RijndaelEncryption derives keySize / 8 = 32 key bytes from it.
        /// </summary>
        private static int keySize = 256;

        /// <summary>
        /// Named licenses with their expiry dates. Every change here rebuilds plainText through
        /// CreateLicense(), and both CreateLicense overloads append these entries after the
        /// thirteen fixed items.
        /// </summary>
        private static Dictionary<string, DateTime> licenseArray = new Dictionary<string, DateTime>();
        /// <summary>
        /// Parsed items of the current text, with values in upper case. The first thirteen entries
        /// are the fixed items, and GetExpireDates and CreatePlainTextArray tell licenses apart
        /// only by counting past them.
        /// </summary>
        private static Dictionary<string, string> plainTextArray = new Dictionary<string, string>();

        private static string plainText;
        private static string cipherText;

        private static PCAndUserProperties pcAndUserProperties = new PCAndUserProperties();

        /// <summary>
        /// A cipher text can be read only with the same three values that produced it, so call this
        /// before ConvertCipherTextToPlainText or GetCipherText. It replaces the random values set
        /// by the static constructor.
        /// </summary>
        public static void Initialize(string _passPhrase, string _saltValue, string _initVector)
        {
            LicenseCalculator.passPhrase = _passPhrase;
            LicenseCalculator.saltValue = _saltValue;
            LicenseCalculator.initVector = _initVector;
        }

        /// <summary>
        /// Starts with random values, so a cipher text from one process cannot be decrypted in
        /// another unless both set the same values through Initialize or the properties.
        /// </summary>
        static LicenseCalculator()
        {
            LicenseCalculator.passPhrase = CreateRandomString.Generate(14, 14);
            LicenseCalculator.saltValue = CreateRandomString.Generate(14, 14);
            LicenseCalculator.initVector = CreateRandomString.Generate(16, 16);
        }

        /// <summary>
        /// Returns false and changes nothing when the name is already present. Otherwise it
        /// rebuilds the whole text, which restamps FirstRun and LastRun with the current time,
        /// draws a new UserGUID and replaces any text loaded from a cipher or edited with
        /// SetLicenseItem. A name equal to one of the thirteen fixed keys makes Dictionary.Add
        /// inside CreatePlainTextArray throw ArgumentException.
        /// </summary>
        public static bool AddLicense(string name, DateTime expireDate)
        {
            if (!licenseArray.ContainsKey(name))
            {
                licenseArray.Add(name, expireDate);
                CreateLicense();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false for an unknown name. Otherwise it rebuilds the text in the same way as
        /// AddLicense.
        /// </summary>
        public static bool RemoveLicense(string name)
        {
            if (licenseArray.ContainsKey(name))
            {
                licenseArray.Remove(name);
                CreateLicense();

                return true;
            }

            return false;
        }

        public static void ClearLicense()
        {
            licenseArray.Clear();
            CreateLicense();
        }

        /// <summary>
        /// Decrypt returns an empty string on any failure. CreatePlainTextArray then keeps the old
        /// items but sets every license date to DateTime.MinValue, so GetLicense reports false for
        /// all licenses.
        /// </summary>
        public static string ConvertCipherTextToPlainText(string cipher)
        {
            plainText = Decrypt(cipher);

            CreatePlainTextArray(plainText);

            return plainText;
        }

        /// <summary>
        /// All three dates must parse, so the text must contain FirstRun and LastRun, or
        /// DateTime.Parse throws FormatException on the empty string GetLicenseItem returns. A
        /// freshly built text has both stamped with the build time, so a check a moment later
        /// passes the two "after" tests and then depends only on the expiry and the hardware
        /// fields.
        /// </summary>
        public static bool GetLicense(string name)
        {
            if (plainTextArray.ContainsKey(name))
            {
                DateTime expireDate, firstRun, lastRun;
                expireDate = DateTime.Parse(GetLicenseItem(name), System.Globalization.DateTimeFormatInfo.InvariantInfo);
                firstRun = DateTime.Parse(GetLicenseItem("FirstRun"), System.Globalization.DateTimeFormatInfo.InvariantInfo);
                lastRun = DateTime.Parse(GetLicenseItem("LastRun"), System.Globalization.DateTimeFormatInfo.InvariantInfo);

                string applicationName, userName, hddSerial;
                applicationName = GetLicenseItem("ApplicationName");
                userName = GetLicenseItem("UserName");
                hddSerial = GetLicenseItem("HDDSerial");

                // The user name is compared without regard to case, while the application name and
                // disk serial must match exactly against the stored upper-case values.
                if (applicationName == pcAndUserProperties.ApplicationName && DateTime.Now < expireDate && DateTime.Now > firstRun && DateTime.Now > lastRun && userName.ToUpper() == pcAndUserProperties.CurrentUser.ToUpper() && hddSerial == pcAndUserProperties.HDDSerial)
                {
                    return true;
                }
            }

            return false;
        }

        public static string GetPlainText()
        {
            if (plainText != null)
                return plainText;

            return "";
        }

        /// <summary>
        /// Encrypts whatever plainText currently holds. At least one CreateLicense, SetLicenseItem
        /// or ConvertCipherTextToPlainText call must come first, because a null plainText makes the
        /// UTF-8 conversion throw.
        /// </summary>
        public static string GetCipherText()
        {
            cipherText = RijndaelEncryption.Encrypt(plainText, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

            if (cipherText != null)
            {
                return cipherText;
            }

            return "";
        }

        /// <summary>
        /// An unknown name returns the current time rather than signalling that the name is absent.
        /// </summary>
        public static DateTime GetExpireDate(string name)
        {
            if (plainTextArray.ContainsKey(name))
            {
                return DateTime.Parse(plainTextArray[name], System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }

            return DateTime.Now;
        }

        /// <summary>
        /// The local dictionary shadows the licenseArray field. Only the items parsed from the
        /// current text are returned.
        /// </summary>
        public static Dictionary<string, string> GetExpireDates()
        {
            Dictionary<string, string> licenseArray = new Dictionary<string, string>();

            if (plainText != "")
            {
                int counter = 0;

                foreach (KeyValuePair<string, string> item in plainTextArray)
                {
                    // counter > 12 skips positions 0 to 12, which are the thirteen fixed items.
                    // Only license entries remain.
                    if (counter > 12)
                        licenseArray.Add(item.Key, item.Value);

                    counter++;
                }
            }
            else
            {
                return licenseArray;
            }

            return licenseArray;
        }

        public static string SaltValue
        {
            get { return LicenseCalculator.saltValue; }
            set { LicenseCalculator.saltValue = value; }
        }

        public static string PassPhrase
        {
            get { return LicenseCalculator.passPhrase; }
            set { LicenseCalculator.passPhrase = value; }
        }

        public static string InitVector
        {
            get { return LicenseCalculator.initVector; }
            set { LicenseCalculator.initVector = value; }
        }

        /// <summary>
        /// Produces nine fields joined by '|'. These are the fields that CreateLicense(string,
        /// string, string) splits apart, so no field may itself contain '|'.
        /// </summary>
        public static string GetHardwareCode()
        {
            string code = pcAndUserProperties.ApplicationName + "|"
                            + pcAndUserProperties.Build + "|"
                            + pcAndUserProperties.MACAddress + "|"
                            + Environment.OSVersion.Version + "|"
                            + Environment.UserDomainName + "|"
                            + pcAndUserProperties.ComputerName + "|"
                            + pcAndUserProperties.CurrentUser + "|"
                            + pcAndUserProperties.IPAddress + "|"
                            + pcAndUserProperties.HDDSerial;

            code = code.Replace(".", "");
            code = code.ToUpper();

            return code;
        }

        /// <summary>
        /// Builds a license for the machine described by a GetHardwareCode string instead of the
        /// local one. If any argument is empty, or the code does not split into exactly nine
        /// fields, it returns without touching plainText or plainTextArray. Unlike CreateLicense(),
        /// it keeps the supplied mail and GUID.
        /// </summary>
        public static void CreateLicense(string hardwareCode, string eMail, string userGUID)
        {
            if (hardwareCode != "" && eMail != "" && userGUID != "")
            {
                string[] hardwareArray = hardwareCode.Split('|');

                if (hardwareArray.Length == 9)
                {
                    string applicationName = hardwareArray[0];
                    string build = hardwareArray[1];
                    string macAddress = hardwareArray[2];
                    string windowsVersion = hardwareArray[3];
                    string domainName = hardwareArray[4];
                    string computerName = hardwareArray[5];
                    string currentUser = hardwareArray[6];
                    string ipAddress = hardwareArray[7];
                    string hddSerial = hardwareArray[8];

                    plainText = "";
                    plainText += AddItemToPlainString("ApplicationName", applicationName);
                    plainText += AddItemToPlainString("UserName", currentUser);
                    plainText += AddItemToPlainString("UserMail", eMail);
                    plainText += AddItemToPlainString("UserGUID", userGUID);
                    plainText += AddItemToPlainString("ProgramBuild", build);
                    plainText += AddItemToPlainString("WindowsVersion", windowsVersion);
                    plainText += AddItemToPlainString("IPAdresse", ipAddress);
                    plainText += AddItemToPlainString("MACAdresse", macAddress);
                    plainText += AddItemToPlainString("HDDSerial", hddSerial);
                    plainText += AddItemToPlainString("DomainName", domainName);
                    plainText += AddItemToPlainString("ComputerName", computerName);
                    // Both run stamps take the build time, so GetLicense passes their "after"
                    // tests from the next tick on.
                    plainText += AddItemToPlainString("FirstRun", DateTime.Now.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo));
                    plainText += AddItemToPlainString("LastRun", DateTime.Now.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo));

                    foreach (KeyValuePair<string, DateTime> item in licenseArray)
                    {
                        plainText += AddItemToPlainString(item.Key, item.Value.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo));
                    }

                    CreatePlainTextArray(plainText);
                }
            }
        }

        /// <summary>
        /// Builds the text from the local machine's properties. A new random GUID is drawn on each
        /// call, so two calls never produce the same text.
        /// </summary>
        public static void CreateLicense()
        {
            string applicationName = pcAndUserProperties.ApplicationName;
            string build = pcAndUserProperties.Build;
            string macAddress = pcAndUserProperties.MACAddress;
            string windowsVersion = pcAndUserProperties.WindowsVersion;
            string domainName = pcAndUserProperties.DomainName;
            string computerName = pcAndUserProperties.ComputerName;
            string currentUser = pcAndUserProperties.CurrentUser;
            string ipAddress = pcAndUserProperties.IPAddress;
            string hddSerial = pcAndUserProperties.HDDSerial;

            plainText = "";
            plainText += AddItemToPlainString("ApplicationName", applicationName);
            plainText += AddItemToPlainString("UserName", currentUser);
            plainText += AddItemToPlainString("UserMail", "name@company.com");
            plainText += AddItemToPlainString("UserGUID", Guid.NewGuid().ToString());
            plainText += AddItemToPlainString("ProgramBuild", build);
            plainText += AddItemToPlainString("WindowsVersion", windowsVersion);
            plainText += AddItemToPlainString("IPAdresse", ipAddress);
            plainText += AddItemToPlainString("MACAdresse", macAddress);
            plainText += AddItemToPlainString("HDDSerial", hddSerial);
            plainText += AddItemToPlainString("DomainName", domainName);
            plainText += AddItemToPlainString("ComputerName", computerName);
            plainText += AddItemToPlainString("FirstRun", DateTime.Now.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo));
            plainText += AddItemToPlainString("LastRun", DateTime.Now.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo));

            foreach (KeyValuePair<string, DateTime> item in licenseArray)
            {
                plainText += AddItemToPlainString(item.Key, item.Value.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo));
            }

            CreatePlainTextArray(plainText);
        }

        /// <summary>
        /// Returns false without rebuilding when the text has fewer than thirteen '}'-separated
        /// pieces. Otherwise it replaces plainTextArray with the text's key/value items.
        /// </summary>
        private static bool CreatePlainTextArray(string plainText)
        {
            string[] array = plainText.Split('}');

            int counter = 0;
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            // An empty string, as returned by a failed decryption, splits into one piece. The old
            // fixed items survive, but every entry from position 13 on is overwritten with
            // DateTime.MinValue, so its license no longer validates.
            if (array.Length < 13)
            {
                foreach (KeyValuePair<string, string> item in plainTextArray)
                {
                    if (counter >= 13)
                        list.Add(item.Key);

                    counter++;
                }

                foreach (string item in list)
                {
                    plainTextArray[item] = System.DateTime.MinValue.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo);
                }

                return false;
            }

            // From here on the parse is a full replacement. Entries missing from the new text are
            // gone.
            plainTextArray.Clear();

            for (int i = 0; i < array.Length; i++)
            {
                string line = array[i];

                line = line.Replace("{", "");
                line = line.Trim();

                string[] itemArray = line.Split('|');

                // Pieces without exactly one '|' are dropped. This includes the empty piece after
                // the final '}' and any item whose value contains '|'. A repeated key makes Add
                // throw.
                if (itemArray.Length == 2)
                    plainTextArray.Add(itemArray[0].Trim(), itemArray[1].Trim().ToUpper());
            }

            return true;
        }

        /// <summary>
        /// Values are stored in upper case, so every later comparison against them must be made
        /// with upper-case text.
        /// </summary>
        private static string AddItemToPlainString(string name, string value)
        {
            return "{ " + name + " | " + value.ToUpper() + " }";
        }

        /// <summary>
        /// A missing name gives an empty string, which callers that parse dates cannot handle.
        /// </summary>
        public static string GetLicenseItem(string name)
        {
            if (plainTextArray.ContainsKey(name))
                return plainTextArray[name];

            return "";
        }

        /// <summary>
        /// Only existing keys can be changed. plainText is rebuilt from plainTextArray in its
        /// enumeration order rather than re-parsed, and the value is stored in upper case in both
        /// places.
        /// </summary>
        public static bool SetLicenseItem(string name, string value)
        {
            if (plainTextArray.ContainsKey(name))
            {
                plainTextArray[name] = value.ToUpper();
                plainText = "";

                foreach (KeyValuePair<string, string> item in plainTextArray)
                {
                    plainText += AddItemToPlainString(item.Key, item.Value.ToString());
                }

                return true;
            }

            return false;
        }

        private static string Encrypt(string plainText)
        {
            return RijndaelEncryption.Encrypt(plainText, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
        }

        /// <summary>
        /// Uses the current static passphrase, salt and init vector. An empty string means the
        /// input could not be decrypted with them.
        /// </summary>
        private static string Decrypt(string cipherText)
        {
            return RijndaelEncryption.Decrypt(cipherText, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
        }
    }
}
