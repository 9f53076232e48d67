/*
 * Unit tests for the WinForms controls: the message list, the numeric text box, chart series and
 * their collection, off-screen chart drawing, the chart's context-menu export and the ASCII series
 * exporter. Most tests build a control without showing it and check its public state. The chart
 * export test reaches private handlers and fields by reflection. A timer answers the modal save
 * dialog those handlers open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Interfaces;
using Xunit;

namespace MagHyst.Tests
{
    public class MessageControlTests
    {
        [Fact]
        public void AddListsTheMessageAndDropsARepeatOfTheLastRow()
        {
            // Only a repeat of the last row is dropped, so two identical errors in a row give one
            // entry and the warning a second; Count is 2 and row 1 holds "slow".
            MessageControl control = new MessageControl();
            control.Add(enumMessageTypes.Error, "port lost", "COM1", "");
            control.Add(enumMessageTypes.Error, "port lost", "COM1", "");
            control.Add(enumMessageTypes.Warning, "slow", "COM1", "");

            Assert.Equal(2, control.Count());
            Assert.Equal("slow", control.Inhalt(1));
        }

        [Fact]
        public void AddSkipsMessageTypesThatAreSwitchedOff()
        {
            MessageControl control = new MessageControl();
            control.EnableTypeWarning = false;
            control.Add(enumMessageTypes.Warning, "hidden warning", "", "");
            // Debug messages are never switched on here, so this line is skipped like the
            // switched-off warning; only the information row remains at index 0.
            control.Add(enumMessageTypes.Debug, "debug is off by default", "", "");
            control.Add(enumMessageTypes.Information, "shown", "", "");

            Assert.Equal(1, control.Count());
            Assert.Equal("shown", control.Inhalt(0));
        }

        [Fact]
        public void ClearEmptiesTheListAndRaisesOnClear()
        {
            MessageControl control = new MessageControl();
            bool cleared = false;
            // OnClear is checked after Clear, so the handler must fire even though the list is
            // then empty.
            control.OnClear += (sender, item) => cleared = true;
            control.Add(enumMessageTypes.Error, "a", "", "");

            control.Clear();

            Assert.Equal(0, control.Count());
            Assert.True(cleared);
        }
    }

    public class NumericTextBoxTests
    {
        [Fact]
        public void UnparsableTextIsFlaggedAndGivesTheDefaultValue()
        {
            // With AllowWrongChars the bad text stays in the box, IsError is set and Value falls
            // back to DefaultValue (7), not to the last good number 12.
            NumericTextBox box = new NumericTextBox { AllowWrongChars = true, DefaultValue = 7 };
            box.Text = "12";
            Assert.Equal(12m, box.Value);

            box.Text = "1x";

            Assert.True(box.IsError);
            Assert.Equal(7m, box.Value);
            Assert.Equal("1x", box.Text);
            Assert.Equal(box.ErrorBackColor, box.BackColor);

            // A parsable text must restore the normal window colour, so the error colour does not
            // outlive the error.
            box.Text = "3";

            Assert.Equal(SystemColors.Window, box.BackColor);
        }

        [Fact]
        public void UnparsableTextIsReplacedByTheLastAcceptedTextWhenWrongCharsAreNotAllowed()
        {
            // Wrong chars are refused by default: "1x" is replaced by the last accepted "12" and
            // no error is flagged.
            NumericTextBox box = new NumericTextBox();
            box.Text = "12";

            box.Text = "1x";

            Assert.Equal("12", box.Text);
            Assert.False(box.IsError);
        }

        [Fact]
        public void ValueAboveMaximumIsFlaggedOrClamped()
        {
            // Text above Maximum is kept by default and flagged by both range flags, while Value
            // reads 0 instead of 15.
            NumericTextBox box = new NumericTextBox { Maximum = 10 };
            box.Text = "15";
            Assert.True(box.IsRangeError);
            Assert.True(box.IsRangeMaxError);
            Assert.Equal(0m, box.Value);

            // Once text above the maximum is disallowed, "16" is clamped to the maximum, so both
            // the text and Value become 10 with no error.
            box.AllowTextValueGreaterMaximum = false;
            box.Text = "16";

            Assert.False(box.IsError);
            Assert.Equal("10", box.Text);
            Assert.Equal(10m, box.Value);
        }
    }

    public class SeriesTests
    {
        [Fact]
        public void SeriesNotifiesOnlyRealChanges()
        {
            Series series = new Series();
            List<string> changed = new List<string>();
            series.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            series.Color = Color.Red;
            // FromArgb(255, 0, 0) has the same ARGB as Color.Red, though Color's == treats a named
            // colour and an ARGB-built one as unequal. The expected list shows one Color notice,
            // so Series must compare the values. The XLabel assignment is expected to raise
            // nothing either.
            series.Color = Color.FromArgb(255, 0, 0);
            series.LineWidth = 2f;
            series.XLabel = "";

            Assert.Equal(new[] { "Color", "LineWidth" }, changed);
        }

        [Fact]
        public void CollectionForwardsChangesOfItsSeriesUntilRemoved()
        {
            SeriesCollection collection = new SeriesCollection();
            Series series = new Series();
            List<string> changed = new List<string>();
            collection.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // The collection reports its own Add, Remove and Clear by those names and forwards a
            // member's changes only while the series is in it. The YLabel change after Remove must
            // not appear.
            collection.Add(series);
            series.XLabel = "H / A/m";
            collection.Remove(series);
            series.YLabel = "B / T";
            collection.Clear();

            Assert.Equal(new[] { "Add", "XLabel", "Remove", "Clear" }, changed);
        }

        [Fact]
        public void CloneCopiesTheDataButSharesGuidAndLock()
        {
            Series series = new Series();
            series.SetData(new List<double> { 1, 2 }, new List<double> { 3, 4 }, "curve", "x", "y");

            Series copy = (Series)series.Clone();
            // Adding to the copy's X must leave the original's list at { 1, 2 }. The lists are
            // copied, while DataBaseGUID and the very same WriteLock object are shared.
            copy.X.Add(5);

            Assert.Equal(new List<double> { 1, 2 }, series.X);
            Assert.Equal(new List<double> { 3, 4 }, copy.Y);
            Assert.Equal("curve", copy.Legend);
            Assert.Equal(series.DataBaseGUID, copy.DataBaseGUID);
            Assert.Same(series.WriteLock, copy.WriteLock);
        }
    }

    public class ChartControlTests
    {
        private static Series Curve(double from, double to, string legend)
        {
            // Builds 51 points (i = 0..50): x runs evenly from 'from' to 'to', so with 0 and 10
            // the point i = 25 has x = 5. y is a sine scaled by 10 and shifted by 'from'.
            List<double> x = new List<double>(), y = new List<double>();
            for (int i = 0; i <= 50; i++)
            {
                x.Add(from + (to - from) * i / 50);
                y.Add(Math.Sin(i / 8.0) * 10 + from);
            }
            Series series = new Series();
            series.SetData(x, y, legend, "H", "B");
            return series;
        }

        private static int RedPixels(ChartControl chart)
        {
            // Renders the chart through its image exporter into a 690 x 390 bitmap, so no window
            // is needed. It counts strongly red pixels (R above 200, G and B below 80).
            using (Bitmap bitmap = new Bitmap(690, 390))
            {
                chart.nChartControl.ImageExporter.RenderToBitmap(bitmap, false);
                int count = 0;
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        if (c.R > 200 && c.G < 80 && c.B < 80) count++;
                    }
                return count;
            }
        }

        [Fact]
        public void SeriesAreDrawnIntoABitmapWithoutAWindow()
        {
            ChartControl chart = new ChartControl();
            // An empty chart must draw no red at all, which makes the later count meaningful.
            Assert.Equal(0, RedPixels(chart));

            chart.SeriesCollection.Add(Curve(0, 10, "first"));
            chart.SeriesCollection.Add(Curve(0, 10, "second"));

            // With AutoSeriesColor the second curve is red.
            Assert.True(RedPixels(chart) > 100);
        }

        [Fact]
        public void FirstQuadrantToggleSwitchesBetweenZeroAndTheDataRange()
        {
            ChartControl chart = new ChartControl();
            chart.SeriesCollection.Add(Curve(-5, 20, "curve"));

            // ShowFirstQuadrantOnly toggles and returns the new state: on, the X view starts at 0;
            // off, it starts at the data minimum, -5 for this curve.
            Assert.True(chart.ShowFirstQuadrantOnly());
            Assert.Equal(0, chart.Chart.Axis(Nevron.Chart.StandardAxis.PrimaryX).ViewRange.Begin);

            Assert.False(chart.ShowFirstQuadrantOnly());
            Assert.Equal(-5, chart.Chart.Axis(Nevron.Chart.StandardAxis.PrimaryX).ViewRange.Begin);
        }

        // Export in the chart's context menu, answered with a .txt and then a .png file name; then the curve deleted.
        [Fact]
        public void ExportInTheChartMenuWritesTheCurveAsTextAndAsAPicture()
        {
            ChartControl chart = new ChartControl();
            chart.SeriesCollection.Add(Curve(0, 10, "curve"));
            // A unique temp name without extension; each pass appends .txt or .png so one menu
            // command writes both formats.
            string file = Path.Combine(Path.GetTempPath(), "chart-" + Guid.NewGuid().ToString("N"));
            foreach (string extension in new[] { ".txt", ".png" })
            {
                // Calling the private right-button down and up handlers opens the context menu
                // just as a right click would.
                foreach (string handler in new[] { "chart_MouseDown", "chart_MouseUp" })
                    typeof(ChartControl).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart, new object[] { null, new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0) });
                ContextMenuStrip menu = (ContextMenuStrip)Field(chart, "chartContextMenu");
                Assert.True(menu.Visible);
                // The export's save dialog is modal and blocks PerformClick below. This timer runs
                // inside that dialog's message loop, types the name into the focused combo box and
                // presses Save, ignoring '&' mnemonics.
                Timer answer = new Timer { Interval = 200 };
                answer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (dialog == null)
                        return;
                    answer.Stop();
                    Control[] all = Descendants(dialog).ToArray();
                    all.OfType<ComboBox>().First(c => c.Focused).Text = file + extension;
                    all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                };
                answer.Start();
                menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Tag == Field(chart, "chartExportCommand")).PerformClick();
                answer.Dispose();
                menu.Close();
            }
            Series curve = chart.SeriesCollection[0];
            // The text file's first two lines are headers; every further line is x, a tab and y of
            // one point.
            Assert.Equal(curve.X.Select((x, i) => x + "\t" + curve.Y[i]), File.ReadAllLines(file + ".txt").Skip(2));
            using (Bitmap picture = new Bitmap(file + ".png"))
                Assert.Equal(new Size(800, 600), picture.Size);
            File.Delete(file + ".txt");
            File.Delete(file + ".png");

            // "Delete curve" in the series menu of a chart whose curves were not dropped into it (a curve panel).
            typeof(ChartControl).GetField("selectedSeries", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(chart, chart.Chart.Series[0]);
            typeof(ChartControl).GetMethod("deleteSeriesCommand_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart, new object[] { null, null });
            Assert.Empty(chart.SeriesCollection);
            Assert.Equal(0, chart.Chart.Series.Count);
        }

        /// <summary>
        /// Reads a private instance field by name.
        /// </summary>
        private static object Field(object owner, string name) => owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Walks every control below the parent depth-first, each before its own children.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }

    public class SeriesAsciiExporterTests
    {
        [Fact]
        public void ExportWritesResistanceLegendsLabelsAndOneColumnPairPerSeries()
        {
            Series a = new Series(), b = new Series();
            a.SetData(new List<double> { 1, 2, 3 }, new List<double> { 10, 20, 30 }, "a", "x1", "y1");
            b.SetData(new List<double> { 5, 6 }, new List<double> { 50, 60 }, "b", "x2", "y2");
            SeriesCollection collection = new SeriesCollection { a, b };
            string file = Path.Combine(Path.GetTempPath(), "series-" + Guid.NewGuid().ToString("N") + ".txt");

            // widerstandTB becomes the "Ri" header value.
            SeriesAsciiExporter exporter = new SeriesAsciiExporter(collection) { FileName = file, widerstandTB = "47" };
            exporter.Export();

            // Each series takes an x/y column pair, and legends are two tabs apart to match. The
            // shorter series b ends after two rows, so the third row holds only a's "3\t30" with
            // no trailing tabs.
            Assert.Equal(new[] { "Ri\t47", "a\t\tb", "x1\ty1\tx2\ty2", "1\t10\t5\t50", "2\t20\t6\t60", "3\t30" }, File.ReadAllLines(file));
            File.Delete(file);
        }
    }
}
