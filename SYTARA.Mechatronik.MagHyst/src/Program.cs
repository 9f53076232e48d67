/*
 * Starts the application: it licenses the chart library, applies the language from user settings
 * to the thread culture, refuses to start a second instance, optionally shows a splash window and
 * then runs the main form. The form is registered with ObjectFactory before the message loop
 * starts, so that code such as MostRecentFileManager can look it up.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.ComponentModel;
using SYTARA.Mechatronik.Functions;
using Microsoft.Data.SqlClient;
using System.Diagnostics;
using Nevron;
using System.IO.Ports;
using System.Runtime.InteropServices;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst
{
	/// <summary>
	/// Entry point of the application.
	/// </summary>
	class Program
	{
		//define a singly used projectspace here
		public static MainForm coreForm;

        [DllImport("User32.dll")]
        public static extern Int32 ShowWindowAsync(IntPtr hWnd, Int32 swCommand);

        [DllImport("User32.dll")]
        private static extern IntPtr SetForegroundWindow(IntPtr hWnd);

        private static UserSettingsStorage userSettings;
		//--------------------------------------
		[STAThread]
		static void Main()
		{
            // Set the NevronFX License
            NLicense license = new NLicense("YOUR-NEVRON-LICENSE-KEY");
            NLicenseManager.Instance.SetLicense(license);
            NLicenseManager.Instance.LockLicense = true;

            myString LocalText = new myString();
            //---------------------------------------------------
            // Check to see if someone has already started the program
			// if they have switch to their program...
            userSettings = new UserSettingsStorage("IMG","MagHyst modular","maghyst.user.settings");
            // The stored language name must be a valid culture name, or the CultureInfo
            // constructor throws before any window appears.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(userSettings["Language"].ToString());
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(userSettings["Language"].ToString());
            var dataFolderPath = Environment.GetEnvironmentVariable("APPDATA") + "\\Maghyst modular";
            
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// Get the current process.
			Process processCurrent = Process.GetCurrentProcess();

            // Find all processes with the same name.
            Process[] processList =
                      Process.GetProcessesByName(processCurrent.ProcessName);
            // GetProcessesByName includes this process, so a length above one means another
            // process with the same name is running; the message is shown and Main returns without
            // creating the form.
            if (processList.Length > 1)
            {
                MessageBox.Show(processCurrent.ProcessName + " " + LocalText.getLocalString("String112"), processCurrent.ProcessName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                ShowWindowAsync(processList[0].MainWindowHandle, 5);
                SetForegroundWindow(processList[0].MainWindowHandle);
                return;
            }

			// Built only after the single-instance check, so a second instance exits without doing
			// this work.
			userSettings.BuildHashTable();

			// OS or OS-version controlling
			OperatingSystem osInfo = System.Environment.OSVersion;
			Version vInfo = osInfo.Version; 
			// version nr 4.0.1234.5678
			// 4 major 0 minor 1234 build

            if (vInfo.Major > 4 && Convert.ToBoolean(userSettings["ShowSplashScreen"].ToString()))
			{
				// Splash screen
				SplashWindow newSplashWindow = new SplashWindow(false);
				// The splash window is shown before the message loop runs, so Refresh paints it at
				// once instead of waiting for queued paint messages.
				newSplashWindow.Show();
				newSplashWindow.Refresh();
			}

			coreForm = new MainForm();

            // MostRecentFileManager looks the form up by this same type and name, so the two must
            // match.
            ObjectFactory.RegisterInstance(typeof(MainForm), "MainForm", coreForm);
            // Blocks until the main form closes.
            Application.Run(coreForm);
		}
	}

}
