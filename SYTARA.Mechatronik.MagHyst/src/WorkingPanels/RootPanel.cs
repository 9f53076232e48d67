/*
 * Shows the start page in a fixed, non-dockable browser, read from the HTML folder for the user's
 * "Language" setting. If "ShowNewsOnStart" is true, the page's online_news marker is replaced by
 * HTML downloaded while the panel is constructed.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

using SYTARA.Mechatronik.Functions;

using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    public partial class RootPanel : BaseWorkingPanel
    {
        private UserSettingsStorage userSettings = null;

        private myString LocalText = new myString();

        // ***************************************************************************************
        // Öffentliche Methoden

        // Konstruktor
        public RootPanel()
        {
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            userSettings = mainForm.userSettings;

            InitializeComponent();
            this.TabIndex = 0;

            // Html File einlesen
            string HTMLFilePath = Application.StartupPath + "\\HTMLFiles\\" + userSettings["Language"].ToString();
            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException for any other text.
            if (Convert.ToBoolean(userSettings["ShowNewsOnStart"].ToString()))
            {
                string StartPageText = File.ReadAllText(HTMLFilePath + "\\RootPanel.html");
                // The download is synchronous, so the constructor waits for it to finish.
                webBrowser1.DocumentText = StartPageText.Replace("=\".", "=\"" + HTMLFilePath).Replace("<!-- online_news -->", GetOnlineNewsHTML());
            }
            else
            {
                string StartPageText = File.ReadAllText(HTMLFilePath + "\\RootPanel.html");
                webBrowser1.DocumentText = StartPageText.Replace("=\".", "=\"" + HTMLFilePath);
            }
        }

        private string GetOnlineNewsHTML()
        {
            using (WebClient client = new WebClient())
            {
                try
                {
                    string url = "";
                    string cultureName = Application.CurrentCulture.Name;
                    // Only the exact culture de-DE gets the German page, so de-AT and de-CH get
                    // the English one.
                    if (cultureName == "de-DE")
                    {
                        url = "https://vendor.example/online_news_de.html";
                    }
                    else
                    {
                        url = "https://vendor.example/online_news_en.html";
                    }

                    // Lets the default proxy authenticate with the logged-on user's credentials.
                    client.Proxy.Credentials = CredentialCache.DefaultCredentials;
                    return client.DownloadString(url);
                }
                catch (WebException)
                {
                    // On a network failure the marker is replaced by nothing and the page still
                    // loads; any other exception type is not caught here.
                    return "";
                }
            }
        }
    }
}
