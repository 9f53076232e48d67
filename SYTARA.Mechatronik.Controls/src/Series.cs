/*
 * Holds one chart curve: paired x and y value lists plus display settings (color, line width,
 * point drawing, axis labels, legend) and a tag for where the data came from. Most setters take a
 * shared lock object and then raise PropertyChanged for any attached listeners. The class does not
 * guard the contents of the lists, so code that reads or edits X and Y is expected to hold
 * WriteLock around that work. SetData replaces all data in one locked step and raises a single
 * notification, and Clone copies values and list contents while keeping the source's lock and
 * guid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using SYTARA.Mechatronik.Functions;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Nevron.Chart;

namespace SYTARA.Mechatronik.Controls
{
    public class Series : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Records how the series was created. The constructor sets Program and Clone carries the
        /// value over.
        /// </summary>
        public enum EnumSeriesSource
        {
            Program,
            DragDrop,
            Import
        }

        public UserSettingsStorage userSettings;
        private Object lockObject;          // lock object for multithreaded access

        private Guid dataBaseGUID;      // A guid from the database, if the data comes from the databank.
        private Color color;                // line/points color
        private float lineWidth;
        private bool drawPoints;

        private List<double> x;             // x data
        private List<double> y;             // y data
        private string xLabel;              // label for x
        private string yLabel;              // label for y
        private string legend;              // label for legend

        private EnumSeriesSource seriesSource;

        /// <summary>
        /// A new series gets a random guid, empty lists and labels, a line width of 0.1 and no
        /// points. Color is left at the struct default, Color.Empty.
        /// </summary>
        public Series()
        {
            lockObject = new Object();

            dataBaseGUID = Guid.NewGuid();

            lineWidth = 0.1f;
            drawPoints = false;

            x = new List<double>();
            y = new List<double>();
            xLabel = "";
            yLabel = "";
            legend = "";

            seriesSource = EnumSeriesSource.Program;
        }

        /// <summary>
        /// Lock object for multithreaded access 
        /// </summary>
        [Browsable(false)]
        public Object WriteLock
        {
            get
            {
                // This is the same object every locking setter and SetData use, so external code
                // that locks it is serialized with those writes.
                return lockObject;
            }
        }

        /// <summary>
        /// A guid from the database, if the data comes from the databank.
        /// </summary>
        [Browsable(false)]
        public Guid DataBaseGUID
        {
            get { return dataBaseGUID; }
            set
            {
                lock (lockObject)
                {
                    dataBaseGUID = value;
                }
            }
        }

        [Browsable(false)]
        [Description("")]
        public EnumSeriesSource SeriesSource
        {
            get
            {
                return seriesSource;
            }
            set
            {
                lock (lockObject)
                {
                    seriesSource = value;
                }
            }
        }

        /// <summary>
        /// color of the data to be displayed in the chart
        /// </summary>
        [CategoryLocalized("String11"), Browsable(true), DisplayNameLocalized("String12"), DescriptionLocalized("String13")]
        public Color Color
        {
            get { return color; }
            set
            {
                // Compares ARGB values rather than using Color equality, which also compares
                // names. For example, Color.Red and Color.FromArgb(255, 255, 0, 0) give the same
                // ToArgb, so that assignment raises no event.
                if (value.ToArgb() != color.ToArgb())
                {
                    lock (lockObject)
                    {
                        color = value;
                        // Here the event is raised while the lock is still held, so handlers for
                        // Color, LineWidth and DrawPoints run inside the lock. The label setters
                        // raise their event only after releasing it.
                        OnPropertyChanged("Color");
                    }
                }
            }
        }

        [CategoryLocalized("String11"), Browsable(true), DisplayNameLocalized("String14"), DescriptionLocalized("String15")]
        public float LineWidth
        {
            get { return lineWidth; }
            set
            {
                // Uses an exact float comparison, so assigning the current width does nothing and
                // raises no event.
                if (value != lineWidth)
                {
                    lock (lockObject)
                    {
                        lineWidth = value;
                        OnPropertyChanged("LineWidth");
                    }
                }
            }
        }

        [CategoryLocalized("String11"), Browsable(true), DisplayNameLocalized("String16"), DescriptionLocalized("String17")]
        public bool DrawPoints
        {
            get { return drawPoints; }
            set
            {
                if (value != drawPoints)
                {
                    lock (lockObject)
                    {
                        drawPoints = value;
                        OnPropertyChanged("DrawPoints");
                    }
                }
            }
        }

        /// <summary>
        /// List of x values. lockObject must be locked when accessing this.
        /// </summary>
        [CategoryLocalized("String18"), Browsable(false), DisplayNameLocalized("String19"), DescriptionLocalized("String20")]
        public List<double> X
        {
            get { return x; }
            // Swaps the list reference without comparing it to the old one, so every assignment
            // raises "X", even when the same list is assigned again.
            set
            {
                lock (lockObject)
                {
                    x = value;
                }

                // Raised after the lock is released, so handlers may take WriteLock themselves.
                OnPropertyChanged("X");
            }
        }

        /// <summary>
        /// List of y values. lockObject must be locked when accessing this.
        /// </summary>
        [CategoryLocalized("String18"), Browsable(false), DisplayNameLocalized("String21"), DescriptionLocalized("String22")]
        public List<double> Y
        {
            get { return y; }
            // Same behavior as X. If the new list's length differs from X, Count follows the
            // shorter of the two.
            set
            {
                lock (lockObject)
                {
                    y = value;
                }

                OnPropertyChanged("Y");
            }
        }

        [CategoryLocalized("String11"), Browsable(true), DisplayNameLocalized("String23"), DescriptionLocalized("String24")]
        public string XLabel
        {
            get { return xLabel; }
            set
            {
                // Strings are compared by value, so assigning equal text raises no event.
                if (value != xLabel)
                {
                    lock (lockObject)
                    {
                        xLabel = value;
                    }
                    OnPropertyChanged("XLabel");
                }
            }
        }

        [CategoryLocalized("String11"), Browsable(true), DisplayNameLocalized("String25"), DescriptionLocalized("String26")]
        public string YLabel
        {
            get { return yLabel; }
            set
            {
                if (value != yLabel)
                {
                    lock (lockObject)
                    {
                        yLabel = value;
                    }
                    OnPropertyChanged("YLabel");
                }
            }
        }

        [CategoryLocalized("String11"), Browsable(false)]
        public string Legend
        {
            get { return legend; }
            set
            {
                if (value != legend)
                {
                    lock (lockObject)
                    {
                        legend = value;
                    }
                    OnPropertyChanged("Legend");
                }
            }
        }

        /// <summary>
        /// Writes the field without taking the lock and without raising PropertyChanged. Listeners
        /// only see the new legend after some later notification.
        /// </summary>
        public void SetLegendQuiet(string legend)
        {
            this.legend = legend;
        }

        [CategoryLocalized("String27"), Browsable(true), DisplayNameLocalized("String28"), DescriptionLocalized("String29")]
        public int Count
        {
            // Pairs are only complete up to the shorter list. With 5 x values and 3 y values,
            // Count is 3.
            get { return Math.Min(x.Count, y.Count); }
        }

        /// <summary>
        /// Stores the caller's list references, not copies. Later changes the caller makes to those
        /// lists appear in this series.
        /// </summary>
        public void SetData(List<double> x, List<double> y, string legend, string xLabel, string yLabel)
        {
            lock (lockObject)
            {
                this.legend = legend;

                this.x = x;
                this.y = y;
                this.xLabel = xLabel;
                this.yLabel = yLabel;
            }
            // An empty property name is the usual INotifyPropertyChanged signal that all
            // properties may have changed, so one event covers the whole replacement.
            this.OnPropertyChanged("");
        }


        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // Raises the event only when at least one handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// For debugging purposes.
        /// </summary>
        /// <returns>The data in the series serialized for debugging purposes.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Legend = {0}\n", Legend);
            sb.Append(XLabel + " " + YLabel + "\n");
            // Uses the same bound as Count, so any unpaired trailing values are left out. Neither
            // the lists nor Legend are read under the lock.
            for (int i = 0; i < x.Count && i < y.Count; i++)
            {
                sb.AppendFormat("{0},{1}\n", x[i], y[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns a deep copy of this. lockObject and dataBaseGUID are 
        /// not cloned, instead: both share the same lock object and guid.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy is filled through the property setters. The new instance has no handlers
            // yet, so the PropertyChanged calls made here reach nobody.
            Series copy = new Series()
            {
                Color = this.Color,
                Legend = this.Legend.Clone() as string,
                LineWidth = this.LineWidth,
                DrawPoints = this.DrawPoints,
                SeriesSource = this.SeriesSource,
            };

            // AddRange copies the values into the copy's own new lists. Later edits to either
            // series' lists do not affect the other.
            copy.X.AddRange(this.X);
            copy.Y.AddRange(this.Y);
            copy.XLabel = this.XLabel.Clone() as string;
            copy.YLabel = this.YLabel.Clone() as string;
            // Replaces the copy's own lock object with the source's. Locking WriteLock on either
            // series then blocks the locking setters and SetData of both.
            copy.lockObject = this.lockObject;
            copy.dataBaseGUID = this.dataBaseGUID;
            return copy;
        }
    }
}
