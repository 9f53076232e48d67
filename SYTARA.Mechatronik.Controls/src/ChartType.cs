namespace SYTARA.Mechatronik.Controls
{
    /// <summary>
    /// Kind of a characteristic, stored by name in the coChartType column (the values
    /// ChartProperties.ChartType is given).
    /// </summary>
    public enum ChartType
    {
        Hysteresis,
        Time,
        Time3
    }
}
