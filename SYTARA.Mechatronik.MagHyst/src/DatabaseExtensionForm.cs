/*
 * Runs a database extension with a progress window. DoExtension first calls ShowForm, which
 * creates the temp table and reads the start counts on the UI thread. It then starts a
 * BackgroundWorker whose TransferData loop moves points in chunks of adaptive size.
 * ProgressChanged runs on the UI thread and either refreshes labels and the bar or, for -1, turns
 * the button into a close button. RunWorkerCompleted finalizes the extension only after a clean,
 * unstopped, complete transfer. The cancel button, form closing and the worker loop share the
 * forceStop flag and the point counters.
 */
using System;
using System.Windows.Forms;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst
{
    public partial class DatabaseExtensionForm : Form
    {
        public DatabaseExtensionForm()
        {
            InitializeComponent();

            Translate();

            bgWorkerTransfer = new System.ComponentModel.BackgroundWorker();
            bgWorkerTransfer.WorkerReportsProgress = true;
            bgWorkerTransfer.WorkerSupportsCancellation = true;
            bgWorkerTransfer.DoWork += BgWorkerTransfer_DoWork;
            bgWorkerTransfer.RunWorkerCompleted += BgWorkerTransfer_RunWorkerCompleted;
            bgWorkerTransfer.ProgressChanged += BgWorkerTransfer_ProgressChanged;
        }

        /// <summary>
        /// TransferData reports -1 when ExtendTransferCharts returns -1. It reports 0 after each
        /// chunk and 100 when nothing is left, and both of those values refresh the form.
        /// </summary>
        private void BgWorkerTransfer_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == -1)
            {
                CancelDatabaseExtensionButton.Text = LocalText.getLocalString("String375");    //"close";
            }
            else
            {
                UpdateFormContents();
            }
        }

        private void BgWorkerTransfer_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Finalization runs only when no error occurred, the user did not stop and nothing is left to transfer.
            if (e.Error != null)
            {
                // An exception thrown in TransferData on the worker thread arrives here as
                // e.Error, and finalization is skipped.
                MessageBox.Show(e.Error.Message, LocalText.getLocalString("String379"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (!forceStop && DataBase.GetPointsToTransfer() == 0)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.CancelDatabaseExtensionButton.Enabled = false;
                databaseExtensionText.Text = LocalText.getLocalString("String381");   //"Finalizing extension. This may take a moment.";

                if (DataBase.FinalizeExtension())
                {
                    // The main form instance is fetched by name so that its extend menu item
                    // follows whether the database can still be extended.
                    MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
                    mainForm.EnableExtendDatabaseToolStripMenuItem(DataBase.CanExtend());
                    databaseExtensionText.Text = LocalText.getLocalString("String382"); //"Database extended successfully";

                }
                else
                {
                    MessageBox.Show(LocalText.getLocalString("String378"), LocalText.getLocalString("String379"), MessageBoxButtons.OK, MessageBoxIcon.Error); //"Finalization failed. Database remains extended. It is recommended to reexecute the Extension Process to finalize it completely.", "Extension Terminated"
                }
            }
            // Every branch ends with the close text, so the next click hides the form instead of
            // setting forceStop.
            CancelDatabaseExtensionButton.Text = LocalText.getLocalString("String375");       //"close";
            CancelDatabaseExtensionButton.Enabled = true;
            Cursor.Current = Cursors.Default;
        }

        private void BgWorkerTransfer_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            TransferData();
        }

        private void Translate()
        {
            this.Text = LocalText.getLocalString("String368");  //"Datenbankerweiterung";
            databaseExtensionText.Text = LocalText.getLocalString("String380");
            PointsLabel.Text = LocalText.getLocalString("String371");        //punkte"
            totalLabel.Text = LocalText.getLocalString("String372");         //"gesamt";
            convertedLabel.Text = LocalText.getLocalString("String373");     //"bearbeitet";
            CancelDatabaseExtensionButton.Text = LocalText.getLocalString("String374");  //"Abbrechen";
            elapsedTimeLabel.Text = LocalText.getLocalString("String376");   //"verstrichene Zeit";
            remainingTimeLabel.Text = LocalText.getLocalString("String377");  //"geschätzte verbleibende Zeit";
        }

        private void CancelDatabaseExtensionButton_Click(object sender, EventArgs e)
        {
            // The button's role is read from its text: with the close text it hides the form,
            // otherwise it sets forceStop. The worker only sees forceStop between chunks, so a
            // running chunk still completes.
            if (CancelDatabaseExtensionButton.Text == LocalText.getLocalString("String375"))
            {
                this.Hide();
            }
            else
            {
                forceStop = true;
            }
        }

        /// <summary>
        /// Set on the UI thread and read by the worker loop; only the cancel path sets it.
        /// </summary>
        private bool forceStop = false;

        /// <summary>
        /// Starts at the count already transferred by earlier runs, so the bar shows overall
        /// progress.
        /// </summary>
        private uint pointsDone = 0;
        /// <summary>
        /// Holds pointsDone as it was when this run started, so the remaining-time estimate uses
        /// only this run's rate.
        /// </summary>
        private uint pointsTotalStart = 0;
        /// <summary>
        /// Refreshed from the database on every progress update; the worker loop reads it as its
        /// end condition.
        /// </summary>
        private uint pointsCountTotal = 0;

        private readonly System.ComponentModel.BackgroundWorker bgWorkerTransfer = null;
        private readonly System.Diagnostics.Stopwatch runTime = new System.Diagnostics.Stopwatch();
        private long elapsed = 0;
        private long remain = 0;

        private static readonly myString LocalText = new myString();

        private void TransferData()
        {
            System.Diagnostics.Stopwatch chunkStopwatch = new System.Diagnostics.Stopwatch();
            // Starting chunk size, adjusted after each successful chunk below.
            int chunksize = 2500;

            while (pointsDone < pointsCountTotal && !forceStop)
            {
                int processedPoints;
                chunkStopwatch.Start();
                // A result of 0 means nothing is left, -1 ends the run with the close button, and
                // any other value is the number of points moved.
                processedPoints = DataBase.ExtendTransferCharts(chunksize);
                chunkStopwatch.Stop();

                if (processedPoints == 0)
                {
                    bgWorkerTransfer.ReportProgress(100);   //wenn nichts mehr in Originaltabelle, dann auch Backgroundworker done melden
                    return;
                }
                else if (processedPoints != -1)
                {
                    pointsDone += (uint)processedPoints;
                    bgWorkerTransfer.ReportProgress(0);
                    // Keeps each chunk between about 1 and 2 seconds. For example, 2500 points in
                    // 800 ms gives 3000 next; a 2500 ms chunk drops it by 500, but never below
                    // 500.
                    if (chunkStopwatch.ElapsedMilliseconds < 1000)
                    {
                        chunksize += 500;
                    }
                    else if (chunkStopwatch.ElapsedMilliseconds > 2000 && chunksize > 500)
                    {
                        chunksize = chunksize - 500;
                    }
                    // Reset happens only here, because the other two branches return.
                    chunkStopwatch.Reset();
                }
                else
                {
                    bgWorkerTransfer.ReportProgress(-1);
                    return;
                }
            }
        }
     
        /// <summary>
        /// update the form controls (labels and progressbar)
        /// </summary>
        private void UpdateFormContents()
        {
            pointsCountTotal = DataBase.GetPointsCount();

            // For example, 1250 of 5000 points gives 25.
            extendDatabaseProgressBar.Value = (int)((float)pointsDone / (float)pointsCountTotal * 100);

            elapsed = runTime.ElapsedMilliseconds;
            // Before the first chunk of this run there is no rate yet, and the guard also avoids
            // dividing by zero.
            if (pointsDone == pointsTotalStart)
            {
                remain = 0;
            }
            else
            {
                // Scales the elapsed time by the share of points still to do, multiplying before
                // dividing to keep integer precision. For example, 60000 ms elapsed with start
                // 1000, done 2000 and total 5000 gives 60000*4000/1000 - 60000 = 180000 ms, shown
                // as 3:00.
                remain = elapsed * (pointsCountTotal - pointsTotalStart) / (pointsDone - pointsTotalStart) - elapsed;
            }
            elapsedTime.Text = TimeOutput(elapsed);
            remainingTime.Text = TimeOutput(remain);

            convertedPoints.Text = pointsDone.ToString();
            pointsCount.Text = pointsCountTotal.ToString();

            this.Update();
        }
        
        /// <summary>
        /// print hh:mm:ss in a string, whene hh and mm are not printed, if hh or mm are zero
        /// </summary>
        /// <param name="timeInMilliSeconds">input time in milliseconds</param>
        /// <returns></returns>
        private string TimeOutput(long timeInMilliSeconds)
        {
            var valueToPrint = "";

            //calculate hh:mm:ss
            var totalSeconds = timeInMilliSeconds / 1000;
            // Hours appear only from 3600 s up, and minutes are then padded to two digits. For
            // example, 3725000 ms gives 1:02:05, 65000 ms gives 1:05 and 5000 ms gives 0:05.
            if (totalSeconds > 3599)
            {
                var hours = totalSeconds / 3600;
                valueToPrint = valueToPrint + hours.ToString() + ":";
                totalSeconds = totalSeconds - (hours * 3600);
            }
            if (totalSeconds > 59)
            {
                var minutes = totalSeconds / 60;
                if (valueToPrint.Length > 0)
                {
                    valueToPrint = valueToPrint + minutes.ToString("00") + ":";
                }
                else
                {
                    valueToPrint = valueToPrint + minutes.ToString() + ":";
                }
                totalSeconds = totalSeconds - (minutes * 60);
            }
            if (valueToPrint.Length > 0)
            {
                valueToPrint = valueToPrint + totalSeconds.ToString("00");
            }
            else
            {
                valueToPrint = valueToPrint + "0:" + totalSeconds.ToString("00");
            }

            return valueToPrint;
        }

        private void ShowForm()
        {
            Cursor.Current = Cursors.WaitCursor;
            this.CancelDatabaseExtensionButton.Enabled = false;

            this.Show();
            this.Update();

            // The temp table and the counts are set up on the UI thread while the wait cursor
            // shows and the button is disabled.
            DataBase.CreateTempExtendTable();

            databaseExtensionText.Text = LocalText.getLocalString("String369");          //"Datenbankerweiterung läuft. Alle Funktionalitäten des Programms ausser dem Schließen stehen während der Ausführung nicht zur Verfügung. Dies kann je nach DB-Größe einige Stunden dauern. Es wird empfohlen einen Timesaver zu starten, der unnötigen Speicherverbrauch durch das Terminieren von Schreibprozessen abwendet.";

            pointsCountTotal = DataBase.GetPointsCount();

            // Taken as the start value so that a resumed extension continues from the points moved
            // earlier.
            pointsDone = DataBase.GetPointsCountTransfered();
            pointsTotalStart = pointsDone;

            pointsCount.Text = pointsCountTotal.ToString();
            convertedPoints.Text = pointsDone.ToString();

            this.Update();
            this.CancelDatabaseExtensionButton.Enabled = true;
            Cursor.Current = Cursors.Default;

            // Started only after setup, so the elapsed time covers the transfer alone.
            runTime.Start();
        }

        private void DatabaseExtensionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the window acts like the button: it hides the form or sets forceStop.
            // e.Cancel is not set, so the close itself goes ahead.
            CancelDatabaseExtensionButton_Click(sender, e);
        }

        internal void DoExtension()
        {
            ShowForm();
            // The worker starts after ShowForm so that pointsCountTotal and pointsDone are set
            // before the loop reads them.
            bgWorkerTransfer.RunWorkerAsync();
        }
    }
}
