/*
 * Wraps a Stopwatch to measure an interval in seconds. Start creates a fresh stopwatch, so Stop
 * and Duration need Start to have been called first.
 */
using System.Diagnostics;

namespace SYTARA.Mechatronik.MagHyst
{
    class HighPerformanceTimer
    {
        private Stopwatch stopWatch;

        public HighPerformanceTimer() { }

        public void Start()
        {
            stopWatch = new Stopwatch();
            stopWatch.Start();
        }

        public void Stop()
        {
            stopWatch.Stop();
        }

        public double Duration
        {
            get { return stopWatch.ElapsedMilliseconds / 1000.0; }
        }
    }
}
