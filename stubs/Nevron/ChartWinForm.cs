// Stand-in for the Nevron chart control (namespace Nevron.Chart.WinForm), written from the calls in
// parts 001 and 003: a double-buffered control that draws its chart model (background, grid,
// ticks, axis titles, series lines, legend, labels, axis cursors) with System.Drawing, hit-tests
// it, moves axis cursors with the mouse, renders into bitmaps without a window, exports images
// and prints through a PrintDocument. The zoom/pan/selector tools are accepted but inert.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Nevron.GraphicsCore;

namespace Nevron.Chart.WinForm
{
    public enum RenderDevice { GDI }
    public class NState { }
    public class NChartSettings { public RenderDevice RenderDevice { get; set; } }
    public class NBackgroundStyle
    {
        public NFillStyle FillStyle { get; set; }
        public NFrameStyle FrameStyle { get; set; } = new NStandardFrameStyle();
    }

    public class NTool { }
    public class NAxisScrollTool : NTool { }
    public class NDataZoomTool : NTool { public bool AlwaysZoomIn { get; set; } }
    public class NSelectorTool : NTool { }
    public class NDataPanTool : NTool { }
    public class NDataCursorTool : NTool { }
    public class NToolCollection : CollectionBase { public int Add(NTool tool) { return List.Add(tool); } }
    public class NController { public NToolCollection Tools { get; } = new NToolCollection(); }

    /// <summary>The printable document of a chart control.</summary>
    public class NDocument
    {
        internal readonly NChartControl Control;
        internal NDocument(NChartControl control) { Control = control; }
    }

    public class NImageExporter
    {
        readonly NChartControl control;
        internal NImageExporter(NChartControl control) { this.control = control; }

        /// <summary>Draws the chart at the bitmap's size; the control need not be shown.</summary>
        public void RenderToBitmap(Bitmap bitmap, bool unused)
        {
            using (Graphics g = Graphics.FromImage(bitmap)) control.Render(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
        }

        Bitmap Snapshot(int width, int height)
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            RenderToBitmap(bitmap, false);
            return bitmap;
        }

        public void SaveToFile(string fileName, NSize size, NResolution resolution, NImageFormat format)
        {
            using (Bitmap bitmap = Snapshot(size.Width, size.Height))
            {
                bitmap.SetResolution(resolution.Dpi, resolution.Dpi);
                if (!(format is NSvgImageFormat)) { bitmap.Save(fileName, format.Format); return; }
                // SVG output here is the PNG snapshot embedded in an SVG image element, so the
                // file holds pixels only, whereas Nevron's SVG export writes the chart as vector
                // shapes.
                using (MemoryStream png = new MemoryStream())
                {
                    bitmap.Save(png, ImageFormat.Png);
                    File.WriteAllText(fileName, string.Format(
                        "<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"{0}\" height=\"{1}\">" +
                        "<image width=\"{0}\" height=\"{1}\" xlink:href=\"data:image/png;base64,{2}\"/></svg>",
                        bitmap.Width, bitmap.Height, Convert.ToBase64String(png.ToArray())));
                }
            }
        }

        /// <summary>
        /// The format argument is ignored and the clipboard always gets a bitmap at the control's
        /// current size, while Nevron copies the image in the given format.
        /// </summary>
        public void CopyToClipboard(NImageFormat format)
        {
            // Not disposed: the clipboard hands the picture out while it holds it.
            Clipboard.SetImage(Snapshot(control.Width, control.Height));
        }
    }

    /// <summary>Prints the chart of a document, one page, fitted into the margins.</summary>
    public class NPrintManager
    {
        readonly PrintDocument printDocument = new PrintDocument();
        public NPrintManager(NDocument document)
        {
            printDocument.PrintPage += (s, e) =>
            {
                // libgdiplus places text in device units whatever the page unit, and a printer's are points.
                Rectangle m = e.MarginBounds;
                if (!printDocument.PrintController.IsPreview)
                {
                    e.Graphics.PageUnit = GraphicsUnit.Point;
                    m = new Rectangle(m.X * 72 / 100, m.Y * 72 / 100, m.Width * 72 / 100, m.Height * 72 / 100);
                }
                else if (e.PageSettings.Landscape && e.PageBounds.Width < e.PageBounds.Height)
                {
                    // Mono's preview page stays portrait for a landscape page: the page is drawn turned.
                    e.Graphics.TranslateTransform(e.PageBounds.Width, 0);
                    e.Graphics.RotateTransform(90);
                }
                document.Control.Render(e.Graphics, m);
            };
        }
        public PageSettings PageSettings { get { return printDocument.DefaultPageSettings; } }
        public bool ShowPrintDialog()
        {
            using (PrintDialog dialog = new PrintDialog { Document = printDocument }) return dialog.ShowDialog() == DialogResult.OK;
        }
        // Mono's print dialog and print preview leave their print controllers on the document (pages of a
        // later preview went to the printer, of a later print to nowhere): each starts from a standard one.
        public void Print() { printDocument.PrintController = new StandardPrintController(); printDocument.Print(); }
        public void ShowPrintPreview()
        {
            printDocument.PrintController = new StandardPrintController();
            using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = printDocument }) dialog.ShowDialog();
        }
        public void ShowPageSetupDialog()
        {
            using (PageSetupDialog dialog = new PageSetupDialog { Document = printDocument }) dialog.ShowDialog();
        }
    }

    /// <summary>Where things were drawn in the last paint, for hit tests and cursors.</summary>
    class ChartLayout
    {
        public NChart Chart;
        public RectangleF Plot;
        public double X0, X1, Y0, Y1;
        public readonly List<KeyValuePair<RectangleF, int>> LegendRows = new List<KeyValuePair<RectangleF, int>>();
        public readonly List<RectangleF> Labels = new List<RectangleF>();
        public PointF Map(double x, double y)
        {
            return new PointF(Clamp(Plot.X + (x - X0) / (X1 - X0) * Plot.Width), Clamp(Plot.Bottom - (y - Y0) / (Y1 - Y0) * Plot.Height));
        }
        static float Clamp(double v) { return (float)Math.Max(-1e5, Math.Min(1e5, v)); }
    }

    public class NChartControl : Control
    {
        ChartLayout layout;

        public NChartControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Panels = new NPanelCollection(this);
            Labels = new NLabelCollection(this);
            Document = new NDocument(this);
            ImageExporter = new NImageExporter(this);
            NCartesianChart chart = new NCartesianChart();
            Charts.Add(chart);
            Panels.Add(chart);
        }

        public NChartSettings Settings { get; } = new NChartSettings();
        public NBackgroundStyle BackgroundStyle { get; } = new NBackgroundStyle();
        public NChartCollection Charts { get; } = new NChartCollection();
        public NLabelCollection Labels { get; private set; }
        public NPanelCollection Panels { get; private set; }
        /// <summary>The legends among the panels, in panel order.</summary>
        public NPanelCollection Legends
        {
            get
            {
                NPanelCollection legends = new NPanelCollection(null);
                foreach (NContentPanel p in Panels) if (p is NLegend) legends.Add(p);
                return legends;
            }
        }
        public NDocument Document { get; private set; }
        public NController Controller { get; } = new NController();
        public NImageExporter ImageExporter { get; private set; }
        public bool AutoRefresh { get; set; }
        public Keys[] InputKeys { get; set; }
        public NState State { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            layout = Render(e.Graphics, ClientRectangle);
            base.OnPaint(e);
        }

        internal ChartLayout Render(Graphics g, Rectangle bounds)
        {
            ChartLayout result = new ChartLayout();
            if (bounds.Width <= 0 || bounds.Height <= 0) return result;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush background = BackgroundStyle.FillStyle != null ? BackgroundStyle.FillStyle.CreateBrush(bounds) : new SolidBrush(BackColor))
                g.FillRectangle(background, bounds);
            List<NContentPanel> panels = new List<NContentPanel>();
            foreach (NContentPanel p in Panels) if (p.Visible) panels.Add(p);
            foreach (NContentPanel p in panels)
                if (p is NChart)
                {
                    ChartLayout l = DrawChart(g, (NChart)p, bounds);
                    if (result.Chart == null) result = l;
                }
            foreach (NContentPanel p in panels) if (p is NLegend) DrawLegend(g, (NLegend)p, result);
            foreach (NContentPanel p in panels) if (p is NLabel) DrawLabel(g, (NLabel)p, bounds, result);
            foreach (NLabel label in Labels) if (label.Visible) DrawLabel(g, label, bounds, result);
            return result;
        }

        static double NiceStep(double raw)
        {
            double p = Math.Pow(10, Math.Floor(Math.Log10(raw))), f = raw / p;
            return (f < 1.5 ? 1 : f < 3 ? 2 : f < 7 ? 5 : 10) * p;
        }

        /// <summary>The drawn range of an axis: its view range, widened if empty and rounded to ticks unless fixed.</summary>
        static void Scale(NAxis axis, out double lo, out double hi, out double step)
        {
            NRange1DD r = axis.ViewRange;
            lo = r.Begin; hi = r.End;
            if (!(hi > lo)) { double d = lo == 0 ? 1 : Math.Abs(lo) * 0.1; lo -= d; hi += d; }
            // Major steps aim at about six per axis; MinTickDistance, AutoMinorTicks and
            // MinorTickCount are never read and no minor ticks are drawn, unlike Nevron, which
            // honours these settings.
            step = NiceStep((hi - lo) / 6);
            NStandardScaleConfigurator sc = axis.ScaleConfigurator as NStandardScaleConfigurator;
            if (axis.View is NRangeAxisView) return;
            if (sc == null || sc.RoundToTickMin) lo = Math.Floor(lo / step) * step;
            if (sc == null || sc.RoundToTickMax) hi = Math.Ceiling(hi / step) * step;
        }

        static RectangleF Place(NContentPanel p, Rectangle bounds)
        {
            if (p.Size.Width.Value <= 0 || p.Size.Height.Value <= 0) return bounds;
            return new RectangleF(bounds.X + p.Location.X.ToPixels(bounds.Width), bounds.Y + p.Location.Y.ToPixels(bounds.Height),
                p.Size.Width.ToPixels(bounds.Width), p.Size.Height.ToPixels(bounds.Height));
        }

        ChartLayout DrawChart(Graphics g, NChart chart, Rectangle bounds)
        {
            RectangleF area = Place(chart, bounds);
            ChartLayout l = new ChartLayout { Chart = chart };
            // The plot keeps the same pixel margins whatever the tick labels and titles measure,
            // while Nevron fits the plot area around its axes.
            l.Plot = RectangleF.FromLTRB(area.Left + 60, area.Top + 10, Math.Max(area.Left + 61, area.Right - 10), Math.Max(area.Top + 11, area.Bottom - 40));
            double xStep, yStep;
            NAxis xAxis = chart.Axis(StandardAxis.PrimaryX), yAxis = chart.Axis(StandardAxis.PrimaryY);
            Scale(xAxis, out l.X0, out l.X1, out xStep);
            Scale(yAxis, out l.Y0, out l.Y1, out yStep);
            RectangleF plot = l.Plot;
            using (Font font = new Font("Arial", 8f))
            {
                DrawTicks(g, font, l, xAxis, xStep, true);
                DrawTicks(g, font, l, yAxis, yStep, false);
                g.DrawRectangle(Pens.Gray, plot.X, plot.Y, plot.Width, plot.Height);
                NStandardScaleConfigurator xs = xAxis.ScaleConfigurator as NStandardScaleConfigurator, ys = yAxis.ScaleConfigurator as NStandardScaleConfigurator;
                StringFormat center = new StringFormat { Alignment = StringAlignment.Center };
                if (xs != null && !string.IsNullOrEmpty(xs.Title.Text))
                    g.DrawString(xs.Title.Text, font, Brushes.Black, plot.X + plot.Width / 2, plot.Bottom + 20, center);
                if (ys != null && !string.IsNullOrEmpty(ys.Title.Text))
                {
                    GraphicsState state = g.Save();
                    g.TranslateTransform(area.Left + 4, plot.Y + plot.Height / 2);
                    g.RotateTransform(270);
                    g.DrawString(ys.Title.Text, font, Brushes.Black, 0, 0, center);
                    g.Restore(state);
                }
            }
            GraphicsState clip = g.Save();
            g.SetClip(plot);
            foreach (NSeriesBase s in chart.Series)
            {
                NLineSeries line = s as NLineSeries;
                if (line == null) continue;
                List<PointF> points = Points(line, l);
                using (Pen pen = line.BorderStyle.CreatePen())
                    if (points.Count > 1) g.DrawLines(pen, points.ToArray());
                if (line.MarkerStyle.Visible)
                    using (Brush b = line.MarkerStyle.FillStyle != null ? line.MarkerStyle.FillStyle.CreateBrush(plot) : new SolidBrush(line.BorderStyle.Color))
                        foreach (PointF p in points) g.FillEllipse(b, p.X - 2.5f, p.Y - 2.5f, 5, 5);
            }
            using (Pen cursorPen = new Pen(Color.Red) { DashStyle = DashStyle.Dash })
            {
                foreach (NAxisCursor c in xAxis.Cursors) { float x = l.Map(c.Value, l.Y0).X; g.DrawLine(cursorPen, x, plot.Top, x, plot.Bottom); }
                foreach (NAxisCursor c in yAxis.Cursors) { float y = l.Map(l.X0, c.Value).Y; g.DrawLine(cursorPen, plot.Left, y, plot.Right, y); }
            }
            g.Restore(clip);
            return l;
        }

        static List<PointF> Points(NLineSeries line, ChartLayout l)
        {
            IList<double> xs = line.XData();
            List<PointF> points = new List<PointF>();
            for (int i = 0; i < xs.Count && i < line.Values.Count; i++)
                if (!double.IsNaN(xs[i]) && !double.IsInfinity(xs[i]) && !double.IsNaN(line.Values[i]) && !double.IsInfinity(line.Values[i]))
                    points.Add(l.Map(xs[i], line.Values[i]));
            return points;
        }

        static void DrawTicks(Graphics g, Font font, ChartLayout l, NAxis axis, double step, bool isX)
        {
            NStandardScaleConfigurator sc = axis.ScaleConfigurator as NStandardScaleConfigurator;
            double lo = isX ? l.X0 : l.Y0, hi = isX ? l.X1 : l.Y1;
            // Grid lines are drawn for every axis regardless of SetShowAtWall, whose walls are
            // never read, and only the major grid appears; Nevron draws a grid only at the walls
            // enabled for it.
            using (Pen grid = sc != null ? sc.MajorGridStyle.LineStyle.CreatePen() : new Pen(Color.LightGray))
                for (double v = Math.Ceiling(lo / step) * step; v <= hi + step * 1e-9; v += step)
                {
                    double shown = Math.Abs(v) < step * 1e-9 ? 0 : v;
                    PointF p = isX ? l.Map(v, l.Y0) : l.Map(l.X0, v);
                    string text = shown.ToString("G6");
                    SizeF size = g.MeasureString(text, font);
                    if (isX)
                    {
                        g.DrawLine(grid, p.X, l.Plot.Top, p.X, l.Plot.Bottom);
                        g.DrawString(text, font, Brushes.Black, p.X - size.Width / 2, l.Plot.Bottom + 3);
                    }
                    else
                    {
                        g.DrawLine(grid, l.Plot.Left, p.Y, l.Plot.Right, p.Y);
                        g.DrawString(text, font, Brushes.Black, l.Plot.Left - size.Width - 3, p.Y - size.Height / 2);
                    }
                }
        }

        void DrawLegend(Graphics g, NLegend legend, ChartLayout l)
        {
            List<NLineSeries> rows = new List<NLineSeries>();
            foreach (NChart chart in Charts)
                foreach (NSeriesBase s in chart.Series)
                    if (s is NLineSeries && s.Legend.DisplayOnLegend == legend) rows.Add((NLineSeries)s);
            if (rows.Count == 0 || l.Chart == null) return;
            using (Font font = new Font("Arial", 8f))
            {
                float rowHeight = font.GetHeight(g) + 4, width = 0;
                foreach (NLineSeries s in rows) width = Math.Max(width, g.MeasureString(s.Name ?? "", font).Width);
                SizeF box = new SizeF(width + 36, rowHeight * rows.Count + 4);
                bool left = legend.Style == PredefinedLegendStyle.Left || legend.Style == PredefinedLegendStyle.BottomLeft;
                bool bottom = legend.Style == PredefinedLegendStyle.BottomLeft;
                // Every legend sits inside a corner of the plot, bottom left only for BottomLeft
                // and at the right for all styles but Left and BottomLeft, whereas Nevron docks a
                // legend such as Right outside the chart area.
                PointF at = new PointF(left ? l.Plot.Left + 8 : l.Plot.Right - box.Width - 8, bottom ? l.Plot.Bottom - box.Height - 8 : l.Plot.Top + 8);
                g.FillRectangle(Brushes.White, at.X, at.Y, box.Width, box.Height);
                g.DrawRectangle(Pens.Gray, at.X, at.Y, box.Width, box.Height);
                for (int i = 0; i < rows.Count; i++)
                {
                    float y = at.Y + 2 + i * rowHeight;
                    using (Pen pen = new Pen(rows[i].BorderStyle.Color, 2)) g.DrawLine(pen, at.X + 6, y + rowHeight / 2, at.X + 28, y + rowHeight / 2);
                    g.DrawString(rows[i].Name ?? "", font, Brushes.Black, at.X + 32, y + 2);
                    l.LegendRows.Add(new KeyValuePair<RectangleF, int>(new RectangleF(at.X, y, box.Width, rowHeight), l.Chart.Series.IndexOf(rows[i])));
                }
            }
        }

        static void DrawLabel(Graphics g, NLabel label, Rectangle bounds, ChartLayout l)
        {
            if (string.IsNullOrEmpty(label.Text)) return;
            using (Font font = label.TextStyle.FontStyle.CreateFont())
            using (Brush brush = new SolidBrush(label.TextStyle.TextColor))
            {
                SizeF size = g.MeasureString(label.Text, font);
                RectangleF r = new RectangleF(bounds.X + label.Location.X.ToPixels(bounds.Width), bounds.Y + label.Location.Y.ToPixels(bounds.Height), size.Width, size.Height);
                RectangleF back = RectangleF.FromLTRB(r.Left - label.Padding.Left, r.Top - label.Padding.Top, r.Right + label.Padding.Right, r.Bottom + label.Padding.Bottom);
                if (label.BackgroundFillStyle != null)
                    using (Brush b = label.BackgroundFillStyle.CreateBrush(back)) g.FillRectangle(b, back);
                if (label.BorderStyle != null)
                    using (Pen pen = new Pen(label.BorderStyle.Color)) g.DrawRectangle(pen, back.X, back.Y, back.Width, back.Height);
                g.DrawString(label.Text, font, brush, r.Location);
                l.Labels.Add(back);
            }
        }

        ChartLayout Current()
        {
            if (layout == null)
                using (Bitmap b = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
                using (Graphics g = Graphics.FromImage(b))
                    layout = Render(g, ClientRectangle);
            return layout;
        }

        /// <summary>The chart element at a client point, as drawn by the last paint.</summary>
        public NHitTestResult HitTest(int x, int y)
        {
            ChartLayout l = Current();
            PointF at = new PointF(x, y);
            NHitTestResult hit = new NHitTestResult { ChartElement = ChartElement.ControlBackground };
            if (l.Labels.Exists(r => r.Contains(at))) { hit.ChartElement = ChartElement.Label; return hit; }
            foreach (KeyValuePair<RectangleF, int> row in l.LegendRows)
                if (row.Key.Contains(at))
                {
                    hit.ChartElement = ChartElement.LegendDataItem;
                    hit.ObjectIndex = row.Value;
                    hit.Series = l.Chart.Series[row.Value];
                    return hit;
                }
            if (l.Chart == null) return hit;
            if (l.Plot.Contains(at))
            {
                hit.ChartElement = ChartElement.ChartWall;
                foreach (NSeriesBase s in l.Chart.Series)
                {
                    NLineSeries line = s as NLineSeries;
                    if (line == null) continue;
                    List<PointF> points = Points(line, l);
                    for (int i = 0; i + 1 < points.Count; i++)
                        if (Distance(at, points[i], points[i + 1]) <= 4)
                        {
                            hit.ChartElement = ChartElement.DataPoint;
                            hit.Series = s;
                            // ObjectIndex is the first point of the hit segment, counted among
                            // finite points only, so after a skipped NaN it differs from the data
                            // index that Nevron reports for a data point hit.
                            hit.ObjectIndex = i;
                            return hit;
                        }
                }
                return hit;
            }
            if (x >= l.Plot.Left && x <= l.Plot.Right && y > l.Plot.Bottom && y <= l.Plot.Bottom + 35)
            {
                hit.ChartElement = ChartElement.Axis;
                hit.Axis = l.Chart.Axis(StandardAxis.PrimaryX);
            }
            else if (y >= l.Plot.Top && y <= l.Plot.Bottom && x < l.Plot.Left && x >= l.Plot.Left - 55)
            {
                hit.ChartElement = ChartElement.Axis;
                hit.Axis = l.Chart.Axis(StandardAxis.PrimaryY);
            }
            return hit;
        }

        static double Distance(PointF p, PointF a, PointF b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
            double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
            double ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
            return Math.Sqrt(ex * ex + ey * ey);
        }

        /// <summary>Moves the axis cursors that follow this mouse action to the data value under the mouse.</summary>
        void MoveCursors(Point at, MouseAction action)
        {
            ChartLayout l = layout;
            if (l == null || l.Chart == null || !l.Plot.Contains(at)) return;
            double x = l.X0 + (at.X - l.Plot.X) / l.Plot.Width * (l.X1 - l.X0);
            double y = l.Y0 + (l.Plot.Bottom - at.Y) / l.Plot.Height * (l.Y1 - l.Y0);
            bool moved = false;
            foreach (NAxisCursor c in l.Chart.Axis(StandardAxis.PrimaryX).Cursors)
                if ((c.SynchronizeOnMouseAction & action) != 0) { c.Move(x); moved = true; }
            foreach (NAxisCursor c in l.Chart.Axis(StandardAxis.PrimaryY).Cursors)
                if ((c.SynchronizeOnMouseAction & action) != 0) { c.Move(y); moved = true; }
            if (moved) Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            MoveCursors(e.Location, MouseAction.Down);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            MoveCursors(e.Location, MouseAction.Move);
            base.OnMouseMove(e);
        }
    }
}

namespace Nevron.Chart.WinForm.Controls
{
    // 003/MyProperties.cs imports this namespace but uses none of its types.
    internal class NamespaceMarker { }
}
