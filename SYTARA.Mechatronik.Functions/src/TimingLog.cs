using System;
using System.Diagnostics;
using System.IO;

namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Writes time stamped entries to a log file, each with the milliseconds since the log was created.
    /// </summary>
    public class TimingLog
    {
        private readonly string fileName;
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public TimingLog() : this("TimingLog.log")
        {
        }

        public TimingLog(string fileName)
        {
            this.fileName = fileName;
        }

        public void AddEntry(string text)
        {
            File.AppendAllText(fileName, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1,10:F1} ms\t{2}{3}",
                DateTime.Now, watch.Elapsed.TotalMilliseconds, text, Environment.NewLine));
        }
    }
}
