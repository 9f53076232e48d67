/*
 * A borderless form that works as the startup splash screen or, when built with bAbout true, as an
 * about box. The constructor registers the instance with ObjectFactory as ISplashScreen and picks
 * a German or English picture from the stored Language setting. On Load the form centres itself,
 * reads the linker timestamp from the executable's PE header to show the build version and date,
 * and starts a thread. In splash mode that thread waits two seconds and then closes the form
 * through CloseForm, which marshals onto the UI thread. A click anywhere closes the form, and
 * CloseSplashScreen fades it out before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;
using System.Threading;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Interfaces;
using System.Reflection;

namespace SYTARA.Mechatronik.MagHyst
{
    public class SplashWindow : System.Windows.Forms.Form,ISplashScreen
    {
        delegate void CloseFormCallback();

        myString LocalText = new myString();

        private ManualResetEvent MResetEvent;
        private System.Windows.Forms.Label buildVersion;
        private System.Windows.Forms.Label programNameLabel;
        private System.Windows.Forms.Label copyrightLabel;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.Label developedByLabel;

        private bool IsAboutBox;
        UserSettingsStorage userSettings;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public SplashWindow(bool bAbout)
        {
            // Registration happens before any control exists, so other code can already look up
            // this instance through ObjectFactory while the form is still being built.
            ObjectFactory.RegisterInstance(typeof(ISplashScreen), "ISplashScreen", this);

            userSettings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");

            this.IsAboutBox = bAbout;

            InitializeComponent();

            // This runs after InitializeComponent so that it replaces the English default the
            // designer sets; any value other than exactly "de-DE" keeps the English image.
            String Language=userSettings["Language"].ToString();
            if (Language=="de-DE")
            {
                this.pictureBox1.Image = global::SYTARA.Mechatronik.MagHyst.Properties.Resources.Splashscreen_2015_de;
            }
            else
            {
                this.pictureBox1.Image = global::SYTARA.Mechatronik.MagHyst.Properties.Resources.Splashscreen_2015_en;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashWindow));
            this.buildVersion = new System.Windows.Forms.Label();
            this.programNameLabel = new System.Windows.Forms.Label();
            this.copyrightLabel = new System.Windows.Forms.Label();
            this.versionLabel = new System.Windows.Forms.Label();
            this.developedByLabel = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buildVersion
            // 
            resources.ApplyResources(this.buildVersion, "buildVersion");
            this.buildVersion.BackColor = System.Drawing.Color.Black;
            this.buildVersion.ForeColor = System.Drawing.Color.White;
            this.buildVersion.Name = "buildVersion";
            // 
            // programNameLabel
            // 
            resources.ApplyResources(this.programNameLabel, "programNameLabel");
            this.programNameLabel.BackColor = System.Drawing.Color.Black;
            this.programNameLabel.ForeColor = System.Drawing.Color.White;
            this.programNameLabel.Name = "programNameLabel";
            // 
            // copyrightLabel
            // 
            resources.ApplyResources(this.copyrightLabel, "copyrightLabel");
            this.copyrightLabel.BackColor = System.Drawing.Color.Black;
            this.copyrightLabel.ForeColor = System.Drawing.Color.White;
            this.copyrightLabel.Name = "copyrightLabel";
            // 
            // versionLabel
            // 
            resources.ApplyResources(this.versionLabel, "versionLabel");
            this.versionLabel.BackColor = System.Drawing.Color.Black;
            this.versionLabel.ForeColor = System.Drawing.Color.White;
            this.versionLabel.Name = "versionLabel";
            // 
            // developedByLabel
            // 
            resources.ApplyResources(this.developedByLabel, "developedByLabel");
            this.developedByLabel.BackColor = System.Drawing.Color.Black;
            this.developedByLabel.ForeColor = System.Drawing.Color.White;
            this.developedByLabel.Name = "developedByLabel";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.Image = global::SYTARA.Mechatronik.MagHyst.Properties.Resources.Splashscreen_2015_en;
            this.pictureBox1.InitialImage = global::SYTARA.Mechatronik.MagHyst.Properties.Resources.Splashscreen_2015_en;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.picture_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buildVersion);
            this.Controls.Add(this.developedByLabel);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.copyrightLabel);
            this.Controls.Add(this.programNameLabel);
            this.Controls.Add(this.pictureBox1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashWindow";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OnLoad);
            this.Click += new System.EventHandler(this.OnSplashScreenClick);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        // Thread Procedure to draw form for 2 Seconds
        private void DrawSplashWindow()
        {
            // In about-box mode the thread ends at once, and the form stays open until it is
            // clicked.
            if (!IsAboutBox)
            {
                // Wait for 2 Seconds
                MResetEvent = new ManualResetEvent(false);
                // Nothing here signals the event, so the wait always times out after 2000 ms and
                // acts as a delay.
                MResetEvent.WaitOne(2000, true);
                // Automatically Close the form after 2 seconds
                CloseForm();
            }
        }

        public void CloseForm()
        {
            // The timer thread lands here off the UI thread; Invoke re-enters this method on the
            // UI thread and blocks until the close has run.
            if (this.InvokeRequired)
            {
                var d = new CloseFormCallback(CloseForm);
                this.Invoke(d, new object[] { });
            }
            else
            {
                this.Close();
            }
        }

        private void OnLoad(Object sender, EventArgs e)
        {
            // Place Window in the Center of the screen
            Rectangle r = Screen.PrimaryScreen.WorkingArea;
            // For example, a 1920x1040 work area and a 400x300 form give x = 960 - 200 = 760 and y
            // = 520 - 150 = 370.
            this.Location = new Point(
                r.Width / 2 - this.Size.Width / 2,
                r.Bottom / 2 - this.Size.Height / 2);

            // 0x3C holds the file offset of the PE signature, and TimeDateStamp sits 8 bytes after
            // it, past the 4-byte signature, Machine and NumberOfSections.
            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;

            //3c is the address of the pointer to the PE header, 8 is the linker timestamp
            byte[] b = new byte[2048];
            // Only the first 2048 bytes are read, so the PE header pointer must fall inside that
            // buffer.
            System.IO.Stream s = new System.IO.FileStream(Application.StartupPath + "\\MagHyst.exe", System.IO.FileMode.Open, System.IO.FileAccess.Read);
            s.Read(b, 0, 2048);
            s.Close();
            //lookup the pointer to the PE header
            int i = BitConverter.ToInt32(b, c_PeHeaderOffset);
            //retrieve the timestamp integer
            int secondsSince1970 = BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
            // The timestamp counts seconds since 1970-01-01 UTC; adding the local UTC offset for
            // that date turns it into a local date for display.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            dt += System.TimeZone.CurrentTimeZone.GetUtcOffset(dt);

            // Format Version Information
            buildVersion.Text = "Build: " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + " | BuildDate: " + dt.ToShortDateString();

            // Start the Thread
            ThreadStart ts = new ThreadStart(DrawSplashWindow);
            Thread t = new Thread(ts);
            t.Start();
        }

        private void OnSplashScreenClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void picture_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        // Fade out and close
        public void CloseSplashScreen()
        {
            // Opacity steps 1.00, 0.97 … 0.01, which is 34 steps of 35 ms each, about 1.2 s, and
            // it blocks the calling thread; Close then removes the form before opacity reaches 0.
            for (double i = 100; i >= 0; i -= 3.0)
            {
                this.Opacity = i / 100;
                Thread.Sleep(35);
            }
            this.Close();
        }

    }
}
