using System.ComponentModel;
using Nevron.Chart;
using Nevron.GraphicsCore;
using Nevron.Editors;

namespace SYTARA.Mechatronik.Controls
{
	/// <summary>
	/// A wrapper around Nevron.Chart.NLabel that provides nice display
	/// names and categories to the properties. Use this as the source of the
	/// PropertyGrid.SelectedObject property:
	/// 
	/// new LabelPropertiesWrapper(label)
	/// 
	/// Note that the wrapper reads from and writes to the label object directly,
	/// so if you want to cancel changes, you must set the SelectedObject to null
	/// or someother value.
	/// </summary>
	public class LabelPropertiesWrapper
	{
		private NLabel label;

		/// <summary>
		/// Holds the given label itself, so every edit in the grid is applied to it at once.
		/// </summary>
		public LabelPropertiesWrapper(Nevron.Chart.NLabel label)
		{
			this.label = label;
		}

		/// <summary>
		/// The String keys are resource names, and sharing String4 puts Text and TextStyle in one
		/// grid category.
		/// </summary>
		[CategoryLocalized("String4")]
		[DisplayNameLocalized("String5")]
		[DescriptionLocalized("String6")]
		public string Text
		{
			get { return label.Text;  }
			set { label.Text = value; }
		}

		[CategoryLocalized("String4")]
		[DisplayNameLocalized("String7")]
		[DescriptionLocalized("String8")]
		[Editor(typeof(NTextStyleTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public NTextStyle TextStyle
		{
			get { return label.TextStyle;  }
			set { label.TextStyle = value; }
		}
	}
}
