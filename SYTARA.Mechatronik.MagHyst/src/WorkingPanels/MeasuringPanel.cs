/*
 * Shows a fixed, non-dockable HTML page for the measuring view. The page is read from the
 * HTMLFiles subfolder named by the user's "Language" setting.
 */
using System;
using Microsoft.Data.SqlClient;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;

using RaldeVel.RAM;

using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.MagHyst.CM;

using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    public partial class MeasuringPanel : BaseWorkingPanel
    {
        private UserSettingsStorage userSettings = null;

        // ***************************************************************************************
        // Öffentliche Methoden

        // Konstruktor
        public MeasuringPanel()
        {
            // userSettings is taken from the MainForm that ObjectFactory returns, and it is needed
            // before the HTML path can be built.
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            userSettings = mainForm.userSettings;

            InitializeComponent();
            this.TabIndex = 1;
            
            // Html File einlesen
            string HTMLFilePath = Application.StartupPath + "\\HTMLFiles\\" + userSettings["Language"].ToString();
            string StartPageText = File.ReadAllText(HTMLFilePath + "\\MeasuringPanel.html");
            // Relative attribute values are made absolute, so ="./img.png" becomes
            // ="<StartupPath>\HTMLFiles\<Language>/img.png"; this lets the page, given as text,
            // find its files.
            webBrowser1.DocumentText = StartPageText.Replace("=\".", "=\"" + HTMLFilePath);
        }
    }
}
