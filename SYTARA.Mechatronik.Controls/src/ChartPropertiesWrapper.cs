using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using Nevron.Editors;

namespace SYTARA.Mechatronik.Controls
{
	/// <summary>
	/// A wrapper around Nevron.Chart.NChartControl that provides nice display
	/// names and categories to the properties. Use this as the source of the
	/// PropertyGrid.SelectedObject property:
	/// 
	/// new ChartPropertiesWrapper(chart)
	/// 
	/// Note that the wrapper reads from and writes to the chart object directly,
	/// so if you want to cancel changes, you must set the SelectedObject to null
	/// or someother value.
	/// </summary>
	internal class ChartPropertiesWrapper
	{
		private NChartControl chart;
		
		/// <summary>
		/// Keeps the given control itself, so every edit in the grid changes the live chart.
		/// </summary>
		public ChartPropertiesWrapper(NChartControl chart)
		{
			this.chart = chart;
		}

		[CategoryLocalized("String1")]
		[DisplayNameLocalized("String2")]
		[DescriptionLocalized("String3")]
		public bool Legend
		{
			// Only the first legend is read and set, so the chart must have at least one, and it
			// must be an NContentPanel.
			get { return ((Nevron.Chart.NContentPanel) chart.Legends[0]).Visible;  }
			set { ((Nevron.Chart.NContentPanel)chart.Legends[0]).Visible = value; }
		}
	}	
}
