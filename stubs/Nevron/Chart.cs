// Stand-in for the Nevron chart model (namespace Nevron.Chart), written from the calls in parts
// 001 and 003: charts, legends and labels as panels, axes (one object per StandardAxis) whose
// ranges are computed from the series data, line series with their data, scale settings, axis
// cursors and hit-test results. NChartControl (ChartWinForm.cs) draws this model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
    /// <summary>
    /// Only the axes used here are declared; Nevron's StandardAxis also has SecondaryY = 2 and
    /// SecondaryX = 3, which is why Depth is 4.
    /// </summary>
    public enum StandardAxis { PrimaryY = 0, PrimaryX = 1, Depth = 4 }
    /// <summary>Stored by name in the database (ToString / Enum.Parse); (PredefinedLegendStyle)3 is a default.</summary>
    public enum PredefinedLegendStyle { Left, Right, BottomLeft, RightFrame, LegendOnRight }
    public enum LegendExpandMode { Panel }
    public enum LegendMode { SeriesName }
    public enum PredefinedScaleStyle { Arrow }
    public enum ChartWallType { Front, Left }
    public enum PointShape { Ellipse }
    public enum ChartElement { ControlBackground, DataPoint, Axis, ChartWall, LegendDataItem, Label }
    [Flags] public enum MouseAction { None = 0, Down = 1, Move = 2 }

    /// <summary>Base of everything the chart control draws in its area.</summary>
    public class NContentPanel
    {
        internal NChartControl Owner;
        public bool Visible { get; set; } = true;
        public NPointL Location { get; set; }
        public NSizeL Size { get; set; }
        public BoundsMode BoundsMode { get; set; }
        public ContentAlignment ContentAlignment { get; set; }
        public void Refresh() { if (Owner != null) Owner.Invalidate(); }
        /// <summary>Draws this panel after the others.</summary>
        public void BringToFront()
        {
            if (Owner == null || !Owner.Panels.Contains(this)) return;
            Owner.Panels.Remove(this);
            Owner.Panels.Add(this);
        }
    }

    public class NPanelCollection : CollectionBase
    {
        readonly NChartControl owner;
        internal NPanelCollection(NChartControl owner) { this.owner = owner; }
        public NContentPanel this[int index] { get { return (NContentPanel)List[index]; } }
        public int Add(NContentPanel panel) { return List.Add(panel); }
        public void Remove(NContentPanel panel) { List.Remove(panel); }
        public bool Contains(NContentPanel panel) { return List.Contains(panel); }
        protected override void OnInsertComplete(int index, object value)
        {
            if (owner != null) { ((NContentPanel)value).Owner = owner; owner.Invalidate(); }
        }
        protected override void OnRemoveComplete(int index, object value) { if (owner != null) owner.Invalidate(); }
    }

    public class NLegendData { public LegendExpandMode ExpandMode { get; set; } }

    public class NLegend : NContentPanel
    {
        public NLegendData Data { get; } = new NLegendData();
        public LegendMode Mode { get; set; }
        internal PredefinedLegendStyle Style = PredefinedLegendStyle.Right;
        public void SetPredefinedLegendStyle(PredefinedLegendStyle style) { Style = style; Refresh(); }
    }

    public class NLabel : NContentPanel
    {
        public string Text { get; set; }
        public NTextStyle TextStyle { get; set; } = new NTextStyle();
        public NFillStyle BackgroundFillStyle { get; set; }
        public NMarginsL Padding { get; set; }
        public NBorderStyle BorderStyle { get; set; }
    }

    public class NLabelCollection : CollectionBase
    {
        readonly NChartControl owner;
        internal NLabelCollection(NChartControl owner) { this.owner = owner; }
        public NLabel this[int index] { get { return (NLabel)List[index]; } }
        /// <summary>Adds a header label at the top left of the control.</summary>
        public NLabel AddHeader(string text)
        {
            NLabel label = new NLabel { Text = text, Owner = owner };
            label.Location = new NPointL(new NLength(2, NRelativeUnit.ParentPercentage), new NLength(2, NRelativeUnit.ParentPercentage));
            List.Add(label);
            return label;
        }
    }

    public class NScaleLabelAngle
    {
        public NScaleLabelAngle(float angle) { Angle = angle; }
        public float Angle { get; set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NScaleTitleStyle
    {
        public string Text { get; set; }
        [Browsable(false)] public NLength Offset { get; set; }
        [Browsable(false)] public NScaleLabelAngle Angle { get; set; }
    }

    public class NScaleGridStyle
    {
        internal readonly HashSet<ChartWallType> Walls = new HashSet<ChartWallType>();
        public void SetShowAtWall(ChartWallType wall, bool show) { if (show) Walls.Add(wall); else Walls.Remove(wall); }
        public NStrokeStyle LineStyle { get; } = new NStrokeStyle();
    }

    public class NScaleConfigurator { }

    /// <summary>Scale settings of an axis; also shown in the axis property dialog.</summary>
    public class NStandardScaleConfigurator : NScaleConfigurator
    {
        public NScaleTitleStyle Title { get; } = new NScaleTitleStyle();
        public string Name { get; set; }
        /// <summary>
        /// Ignores the style, while in Nevron this call restyles the axis scale, for Arrow with an
        /// arrow at its end.
        /// </summary>
        public void SetPredefinedScaleStyle(PredefinedScaleStyle style) { }
        public int MinorTickCount { get; set; }
        [Browsable(false)] public NScaleGridStyle MajorGridStyle { get; } = new NScaleGridStyle();
        [Browsable(false)] public NScaleGridStyle MinorGridStyle { get; } = new NScaleGridStyle();
        public bool AutoMinorTicks { get; set; }
        public bool RoundToTickMin { get; set; }
        public bool RoundToTickMax { get; set; }
        [Browsable(false)] public NLength MinTickDistance { get; set; }
        public bool UseOrigin { get; set; }
    }

    public class NLinearScaleConfigurator : NStandardScaleConfigurator { }

    public class NAxisPagingView { public double MinPageLength { get; set; } public bool Enabled { get; set; } = true; }
    public class NNumericAxisPagingView : NAxisPagingView { }
    public class NAxisView { }

    /// <summary>Fixes the visible range of an axis.</summary>
    public class NRangeAxisView : NAxisView
    {
        public NRangeAxisView(NRange1DD range) { Range = range; }
        /// <summary>
        /// customBegin and customEnd are dropped, so both ends are always fixed; in Nevron a false
        /// flag leaves that end automatic.
        /// </summary>
        public NRangeAxisView(NRange1DD range, bool customBegin, bool customEnd) { Range = range; }
        public NRange1DD Range { get; set; }
    }

    public class NAxisCursorCollection : CollectionBase
    {
        public NAxisCursor this[int index] { get { return (NAxisCursor)List[index]; } }
        public int Add(NAxisCursor cursor) { return List.Add(cursor); }
    }

    /// <summary>A cursor on an axis; the chart control moves it to the data value under the mouse.</summary>
    public class NAxisCursor
    {
        public int BeginEndAxis { get; set; }
        public double Value { get; set; }
        /// <summary>
        /// Only stored: the cursor takes the raw value under the mouse, while Nevron passes the
        /// value through this snapper first.
        /// </summary>
        public object ValueSnapper { get; set; }
        public MouseAction SynchronizeOnMouseAction { get; set; }
        public event EventHandler ValueChanged;
        internal void Move(double value)
        {
            Value = value;
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }
    }

    public class NAxis
    {
        readonly NChart chart;
        readonly StandardAxis id;
        internal NAxis(NChart chart, StandardAxis id) { this.chart = chart; this.id = id; }
        public NAxisPagingView PagingView { get; set; } = new NNumericAxisPagingView();
        public NScaleConfigurator ScaleConfigurator { get; set; }
        public NAxisView View { get; set; }
        public NAxisCursorCollection Cursors { get; } = new NAxisCursorCollection();

        /// <summary>Smallest to largest value of the series data on this axis; 0..0 without data.</summary>
        public NRange1DD ContentRange
        {
            get
            {
                double lo = double.MaxValue, hi = double.MinValue;
                foreach (NSeriesBase s in chart.Series)
                {
                    NLineSeries line = s as NLineSeries;
                    if (line == null || id == StandardAxis.Depth) continue;
                    foreach (double v in id == StandardAxis.PrimaryX ? line.XData() : line.Values)
                        if (!double.IsNaN(v) && !double.IsInfinity(v)) { lo = Math.Min(lo, v); hi = Math.Max(hi, v); }
                }
                return lo > hi ? new NRange1DD(0, 0) : new NRange1DD(lo, hi);
            }
        }

        /// <summary>The visible range: the range of a NRangeAxisView if one is set, else the content range.</summary>
        public NRange1DD ViewRange
        {
            get { return View is NRangeAxisView ? ((NRangeAxisView)View).Range : ContentRange; }
        }
    }

    /// <summary>
    /// Only stored; this stub never draws or tracks a range selection, whereas Nevron uses it for
    /// the rectangle of a drag zoom.
    /// </summary>
    public class NRangeSelection
    {
        public double MinHorizontalPageSize { get; set; }
        public double MinVerticalPageSize { get; set; }
        public bool ZoomOutResetsAxis { get; set; }
        public int HorizontalAxisId { get; set; }
        public int VerticalAxisId { get; set; }
        public bool PreserveAspectRatio { get; set; }
        public object HorizontalValueSnapper { get; set; }
        public object VerticalValueSnapper { get; set; }
    }

    public class NRangeSelectionCollection : CollectionBase
    {
        public int Add(NRangeSelection selection) { return List.Add(selection); }
    }

    public class NSeriesLegend { public NLegend DisplayOnLegend { get; set; } }

    public class NSeriesBase
    {
        public string Name { get; set; }
        public NSeriesLegend Legend { get; } = new NSeriesLegend();
        public Guid UniqueId { get; set; }
    }

    public class NSeriesCollection : CollectionBase
    {
        readonly NChart chart;
        internal NSeriesCollection(NChart chart) { this.chart = chart; }
        public NSeriesBase this[int index] { get { return (NSeriesBase)List[index]; } }
        public int Add(NSeriesBase series) { return List.Add(series); }
        public void Remove(NSeriesBase series) { List.Remove(series); }
        public int IndexOf(NSeriesBase series) { return List.IndexOf(series); }
        protected override void OnInsertComplete(int index, object value) { chart.Refresh(); }
        protected override void OnRemoveComplete(int index, object value) { chart.Refresh(); }
        protected override void OnClearComplete() { chart.Refresh(); }
    }

    public class NDataSeriesDouble : List<double>
    {
        public void AddRange(IEnumerable values) { foreach (object v in values) Add(Convert.ToDouble(v)); }
    }

    public class NMarkerStyle
    {
        public bool Visible { get; set; }
        public PointShape PointShape { get; set; }
        public NLength Width { get; set; }
        public NLength Height { get; set; }
        public NFillStyle FillStyle { get; set; }
    }

    public class NDataLabelStyle
    {
        public bool Visible { get; set; }
        public NLength ArrowLength { get; set; }
        public NStrokeStyle ArrowStrokeStyle { get; } = new NStrokeStyle();
        public NTextStyle TextStyle { get; } = new NTextStyle();
    }

    public class NLineSeries : NSeriesBase
    {
        public NStrokeStyle BorderStyle { get; } = new NStrokeStyle();
        public NMarkerStyle MarkerStyle { get; } = new NMarkerStyle();
        public NFillStyle FillStyle { get; set; }
        public bool UseXValues { get; set; }
        public NDataLabelStyle DataLabelStyle { get; } = new NDataLabelStyle();
        public NDataSeriesDouble XValues { get; } = new NDataSeriesDouble();
        public NDataSeriesDouble Values { get; } = new NDataSeriesDouble();

        /// <summary>The X of each point: XValues, or the point index when UseXValues is off.</summary>
        internal IList<double> XData()
        {
            if (UseXValues) return XValues;
            double[] index = new double[Values.Count];
            for (int i = 0; i < index.Length; i++) index[i] = i;
            return index;
        }
    }

    /// <summary>A chart area with series and axes.</summary>
    public class NChart : NContentPanel
    {
        readonly Dictionary<StandardAxis, NAxis> axes = new Dictionary<StandardAxis, NAxis>();
        public NChart() { Series = new NSeriesCollection(this); }
        public NSeriesCollection Series { get; private set; }
        public NLegend DisplayOnLegend { get; set; }
        public NRangeSelectionCollection RangeSelections { get; } = new NRangeSelectionCollection();

        public NAxis Axis(StandardAxis axis)
        {
            NAxis a;
            if (!axes.TryGetValue(axis, out a)) axes[axis] = a = new NAxis(this, axis);
            return a;
        }
    }

    public class NCartesianChart : NChart
    {
        /// <summary>The chart itself, for code that reaches the chart through Charts[0].</summary>
        public NChartCollection Charts { get { NChartCollection c = new NChartCollection(); c.Add(this); return c; } }
    }

    public class NChartCollection : CollectionBase
    {
        public NChart this[int index] { get { return (NChart)List[index]; } }
        public int Add(NChart chart) { return List.Add(chart); }
    }

    public class NHitTestResult
    {
        public ChartElement ChartElement { get; set; }
        public NSeriesBase Series { get; set; }
        public NAxis Axis { get; set; }
        public int ObjectIndex { get; set; } = -1;
    }
}
