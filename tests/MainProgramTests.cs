/*
 * End-to-end tests start MagHyst.exe under mono as a separate process with its own APPDATA folder,
 * in which the settings are written beforehand. Each test waits until the program saves its layout
 * file, then presses keys on its window with xdotool and reads back the saved settings. APPDATA is
 * process-wide, so the helper points it at the run folder only around each use of
 * UserSettingsStorage and then restores it. The settings viewer test runs in-process instead, with
 * a MainForm that holds only its settings, registered in ObjectFactory. The collection attribute
 * keeps these tests from running alongside other classes of the same collection.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.MagHyst;
using Xunit;

namespace MagHyst.Tests
{
    /// <summary>
    /// Part 001: the start path, the language switch and the settings viewer.
    /// MainForm reads MagHyst.exe from the folder of the process's own executable, so the program is
    /// started as its own process (mono MagHyst.exe, from the test output folder, on the test's X display)
    /// and driven with key strokes (xdotool).
    /// </summary>
    [Collection("MainProgram")]
    public class MainProgramTests
    {
        /// <summary>
        /// Owns one program run: the temporary settings folder, the process, and the error lines it
        /// writes. Dispose ends the process if it is still running.
        /// </summary>
        private sealed class ProgramRun : IDisposable
        {
            public readonly string AppData;
            public readonly Process Process;
            public readonly string LayoutFile;

            public ProgramRun()
            {
                // A new folder named with a GUID per run, so the settings and layout of one run
                // never leak into another.
                AppData = Path.Combine(Path.GetTempPath(), "maghyst-main-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(AppData);
                LayoutFile = Path.Combine(AppData, "MaghystLayout.xml");
                // settings for this run: no serial port probing, no splash screen
                string oldAppData = Environment.GetEnvironmentVariable("APPDATA");
                // UserSettingsStorage locates its file through APPDATA when it is built, so the
                // variable is set before the constructor call and restored after Save.
                Environment.SetEnvironmentVariable("APPDATA", AppData);
                UserSettingsStorage settings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");
                ((Hashtable)settings).Add("AutoConnect", "false");
                ((Hashtable)settings).Add("ShowSplashScreen", "false");
                settings.Save();
                Environment.SetEnvironmentVariable("APPDATA", oldAppData);

                ProcessStartInfo start = new ProcessStartInfo("mono", "MagHyst.exe")
                {
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                // MONO_IOMAP=all lets Mono resolve file paths regardless of case and with
                // backslash separators. APPDATA and temp point the program at the run folder the
                // settings were written into.
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                start.EnvironmentVariables["APPDATA"] = AppData;
                start.EnvironmentVariables["temp"] = AppData;
                Process = Process.Start(start);
                // Standard output is redirected and drained by an empty handler so that a full
                // pipe never blocks the program. Error lines arrive on another thread and are
                // added under a lock.
                Process.OutputDataReceived += (s, e) => { };
                Process.BeginOutputReadLine();
                Process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Errors) Errors.Add(e.Data); };
                Process.BeginErrorReadLine();
            }

            public readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();

            /// <summary>MainForm_Load saves the start layout once the main window and its panels stand.</summary>
            public void WaitForMainWindow()
            {
                // Waits up to 600 times 100 ms, a minute, for the layout file, and stops early if
                // the process has exited. The assertion message then carries the collected error
                // output.
                for (int i = 0; i < 600 && !File.Exists(LayoutFile) && !Process.HasExited; i++)
                    Thread.Sleep(100);
                Assert.True(File.Exists(LayoutFile), "main window did not come up: " + string.Join("\n", Errors));
                // A further 2 s lets the window settle before keys are sent to it.
                Thread.Sleep(2000);
            }

            public string Setting(string key)
            {
                string oldAppData = Environment.GetEnvironmentVariable("APPDATA");
                Environment.SetEnvironmentVariable("APPDATA", AppData);
                // Reads the setting through the same APPDATA redirection; ToString fails if the
                // key is missing.
                string value = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings")[key].ToString();
                Environment.SetEnvironmentVariable("APPDATA", oldAppData);
                return value;
            }

            /// <summary>Sends key strokes to the main window.</summary>
            public void Keys(params string[] keys)
            {
                // Takes the first window whose title starts with "MagHyst modular". windowfocus
                // --sync returns only once that window has focus, and 700 ms between keys gives
                // menus and dialogs time to open.
                string window = Run("xdotool", "search --name \"^MagHyst modular\"").Split('\n')[0].Trim();
                Run("xdotool", "windowfocus --sync " + window);
                foreach (string key in keys)
                {
                    Run("xdotool", "key " + key);
                    Thread.Sleep(700);
                }
            }

            private static string Run(string file, string arguments)
            {
                Process p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
                // Reads all output before WaitForExit, so the child never blocks on a full output
                // pipe.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }

            public void Dispose()
            {
                // Kills the program only if it is still running. The wait then also covers the
                // runs that closed by themselves.
                if (!Process.HasExited)
                    Process.Kill();
                Process.WaitForExit();
            }
        }

        [Fact]
        public void StartPathShowsTheMainWindowWithTreeAndStartPage()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.WaitForMainWindow();

                Assert.False(run.Process.HasExited);
                Assert.DoesNotContain(run.Errors, line => line.Contains("Exception"));
                // The saved layout holds the zones with the panels they show: the project tree panel
                // and, in the working zone, the start page (RootPanel) of the selected root node.
                XElement layout = XElement.Load(run.LayoutFile);
                XElement[] zones = layout.Elements("Zone").ToArray();
                // The layout must list a panel with this Key in some zone.
                Assert.Contains(zones.SelectMany(z => z.Elements("Panel")), p => (string)p.Attribute("Key") == "{039B5F36-2D24-4233-A5CE-E9CA1A61CEA2}");
                XElement workingZone = zones.Single(z => (string)z.Attribute("ID") == "d0d9fca5-a8ec-4edb-a72e-55117203f642");
                Assert.Equal("6f99e4d1-36f0-4312-b2cd-4db3addf3adb", (string)workingZone.Element("Panel").Attribute("ID"));
            }
        }

        [Fact]
        public void LanguageSwitchWritesTheSettingAndClosesTheProgram()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.WaitForMainWindow();
                // View menu, down to "English" (German is checked and disabled), confirm the question.
                run.Keys("alt+a", "Down", "Down", "Down", "Return", "Return");

                // Allows up to 30 s for the program to close after the language question is
                // confirmed.
                Assert.True(run.Process.WaitForExit(30000), "program did not close");
                Assert.Equal("en-US", run.Setting("Language"));
            }
        }

        [Fact]
        public void LanguageSwitchAnsweredNoKeepsLanguageAndProgram()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.WaitForMainWindow();
                // Tab moves the focus off the default button of the question before Return, so the
                // question is answered No.
                run.Keys("alt+a", "Down", "Down", "Down", "Return", "Tab", "Return");

                // The program must still be running after 3 s, and the language setting must stay
                // at de-DE.
                Assert.False(run.Process.WaitForExit(3000));
                Assert.Equal("de-DE", run.Setting("Language"));
            }
        }

        [Fact]
        public void SettingsViewerListsTheSettings()
        {
            // The viewer test writes its settings into a fresh folder and reads them in this
            // process.
            string appData = Path.Combine(Path.GetTempPath(), "maghyst-viewer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appData);
            Environment.SetEnvironmentVariable("APPDATA", appData);
            UserSettingsStorage settings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");
            ((Hashtable)settings).Add("DatasheetFormat", ".html");
            settings.Save();

            // The viewer takes the settings of the registered main window; only that field is used here.
            MainForm mainForm = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
            // The constructor never ran on this object, so its finalizer is suppressed as well.
            GC.SuppressFinalize(mainForm);
            mainForm.userSettings = settings;
            // The viewer looks up the registered main window under the name "MainForm" to get the
            // settings.
            ObjectFactory.RegisterInstance(typeof(MainForm), "MainForm", mainForm);

            using (SettingsEditorForm viewer = new SettingsEditorForm())
            {
                viewer.Show();
                TableLayoutPanel table = viewer.Controls.OfType<TableLayoutPanel>().Single();
                string[] cells = table.Controls.Cast<Control>().Select(c => c.Text).ToArray();

                // header row, then name and value of every setting, in name order
                Assert.Equal(new[] { "Parameter", "Value" }, cells.Take(2));
                // Two header cells, then two cells per setting. With 5 settings, for example, the
                // table would have 12 cells.
                Assert.Equal(2 + 2 * settings.Count, cells.Length);
                // After the header, names sit at even positions and values at odd ones, so each
                // value directly follows its name.
                string[] names = cells.Skip(2).Where((c, i) => i % 2 == 0).ToArray();
                Assert.Equal(names.OrderBy(n => n).ToArray(), names);
                int datasheetFormat = Array.IndexOf(cells, "DatasheetFormat");
                Assert.Equal(".html", cells[datasheetFormat + 1]);
                viewer.Close();
            }
        }
    }
}
