/*
 * Declares delegate types for chart control events and for legend-position changes, which carry
 * the new legend style.
 */
namespace SYTARA.Mechatronik.Controls
{
    #region Public Delegates

    public delegate void ChartControlEventHandler(ChartControl sender);

    public delegate void LegendPositionChangedEvent(object sender, Nevron.Chart.PredefinedLegendStyle legendStyle);

    #endregion Public Delegates
}
