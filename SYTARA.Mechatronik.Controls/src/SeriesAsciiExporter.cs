using System;
using System.Collections.Generic;
using System.IO;

namespace SYTARA.Mechatronik.Controls
{
    /// <summary>
    /// Writes a series collection to a text file: an optional line with the bridge resistance Ri,
    /// a line with the legends, a line with the axis labels, then one row per point index with an
    /// X and a Y column for each series, separated by tabs. Shorter series leave their columns empty.
    /// </summary>
    public class SeriesAsciiExporter
    {
        private SeriesCollection seriesCollection;

        public SeriesAsciiExporter(SeriesCollection seriesCollection)
        {
            this.seriesCollection = seriesCollection;
        }

        /// <summary>
        /// File the export is written to.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Bridge resistance Ri as shown in its text box; written into the export when set.
        /// </summary>
        public string widerstandTB { get; set; }

        public void Export()
        {
            List<double[]> xs = new List<double[]>();
            List<double[]> ys = new List<double[]>();
            string legends = "", labels = "";
            int rows = 0;
            foreach (Series series in seriesCollection)
            {
                lock (series.WriteLock)
                {
                    xs.Add(series.X.ToArray());
                    ys.Add(series.Y.ToArray());
                    legends += series.Legend + "\t\t";
                    labels += series.XLabel + "\t" + series.YLabel + "\t";
                }
                rows = Math.Max(rows, series.Count);
            }

            using (StreamWriter writer = new StreamWriter(FileName))
            {
                if (!string.IsNullOrEmpty(widerstandTB))
                {
                    writer.WriteLine("Ri\t" + widerstandTB);
                }
                writer.WriteLine(legends.TrimEnd('\t'));
                writer.WriteLine(labels.TrimEnd('\t'));
                for (int i = 0; i < rows; i++)
                {
                    string line = "";
                    for (int s = 0; s < xs.Count; s++)
                    {
                        bool has = i < xs[s].Length && i < ys[s].Length;
                        line += (has ? xs[s][i].ToString() + "\t" + ys[s][i].ToString() : "\t") + "\t";
                    }
                    writer.WriteLine(line.TrimEnd('\t'));
                }
            }
        }
    }
}
