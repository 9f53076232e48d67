using System;
using System.Collections;
using System.Drawing;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.Controls
{
  /// <summary>
  /// Holds chart data and captions and serves them through IGraph. Every per-series array is
  /// indexed by series number, so each must have at least as many entries as Data has series.
  /// </summary>
  public class ChartProperties : IGraph
  {
    myString LocalText = new myString();

    private string chartTitle = "";
    private string chartType = "";
    private System.Collections.ArrayList data;
    private Color[] seriesColor;
    private Color seriesColorAll;
    private string[] nameUnitMathX;
    private string[] nameUnitMathY;
    private string[] nameUnitX;
    private string[] nameUnitY;
    private string[] nameX;
    private string[] nameY;
    private string[] nameXMath;
    private string[] nameYMath;
    private string[] seriesName;
    private string[] seriesNameMath;
    private Pen[]    seriesPen;
    private object   tag = new object();

    /// <summary>
    /// general title of the xy-chart
    /// </summary>
    public string ChartTitle
    {
      get { return chartTitle; }
      set { chartTitle = value; }
    }

    public string ChartType
    {
      get { return chartType; }
      set { chartType = value; }
    }

    /// <summary>
    /// for each series a color definition
    /// </summary>
    public Color[] SeriesColor
    {
      get { return seriesColor; }
      set { seriesColor = value; }
    }

    /// <summary>
    /// for all series the series color
    /// </summary>
    public Color SeriesColorAll
    {
      get { return seriesColorAll; }
      set { seriesColorAll = value; }
    }

    /// <summary>
    /// an ArrayList with one PointF array for each series
    /// </summary>
    public System.Collections.ArrayList Data
    {
      get { return data; }
      set { data = value; }
    }

    /// <summary>
    /// x-axis name of the unit (mathematicaly string)
    /// </summary>
    public string[] NameUnitMathX
    {
      get { return nameUnitMathX; }
      set { nameUnitMathX = value; }
    }

    /// <summary>
    /// y-axis name of the unit (mathematicaly string)
    /// </summary>
    public string[] NameUnitMathY
    {
      get { return nameUnitMathY; }
      set { nameUnitMathY = value; }
    }


    /// <summary>
    /// x-axis name of the unit
    /// </summary>
    public string[] NameUnitX
    {
      get { return nameUnitX; }
      set { nameUnitX = value; }
    }

    /// <summary>
    /// y-axis name of the unit
    /// </summary>
    public string[] NameUnitY
    {
      get { return nameUnitY; }
      set { nameUnitY = value; }
    }

    /// <summary>
    /// x-axis name
    /// </summary>
    public string[] NameX
    {
      get { return nameX; }
      set { nameX = value; }
    }

    /// <summary>
    /// y-axis name
    /// </summary>
    public string[] NameY
    {
      get { return nameY; }
      set { nameY = value; }
    }

    /// <summary>
    /// x-axis name (matehmaticaly string)
    /// </summary>
    public string[] NameXMath
    {
      get { return nameXMath; }
      set { nameXMath = value; }
    }

    /// <summary>
    /// y-axis name (matehmaticaly string)
    /// </summary>
    public string[] NameYMath
    {
      get { return nameYMath; }
      set { nameYMath = value; }
    }

    /// <summary>
    /// series names
    /// </summary>
    public string[] SeriesName
    {
      get { return seriesName; }
      set { seriesName = value; }
    }

    /// <summary>
    /// series names (mathematicaly string)
    /// </summary>
    public string[] SeriesNameMath
    {
      get { return seriesNameMath; }
      set { seriesNameMath = value; }
    }

    public Pen[] SeriesPen
    {
      get { return seriesPen; }
      set { seriesPen = value; }
    }

    /// <summary>
    /// storing anything
    /// </summary>
    public object Tag
    {
      get { return tag; }
      set { tag = value; }
    }

    public ChartProperties()
    {
    }

    /// <summary>
    /// One line per point, "X\tY\tseriesIndex\n", numbers in the current culture. For example,
    /// series 0 {(1,2)} and series 1 {(3,4)} give "1\t2\t0\n3\t4\t1\n". An empty list gives an
    /// empty string.
    /// </summary>
    public override string ToString()
    {
      string des = "";
      if (data == null)
        return LocalText.getLocalString("String1");

      for (int i = 0; i < data.Count; i++)
      {
        // Every Data entry must be a PointF array; any other type throws InvalidCastException
        // here.
        PointF[] item = (System.Drawing.PointF[])data[i];
        for (int j = 0; j < item.Length; j++)
        {
          des = des + item[j].X.ToString() + "\t" +
                       item[j].Y.ToString() + "\t" + i.ToString() +
                       "\n";
        }
      }
      return des;
    }

    /// <summary>
    /// Title, a blank line, one column header, then the point lines. Only entry 0 of nameXMath,
    /// nameUnitX, nameYMath and nameUnitY is used, so those arrays must be set and not empty.
    /// </summary>
    public string ToStringHeader()
    {
      string des = ""; ;
      des = des + chartTitle + "\n\n";
      des = des + nameXMath[0] + " in " + nameUnitX[0] + "\t" +
                  nameYMath[0] + " in " + nameUnitY[0] + "\tGraph\n";
      des = des + this.ToString();
      return des;
    }
    #region IGraph Members

    PointF[] IGraph.GetData(ushort SeriesNumber)
    {
      // A missing list or an out-of-range series number gives null instead of throwing.
      if ((data != null) && (data.Count > SeriesNumber))
        return (System.Drawing.PointF[])data[SeriesNumber];
      else
        return null;
    }

    /// <summary>
    /// Unlike GetData, these getters index directly. They throw when the array is null or shorter
    /// than SeriesNumber + 1.
    /// </summary>
    string IGraph.GetSeriesName(ushort SeriesNumber)
    {
      return seriesName[SeriesNumber];
    }

    string IGraph.GetSeriesNameMath(ushort SeriesNumber)
    {
      return seriesNameMath[SeriesNumber];
    }

    string IGraph.GetNameX(ushort SeriesNumber)
    {
      return nameX[SeriesNumber];
    }

    string IGraph.GetNameXMath(ushort SeriesNumber)
    {
      return nameXMath[SeriesNumber];
    }

    string IGraph.GetNameUnitX(ushort SeriesNumber)
    {
      return nameUnitX[SeriesNumber];
    }

    string IGraph.GetNameUnitMathX(ushort SeriesNumber)
    {
      return nameUnitMathX[SeriesNumber];
    }

    /// <summary>
    /// Name of the y-achsis
    /// </summary>
    string IGraph.GetNameY(ushort SeriesNumber)
    {
      return nameY[SeriesNumber];
    }

    /// <summary>
    /// Name of the y-achsis
    /// </summary>
    string IGraph.GetNameYMath(ushort SeriesNumber)
    {
      return nameYMath[SeriesNumber];
    }

    /// <summary>
    /// Unit Name of the y-achsis
    /// </summary>
    string IGraph.GetNameUnitY(ushort SeriesNumber)
    {
      return nameUnitY[SeriesNumber];
    }

    string IGraph.GetNameUnitMathY(ushort SeriesNumber)
    {
      return nameUnitMathY[SeriesNumber];
    }

    ushort IGraph.GetSeriesCount()
    {
      if (data == null)
        return 0;

      // Counts above 65535 wrap around in this cast.
      return (ushort)data.Count; 
    }

    Color IGraph.GetColor(ushort SeriesNumber)
    {
      return seriesColor[SeriesNumber];
    }

    Color IGraph.GetColorAll()
    {
      return seriesColorAll;
    }

    Pen IGraph.GetPen(ushort SeriesNumber)
    {
      return seriesPen[SeriesNumber];
    }

    /// <summary>
    /// Always throws, with a localized message.
    /// </summary>
    string IGraph.GUID()
    {
      throw new Exception(LocalText.getLocalString("String2"));
    }

    /// <summary>
    /// Get the title of the chart defined in the IGraph Object
    /// </summary>
    /// <returns>Title of the Chart</returns>
    string IGraph.GetTitle()
    {
      return chartTitle;
    }

    /// <summary>
    /// Get the Chart Type of the defined chart
    /// </summary>
    /// <returns>Chart Type of the Chart</returns>
    string IGraph.GetChartType()
    {
      return chartType;
    }

    #endregion
  }
}
