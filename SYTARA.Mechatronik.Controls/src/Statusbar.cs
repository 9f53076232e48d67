/*
 * A status-bar control that also registers itself as the application's IStatusbarService. It
 * starts with four panels, left to right: a stretching info panel, a colored status light, a slot
 * for a waiting or progress bar, and a date/time clock. A 100 ms timer keeps the clock panel
 * current. Custom panels are inserted just before the last two panels. After any panel is added or
 * removed, and whenever the control is resized, Statusbar_SizeChanged recomputes the width of the
 * first panel. Calls that may come from worker threads are marshalled back to the UI thread with
 * Invoke.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Nevron.UI.WinForm.Controls;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.Controls
{
    [ToolboxBitmap(typeof(Statusbar), "StatusbarToolBoxBitmap")]
    public class Statusbar : NStatusBar, IStatusbarService, System.ComponentModel.INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// These two flags mirror whether the date/time panel and the progress panel are currently
        /// in Panels; the constructor sets both to true because InitializeComponent adds both
        /// panels.
        /// </summary>
        private bool dateTimeVisible;
        private Timer timer;
        private System.ComponentModel.IContainer components;
        private bool progressBarVisible;
        private NStatusBarPanel dateTimePanel;
        private NStatusBarPanel infoPanel;
        private NStatusBarPanel progressBarPanel;
        private NStatusBarPanel statusBarPanel;
        /// <summary>
        /// The waiting bar and the progress bar take turns as the hosted control of
        /// progressBarPanel; each Begin/Progress call swaps which one is shown.
        /// </summary>
        private readonly NWaitingBar waitingBar;
        private readonly NWaitingBar statusBar;
        private readonly NProgressBar progressBar;

        #endregion Private Fields

        #region Public Constructors

        public Statusbar()
        {
            // Registration happens before InitializeComponent, so the service is already
            // resolvable while the panels are still being built.
            ObjectFactory.RegisterInstance(typeof(IStatusbarService), "IStatusbarService", this);
            InitializeComponent();

            // create waiting bar panel
            waitingBar = new NWaitingBar();
            waitingBar.Size = new Size(200, waitingBar.Height);
            waitingBar.Visible = false;

            // create progress bar panel
            progressBar = new NProgressBar();
            progressBar.Size = new Size(200, progressBar.Height);
            progressBar.Visible = false;
            progressBar.Properties.ShowText = true;

            // create status bar panel
            statusBar = new NWaitingBar();
            statusBar.Size = new Size(20, statusBar.Height);
            statusBar.Visible = true;
            statusBarPanel.Visible = true;
            // The status light starts green, which is the same state SetAmpelReady produces.
            statusBarPanel.BackColor = Color.Green;

            // add padding
            progressBarPanel.Padding = new Nevron.UI.NPadding(2);

            // add date time
            dateTimePanel.Text = System.DateTime.Now.ToString();

            // start timer
            timer.Start();
            dateTimeVisible = true;
            progressBarVisible = true;
        }

        #endregion Public Constructors

        #region Private Methods

        private void SetAmpelfarbe(Color farbe)
        {
            statusBarPanel.BackColor = farbe;
        }

        public void SetAmpelReady()
        {
            SetAmpelfarbe(Color.Green);
        }

        public void SetAmpelBusy()
        {
            SetAmpelfarbe(Color.Red);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            dateTimePanel.Text = System.DateTime.Now.ToString();
            this.Refresh();
        }

        #endregion Private Methods

        #region Public Events

            public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Private Delegates

        private delegate void PanelTextCallback(string name, string text);

        private delegate void WaitingBarTextCallback(string text);

        #endregion Private Delegates

        #region Public Methods

        // adds a custom status bar panel with text and width
        public int AddPanel(string name, string text, int width)
        {
            NStatusBarPanel customPanel = new NStatusBarPanel(text);
            customPanel.Name = name;
            customPanel.Width = width;

            // With the four default panels, Count - 2 is 2, so the new panel lands before the
            // progress and date/time panels. The position is counted from the end, so it shifts if
            // either of those panels has been hidden.
            Panels.Insert(Panels.Count - 2, customPanel);

            Statusbar_SizeChanged(null, null);
            // After the insert, Count - 3 equals the old Count - 2, which is the new panel's
            // index. For example, with 4 panels the panel goes in at 2, Count becomes 5, and 2 is
            // returned.
            return Panels.Count - 3;
        }

        // adds a custom status bar panel with text and automatic width
        public int AddPanel(string name, string text)
        {
            NStatusBarPanel customPanel = new NStatusBarPanel(text);
            customPanel.Name = name;
            customPanel.AutoSize = StatusBarPanelAutoSize.Contents;

            Panels.Insert(Panels.Count - 2, customPanel);

            Statusbar_SizeChanged(null, null);
            return Panels.Count - 3;
        }

        public object GetPanelByName(string name)
        {
            foreach (NStatusBarPanel panel in Panels)
            {
                // Only the first panel with a matching name is returned; if no panel matches, the
                // result is null.
                if (panel.Name == name)
                {
                    return panel;
                }
            }
            return null;
        }

        public object GetPanel(int index)
        {
            // An index at or beyond Count yields null instead of throwing.
            if (index < Panels.Count)
            {
                return Panels[index];
            }
            return null;
        }

        public void RemovePanel(object panel)
        {
            if (panel != null)
            {
                Panels.Remove(panel as StatusBarPanel);
            }
            // refresh width
            Statusbar_SizeChanged(null, null);
        }

        public void RemovePanel(int index)
        {
            // Negative indexes are ignored, but the first panel's width is recalculated either
            // way.
            if (index >= 0)
            {
                Panels.RemoveAt(index);
            }
            // refresh width
            Statusbar_SizeChanged(null, null);
        }

        public void WaitingBarBeginWaiting()
        {
            progressBarPanel.Control = waitingBar;
            waitingBar.Visible = true;
            progressBar.Visible = false;
            waitingBar.BeginWait();
        }

        /// <summary>
        /// Unlike the parameterless overload, this sets the text before showing the bar and does
        /// not touch the progress bar's visibility.
        /// </summary>
        public void WaitingBarBeginWaiting(string text)
        {
            waitingBar.Properties.Text = text;
            progressBarPanel.Control = waitingBar;
            waitingBar.Visible = true;
            waitingBar.BeginWait();
        }

        public bool StatusPanel_Measuring()
        {
            // Returns true only for yellow or red. For example, it is true after SetAmpelBusy
            // (red) and false after SetAmpelReady (green).
            if (statusBarPanel.BackColor == Color.Yellow || statusBarPanel.BackColor == Color.Red)
            {
                return true;
            }
            return false;
        }

        public void WaitingBarEndWaiting()
        {
            waitingBar.EndWait();
            // The text is cleared so the next BeginWaiting without text does not show the previous
            // message.
            waitingBar.Properties.Text = "";
            waitingBar.Visible = false;
        }

        public void WaitingBarText(string text)
        {
            // When called off the UI thread, the method re-invokes itself through the delegate and
            // runs the else branch on the control's thread.
            if (waitingBar.InvokeRequired)
            {
                WaitingBarTextCallback d = new WaitingBarTextCallback(WaitingBarText);
                waitingBar.Invoke(d, new object[] { text });
            }
            else
            {
                waitingBar.Properties.Text = text;
                // refresh width
                Statusbar_SizeChanged(null, null);
            }
        }

        public void ProgressBarValue(int percentValue)
        {
            // Any running waiting animation is stopped before the progress bar takes over the
            // shared panel.
            WaitingBarEndWaiting();

            progressBarPanel.Control = progressBar;
            progressBar.Properties.Value = percentValue;
            // Only values strictly between 0 and 100 are shown. For example, 50 shows the bar,
            // while 0 or 100 hides it, so reaching 100 clears the display.
            if (percentValue < 100 && percentValue > 0)
            {
                progressBar.Visible = true;
            }
            else
            {
                progressBar.Visible = false;
            }
        }

        public void ProgressBarText(string text)
        {
            progressBar.Properties.Text = text;
        }

        #endregion Public Methods

        #region Public Properties

        public bool DateTimeVisible
        {
            get { return dateTimeVisible; }
            set
            {
                dateTimeVisible = value;
                if (value)
                {
                    // If the panel is already present, the method returns early and skips the
                    // Refresh below.
                    if (Panels.Contains(dateTimePanel))
                    {
                        return;
                    }
                    else
                    {
                        timer.Start();
                        // Re-adding appends the panel at the end, keeping the clock as the
                        // rightmost panel; the timer is only running while the panel is visible.
                        Panels.Add(dateTimePanel);
                    }
                }
                else
                {
                    timer.Stop();
                    Panels.Remove(dateTimePanel);
                }

                this.Refresh();
            }
        }

        public bool WaitingProgressBarVisible
        {
            get { return progressBarVisible; }
            set
            {
                progressBarVisible = value;
                if (value)
                {
                    if (Panels.Contains(progressBarPanel))
                    {
                        return;
                    }
                    else
                    {
                        if (Panels.Contains(dateTimePanel))
                        {
                            // Count - 1 places the progress panel just before the date/time panel,
                            // assuming the clock is last, as the DateTimeVisible setter keeps it.
                            Panels.Insert(Panels.Count - 1, progressBarPanel);
                        }
                        else
                        {
                            Panels.Add(progressBarPanel);
                        }
                    }
                }
                else
                {
                    Panels.Remove(progressBarPanel);
                }

                this.Refresh();
            }
        }

        #endregion Public Properties

        #region Public Voids

        public void PanelText(string name, string text)
        {
            // This is marshalled to the UI thread in the same way as WaitingBarText; only the
            // first panel with a matching name is updated.
            if (InvokeRequired)
            {
                PanelTextCallback d = new PanelTextCallback(PanelText);
                Invoke(d, new object[] { name, text });
            }
            else
            {
                foreach (NStatusBarPanel panel in Panels)
                {
                    if (panel.Name == name)
                    {
                        panel.Text = text;
                        break;
                    }
                }
            }
        }

        private void Statusbar_SizeChanged(object sender, EventArgs e)
        {
            if (Panels == null)
            {
                return;
            }
            if (Panels.Count < 2)
            {
                return;
            }

            int rightPanelWidth = 0;

            // Everything from index 1 onward is counted as the right-hand block; the first panel
            // takes up what is left.
            for (int i = 1; i < Panels.Count; i++)
            {
                rightPanelWidth += Panels[i].Width;
            }

            // For example, a control 800 wide with right panels of 20 + 250 + 91 = 361 gets a
            // width of 369 and a minimum of 368.
            int suggestedWidth = this.Size.Width - rightPanelWidth - 70;
            int suggestedMinWidth = this.Size.Width - rightPanelWidth - 71;

            if (suggestedWidth < suggestedMinWidth)
            {
                return;
            }
            // If the right-hand panels already fill the control, the first panel is left unchanged
            // rather than given a negative width.
            if (suggestedWidth < 0 || suggestedMinWidth < 0)
            {
                return;
            }
            // MinWidth is cleared first so that the new width is not held at the previous, larger
            // minimum when the control shrinks.
            Panels[0].MinWidth = 0;
            Panels[0].Width = suggestedWidth;
            Panels[0].MinWidth = suggestedMinWidth;
        }

        #endregion Public Voids

        #region Private Voids

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timer = new System.Windows.Forms.Timer(components);
            dateTimePanel = new NStatusBarPanel();
            progressBarPanel = new NStatusBarPanel();
            statusBarPanel = new NStatusBarPanel();
            infoPanel = new NStatusBarPanel();
            ((ISupportInitialize)dateTimePanel).BeginInit();
            ((ISupportInitialize)progressBarPanel).BeginInit();
            ((ISupportInitialize)statusBarPanel).BeginInit();
            ((ISupportInitialize)infoPanel).BeginInit();
            this.SuspendLayout();
            //
            // timer
            //
            timer.Interval = 100;
            timer.Tick += new EventHandler(Timer_Tick);
            //
            // dateTimePanel
            //
            dateTimePanel.AutoSize = StatusBarPanelAutoSize.Contents;
            dateTimePanel.MinWidth = 0;
            dateTimePanel.Name = "dateTimePanel";
            dateTimePanel.Text = "dateTimePanel";
            dateTimePanel.Width = 91;
            //
            // progressBarPanel
            //
            progressBarPanel.MinWidth = 0;
            progressBarPanel.Name = "progressBarPanel";
            progressBarPanel.Text = "progressBarPanel";
            progressBarPanel.Width = 250;
            //
            // statusBarPanel
            //
            statusBarPanel.MinWidth = 0;
            statusBarPanel.Name = "statusBarPanel";
            statusBarPanel.Text = "";
            statusBarPanel.Width = 20;
            //
            // infoPanel
            //
            infoPanel.AutoSize = StatusBarPanelAutoSize.Spring;
            infoPanel.MinWidth = 0;
            infoPanel.Name = "infoPanel";
            infoPanel.Width = 0;
            //
            // statusbar und separators
            //
            Panels.AddRange(new NStatusBarPanel[] { infoPanel, statusBarPanel, progressBarPanel, dateTimePanel });
            this.Separators = true;
            this.SizeChanged += new EventHandler(this.Statusbar_SizeChanged);
            ((ISupportInitialize)dateTimePanel).EndInit();
            ((ISupportInitialize)progressBarPanel).EndInit();
            ((ISupportInitialize)statusBarPanel).EndInit();
            ((ISupportInitialize)infoPanel).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Private Voids
    }
}
