using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.Controls
{
	/// <summary>
	/// A user control that wraps one Nevron cartesian chart. It redraws every entry of
	/// SeriesCollection as a line series and adds zoom, pan, a data cursor, context menus,
	/// printing, export and series drop.
	/// </summary>
	public class ChartControl : System.Windows.Forms.UserControl
	{
		private NContextMenu seriesContextMenu;
		private NCommand deleteSeriesCommand;
		private NCommand propertiesSeriesCommand;
		private NContextMenu axisContextMenu;
		private NCommand nCommand2;
		private NCommand propertiesAxisCommand;
		private NContextMenu backgroundContextMenu;
		private NCommand nCommand3;
		private NCommand propertiesBackgroundCommand;
		private NContextMenu chartContextMenu;
		private NCommand chartPropertiesCommand;
		private NContextMenu legendContextMenu;
		private NCommand nCommand5;
		private NCommand propertiesLegendCommand;
		private NCommand chartPrintCommand;
		private NCommand chartPageSetupCommand;
		private NCommand chartPrintPreviewCommand;
		private NCommand chartCopyCommand;
		private NContextMenu labelContextMenu;
		private NCommand nCommand6;
		private NCommand labelPropertiesCommand;

		private NCommand nCommand1;
		private NCommand deleteCommand;
		private NCommand nCommand4;
		private NCommand nCommand7;
		private NCommand chartExportCommand;
		private NCommand chartClearCommand;
		
		private myString LocalText = new myString (); //internal Class to load translation-file at creation (used for MessageBoxes via Designer)
		
		
		private NSeriesBase selectedSeries;  // referenz auf series, which is selected
    	private int selectedSeriesIndex; // index of selected series, in chart.series
    	private NAxis selectedAxis; // referenz related to selected axis
	    private SeriesCollection seriesCollection; // list of series. displays the content, if property seriesCollection is set
		/// <summary>
		/// Kept index-aligned with seriesCollection. Entry n holds the original data behind
		/// displayed series n. Drop adds to both lists, and delete removes the same index from
		/// both.
		/// </summary>
		private List<SeriesCollection> originalCollection; // owning informations, thats why is class public (internal was ok)

		// some properties to streamline chartdisplay
		private Color backgroundColorFrom;
		private Color backgroundColorTo;
		private bool autoSeriesColor;
		private bool allowSeriesDrop;
		public NChartControl nChartControl;
		private NPrintManager	printManager;
		private SeriesAsciiExporter seriesAsciiExporter;
		
		// saveFileDialog 
		private System.Windows.Forms.SaveFileDialog exportDialog;
		
		// zooom scroll pan support tools
		private NAxisScrollTool axisScrollTool;
		public NDataZoomTool dataZoomTool;
		private NSelectorTool selectorTool;
		private NDataPanTool dataPanTool;
		private NDataCursorTool dataCursorTool;
		
		// cursor
        private NAxisCursor horizontalAxisCursor;
        private NAxisCursor verticalAxisCursor;
        private NLabel dataCursorLabel;

		// defines or limits
		Color[] defaultColor = new Color[] { Color.Black, Color.Red, Color.Blue, Color.Green, Color.Orange, Color.Violet, Color.DarkOrange, Color.Lime, Color.DeepSkyBlue, Color.Gray, Color.Cyan, Color.LightSeaGreen, Color.DeepPink, Color.Sienna, Color.SeaGreen };
		
		// keeping track of MouseDown Position
		private int mouseDownPosX;
	    private int mouseDownPosY;
	    private NLegend legend;	    
		private NLegend dummyLegend; // fuer jene Kurven, denen keine Legende zugewisen wird
		private PredefinedLegendStyle legendPosition; // Position der Legende. auch von ChartForm gebraucht

		private NCartesianChart chart;
		private NLabel header;
		private NLinearScaleConfigurator xScale;
		private NLinearScaleConfigurator yScale;
		private NScaleTitleStyle xLabel;
		private NScaleTitleStyle yLabel;
        /// <summary>
        /// Screen X position beyond which the cursor label is moved left. It is recalculated on
        /// every size change.
        /// </summary>
        private int x_limit; // position bei dem Datapositionen nach links verschoben werden muessen
		private bool enableDataCursor;

		private PropertiesForm propertyForm;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		
		/// <summary>
		/// Kontruktor, default settings
		/// </summary>
		public ChartControl ()
		{
			// Must run first, because it creates nChartControl and every step below uses it.
			InitializeComponent ();
								
			//initiliaze variables	
			//defaults
			backgroundColorFrom = Color.WhiteSmoke;	
			backgroundColorTo = Color.White;
			autoSeriesColor = true;
			enableDataCursor = false;
			allowSeriesDrop = false;
			
			// initialize serieslist, register to changes (changes triggers update of property
			seriesCollection = new SeriesCollection ();
			originalCollection = new List<SeriesCollection> ();
			seriesCollection.PropertyChanged += new PropertyChangedEventHandler (series_PropertyChanged);
			            
			// setInit to NChartControl
			nChartControl.Settings.RenderDevice = RenderDevice.GDI;
			nChartControl.BackgroundStyle.FillStyle =  new NGradientFillStyle (GradientStyle.Horizontal, GradientVariant.Variant2, this.backgroundColorTo, this.backgroundColorFrom);
			// Overrides the AllowDrop = true set in InitializeComponent, so drop is off until
			// AllowSeriesDrop is set.
			nChartControl.AllowDrop = this.allowSeriesDrop;

            // define the positon of the chart-container	    	   
			// put the MainChartContainer when chart = (chart in chartcontrol)
			{
			  // The rest of the control, and the Chart property, use the first chart of the
			  // control. Its size is derived from the margins: width 97 - 3 = 94 % and height 97 -
			  // 8 = 89 %.
			  chart = nChartControl.Charts[0] as NCartesianChart;
			  int leftX = 3;   // in prozent
			  int topY = 8;    // in prozent
			  int rightX = 97; // in prozent
			  int botY = 97;   // in prozent
			  chart.Location = new NPointL (new NLength (leftX, NRelativeUnit.ParentPercentage), new NLength (topY, NRelativeUnit.ParentPercentage));
			  chart.Size = new NSizeL (new NLength (rightX-leftX, NRelativeUnit.ParentPercentage), new NLength (botY-topY, NRelativeUnit.ParentPercentage));
			  chart.Refresh();
			  chart.BoundsMode = BoundsMode.Fit;
			}

			// Header
			{
			  // The field must be set here, because the Header property used below returns it.
			  header = nChartControl.Labels.AddHeader ("Header");            
			  Header.TextStyle.FontStyle = new NFontStyle ("Arial", 14.0f, System.Drawing.FontStyle.Regular);
			  Header.TextStyle.FillStyle = new NColorFillStyle (System.Drawing.Color.DarkSlateGray);
			  Header.TextStyle.ShadowStyle.Type = ShadowType.Solid;
			  Header.TextStyle.ShadowStyle.Color = System.Drawing.Color.White;
			  Header.ContentAlignment = ContentAlignment.BottomRight;
			  Header.Location =  new NPointL (new NLength (2, NRelativeUnit.ParentPercentage), new NLength (2, NRelativeUnit.ParentPercentage));
			}
			
			// Legend
			{
				// The field must be set before LegendPosition is assigned, because that setter
				// calls legend.SetPredefinedLegendStyle.
				this.legend = new NLegend ();
				nChartControl.Panels.Add (Legend);
				Chart.DisplayOnLegend = Legend;
				// This also raises LegendPositionChanged, although no handler can be attached yet
				// during construction.
				this.LegendPosition = PredefinedLegendStyle.RightFrame;
				Legend.Data.ExpandMode = LegendExpandMode.Panel;
				this.legend.Mode = LegendMode.SeriesName;
				Legend.Visible = true;
				// def.
				this.dummyLegend = new NLegend();
				nChartControl.Panels.Add (dummyLegend);
				dummyLegend.Visible = false;
				dummyLegend.Mode = LegendMode.SeriesName;
			}
			
			// Xscale
			{
				xScale = new NLinearScaleConfigurator ();
				// XLabel returns this title object, so texts set through XLabelText appear on this
				// axis.
				this.xLabel = xScale.Title;
	
				// Paging View (for Zooming)
	            NNumericAxisPagingView pagingView = new NNumericAxisPagingView ();
	            Chart.Axis (StandardAxis.PrimaryX).PagingView = pagingView;
	            // Sets how far the X axis can be zoomed in, as a page length of at least 0.00001.
	            Chart.Axis (StandardAxis.PrimaryX).PagingView.MinPageLength = 0.00001; // 0.1 - min zoomfaktor
	            
				Chart.Axis (StandardAxis.PrimaryX).ScaleConfigurator = xScale;
				XScale.Name = "X";
				XScale.SetPredefinedScaleStyle (PredefinedScaleStyle.Arrow);
				// gridlines, mments between ticks
				XScale.MinorTickCount = 1;
				// Show big grid lines at the wall
				XScale.MajorGridStyle.SetShowAtWall (ChartWallType.Front, true);
				XScale.MajorGridStyle.SetShowAtWall (ChartWallType.Left, true);
				XScale.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
				XScale.MajorGridStyle.LineStyle.Color = Color.Black;
				
			    XScale.Title.Offset = new NLength (20, NGraphicsUnit.Pixel);
				
				// Show smaller grid lines at the wall
				XScale.AutoMinorTicks = true;
				XScale.MinorGridStyle.SetShowAtWall (ChartWallType.Front, false);
				XScale.MinorGridStyle.LineStyle.Pattern = LinePattern.Dot;
				XScale.MinorGridStyle.LineStyle.Color = Color.Gray;
				
				// Round scale min and max values
				XScale.RoundToTickMin = true;
				XScale.RoundToTickMax = true;
				XScale.MinTickDistance = new NLength (40);
			}
			
			// Yscale
			{
				yScale = new NLinearScaleConfigurator ();
				this.yLabel = yScale.Title;

				// Paging View (for Zooming)
	            NNumericAxisPagingView pagingView = new NNumericAxisPagingView ();
	            Chart.Axis (StandardAxis.PrimaryY).PagingView = pagingView;
	            // Sets how far the Y axis can be zoomed in, as a page length of at least 0.00001.
	            Chart.Axis (StandardAxis.PrimaryY).PagingView.MinPageLength = 0.00001; // 0.1 Minimum
	            
				Chart.Axis (StandardAxis.PrimaryY).ScaleConfigurator = yScale;
				YScale.Name = "Y";
				YScale.SetPredefinedScaleStyle (PredefinedScaleStyle.Arrow);
				// gridlines, mments between ticks
				YScale.MinorTickCount = 1;
				// Show big grid lines at the wall
				YScale.MajorGridStyle.SetShowAtWall (ChartWallType.Front, true);
				YScale.MajorGridStyle.SetShowAtWall (ChartWallType.Left, true);
				YScale.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
				YScale.MajorGridStyle.LineStyle.Color = Color.Black;
				YScale.Title.Offset = new NLength (30, NGraphicsUnit.Pixel);
				// Rotates the Y title by 270 degrees so that it reads bottom to top along the
				// axis.
				YScale.Title.Angle = new NScaleLabelAngle (270.0f);

				// Show smaller grid lines at the wall
				YScale.AutoMinorTicks = true;
				YScale.MinorGridStyle.SetShowAtWall (ChartWallType.Front, false);
				YScale.MinorGridStyle.LineStyle.Pattern = LinePattern.Dot;
				YScale.MinorGridStyle.LineStyle.Color = Color.Gray;

				// Round scale min and max values
				YScale.RoundToTickMin = true;
				YScale.RoundToTickMax = true;
				YScale.MinTickDistance = new NLength (40);
			}
			
			// AddRangeSelection
			{
				// Links rectangle zooming to the primary X and Y axes. Zooming out does not reset
				// the axes, and the aspect ratio is not kept.
				NRangeSelection rangeSelection = new NRangeSelection ();
				Chart.RangeSelections.Add (rangeSelection);
				// Set range selection properties
				{
					rangeSelection.MinHorizontalPageSize = 0;
					rangeSelection.MinVerticalPageSize = 0;
					rangeSelection.ZoomOutResetsAxis = false;
					rangeSelection.HorizontalAxisId = (int)StandardAxis.PrimaryX;
					rangeSelection.VerticalAxisId = (int)StandardAxis.PrimaryY;
					rangeSelection.PreserveAspectRatio = false;
					rangeSelection.HorizontalValueSnapper = null;
					rangeSelection.VerticalValueSnapper = null;
				}
			}
			
			//Print Manager
			printManager = new NPrintManager(nChartControl.Document);
            printManager.PageSettings.Landscape = true;
           
            {// pan, zoom, cursor tools
				// Setup the axis scroll tool for the chart
				axisScrollTool = new NAxisScrollTool ();
				nChartControl.Controller.Tools.Add (axisScrollTool);
				
				// and data zoom
				{
		            dataZoomTool = new NDataZoomTool ();
		            this.dataZoomTool.AlwaysZoomIn = false;
		            nChartControl.Controller.Tools.Add (this.dataZoomTool);
		        }
				
				// and selector zoom
				{
					selectorTool = new NSelectorTool ();
					nChartControl.Controller.Tools.Add (selectorTool);
				}
				
				// and panning
				{
					dataPanTool = new NDataPanTool ();		
					nChartControl.Controller.Tools.Add (dataPanTool);
				}
				
				// and data cursor
				{
					dataCursorTool = new NDataCursorTool ();		
					nChartControl.Controller.Tools.Add (dataCursorTool);
				}
				
        
				// data cursor
				this.horizontalAxisCursor = new NAxisCursor ();
				this.horizontalAxisCursor.BeginEndAxis = 0;
				// Both axis cursors report to OnValueChanged, which rewrites the shared label.
				// They are detached again in ChartControl_ControlRemoved.
				this.horizontalAxisCursor.ValueChanged += new System.EventHandler (this.OnValueChanged);
				
				// Setup the horizontal axis cursor's label
				this.dataCursorLabel = new NLabel ();					
				this.dataCursorLabel.TextStyle.FontStyle = new NFontStyle ("Arial", 12.0f, System.Drawing.FontStyle.Regular);
				this.dataCursorLabel.ContentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
				this.dataCursorLabel.BackgroundFillStyle = new NColorFillStyle (System.Drawing.Color.White);
				this.dataCursorLabel.Padding = new NMarginsL (2, 2, 2, 2);
				this.dataCursorLabel.BorderStyle = new NStrokeBorderStyle ();
				this.dataCursorLabel.TextStyle.FontStyle.EmSize = new NLength (9, NGraphicsUnit.Point);
				
				this.verticalAxisCursor = new NAxisCursor ();
				this.verticalAxisCursor.BeginEndAxis = 2;
	            this.verticalAxisCursor.ValueChanged += new System.EventHandler (this.OnValueChanged);                

				// Remove the value snappers from the axis cursors
				this.horizontalAxisCursor.ValueSnapper = null;
                this.verticalAxisCursor.ValueSnapper = null;
			    this.horizontalAxisCursor.SynchronizeOnMouseAction = MouseAction.Down | MouseAction.Move; // follow the mouse on down and move
                this.verticalAxisCursor.SynchronizeOnMouseAction = MouseAction.Down | MouseAction.Move; // follow the mouse on down and move
    
			}
			
			//Dialog for Exporting Data
			this.exportDialog = new SaveFileDialog ();
			exportDialog.DefaultExt = "txt";
			// Text is the first filter, so it is preselected. Export itself picks the format from
			// the file name ending, not from the filter index.
			exportDialog.FilterIndex = 1; // 1. Item in list is actually default
			exportDialog.Filter = LocalText.getLocalString ("String7") + " (*.txt)|*.txt" + "|BMP " + LocalText.getLocalString ("String6") + " (*.bmp)|*.bmp"
				 + "|PNG " + LocalText.getLocalString ("String6") + " (*.png)|*.png" + "|TIF " + LocalText.getLocalString ("String6") + " (*.tif)|*.tif"
				 + "|SVG " + LocalText.getLocalString ("String6") + " (*.svg)|*.svg" + "|EMF " + LocalText.getLocalString ("String6") + " (*.emf)|*.emf"; 
			exportDialog.AddExtension = true;
			exportDialog.OverwritePrompt = true;
			
			// Propertyform
			this.propertyForm = new PropertiesForm();
			
			// ChartControl events, registered from MagHyst.Chart.SizeChanged to X-LimitCheck
			this.SizeChanged += new EventHandler (ChartControl_SizeChanged);
		}
            
        private void ChartControl_SizeChanged (Object sender, EventArgs e)
        {
            // fixier den x_limit auf die breite der MagHyst exe mit x_limit = Parentwidth-200
            // (dies passt zu den 3% margin bzw. 97% logoSize. Margin 3% sind ca 26 pixel also 200 = 26+90+2*42 pixel
            // y-limit bleibt unverändert bei den 8%, da bereits der titel rechts positioniert ist.
            if (this.Parent != null)
            {
                // This is in screen coordinates, because OnValueChanged compares it with
                // Control.MousePosition. For example, a parent 800 wide with this control's origin
                // at screen x 100 gives 800 + 100 - 200 = 700.
                this.x_limit = this.Parent.Size.Width + this.PointToScreen(new  Point(0,0)).X - 200;
            }
        }
        
        // data cursor methodes
        private void OnValueChanged (Object sender, System.EventArgs e)
        {
        	//reference the cursor locations on the background image
            Point p = this.PointToClient (MousePosition); // get the mouse position

						//Calculate the value of cursor items, 0.75: Randverschiebung, 62: fixer ChartRand, 11-StreamlineChart
            int labelX = (int)(p.X * 0.75 + 62); // xPosition for TooltipLabel 
            int labelY = (int)(p.Y * 0.75 - 11);// yPosition for TooltipLabel
						 
			// We need the Label 20 pixels less moved so theat it is non visible (to be moved left). Otherweise it could
			// be partitally outside the chart control -> next data                
        	if (MousePosition.X > this.x_limit)
        	{
                this.dataCursorLabel.Location = new NPointL (labelX - 132 , labelY);
        	}
        	else
        	{
        		this.dataCursorLabel.Location = new NPointL (labelX, labelY);
        	}
                                
            // Set the data cursor's text
            this.dataCursorLabel.Text =
                "X: " + this.horizontalAxisCursor.Value.ToString ("0.######") +
                "  |  " +
                "Y: " + this.verticalAxisCursor.Value.ToString ("0.######");
		}
                
		/// <summary>
		/// Properties of MagHyst.Chart
		/// </summary>
		/// <value></value>
		public string XLabelText
		{
			get { return XLabel.Text; }
			set { XLabel.Text = value; }
		}

		public string YLabelText
		{
			get { return YLabel.Text; }
			set { YLabel.Text = value; }
		}
		
		public Color BackgroundColorFrom
		{
			get { return this.backgroundColorFrom; }
			set { 
				this.backgroundColorFrom = value; 
				// The gradient takes the "to" color first and the "from" color second, in the same
				// order as the constructor.
				nChartControl.BackgroundStyle.FillStyle = new NGradientFillStyle (GradientStyle.Horizontal, GradientVariant.Variant2, backgroundColorTo, value);
			}
		}
		
		public Color BackgroundColorTo
		{
			get { return this.backgroundColorTo; }
			set { 
				this.backgroundColorTo = value; 
				nChartControl.BackgroundStyle.FillStyle = new NGradientFillStyle (GradientStyle.Horizontal, GradientVariant.Variant2, value, backgroundColorFrom);
			}
		}
		
		/// <summary>
		///  use pre-defined series color. if false color definition of series.color will be used
		/// </summary>
		/// <value></value>
		public bool AutoSeriesColor
		{
			get { return this.autoSeriesColor; }
			// Redraws at once, so the new color mode takes effect immediately.
			set { this.autoSeriesColor = value; UpdateSeries();}
		}
		
		
		///<summary> 
		/// Sets the header of chart.
		///</summary>
		public string HeaderText
		{
			get { return this.Header.Text; }
			set { this.Header.Text = value; }
		}

		// sets per default not to accept drag n drop items
		public bool AllowSeriesDrop
		{
			get { return this.allowSeriesDrop; }
			set { this.allowSeriesDrop = value; nChartControl.AllowDrop = allowSeriesDrop; }
		}
		
		/// <summary>
		/// Gets the legend display on the chart. Use legend.SetPredefinedStyle  and legend.Data.ExpandMode = LegendExpandMode.Always;
		/// </summary>
		/// <value></value>
		public NLegend Legend
		{
			get { return legend; }
		}
		
		public PredefinedLegendStyle LegendPosition
		{
			get { return legendPosition; }
			set { 
				this.legendPosition = value;
				// Raised after the style is applied, including when the value is unchanged.
				legend.SetPredefinedLegendStyle (legendPosition); 
				if(LegendPositionChanged != null) // Event ausloesen
					LegendPositionChanged(this, value);
			}
		}
		
		/// <summary>
		/// Gets xAxis Title Text.
		/// </summary>
		/// <value></value>
		public NScaleTitleStyle XLabel
		{
			get { return xLabel; }
		}

		/// <summary>
		/// Gets yAxis Title Text.
		/// </summary>
		public NScaleTitleStyle YLabel
		{
			get { return yLabel; }
		}

		/// <summary>
		/// Gets the MainChart
		/// </summary>
		/// <value></value>
		public NCartesianChart Chart
		{
			get { return chart; }
		}
		
		/// <summary>
		/// Gets MainChart Header. More standard features: header.TextStyle.Font and header.TextStyle.FillStyle. see description in MagHyst.Chart.Class Control
		/// </summary>
		/// <value></value>
		public NLabel Header
		{
			get { return header; }
		}
		
		/// <summary>
		/// Gets xAxis. More standard features xAxis. View in Charts under direct description Control. definition.
		/// </summary>
		public NLinearScaleConfigurator XScale
		{
			get { return xScale; }
		}

		/// <summary>
		/// Gets yAxis
		/// </summary>
		public NLinearScaleConfigurator YScale
		{
			get { return yScale; }
		}
		
		public SeriesCollection SeriesCollection
		{
			get {return seriesCollection;}
			set {
				if (seriesCollection != null)
					seriesCollection.PropertyChanged -= new PropertyChangedEventHandler (series_PropertyChanged);
				seriesCollection = value;
				if (seriesCollection != null)
				{
					seriesCollection.PropertyChanged += new PropertyChangedEventHandler (series_PropertyChanged);
					UpdateSeries ();
				}
			}
		}
		
		public List<SeriesCollection> OriginalCollection
		{
			get { return originalCollection; }
			set { originalCollection = value; }
		}

		

		public void ShowPrintDialog()
		{
			// Prints only if the user confirms the print dialog.
			if(printManager.ShowPrintDialog())
				printManager.Print();
		}
		
		
		public void ShowPrintPreviewDialog()
		{
			printManager.ShowPrintPreview();
		}
		
		public void ShowPageSetupDialog()
		{
			printManager.ShowPageSetupDialog();
		}
		
		// register changed series and fill it into the chart
		private void series_PropertyChanged (Object sender, PropertyChangedEventArgs e)
		{
			// falls anderer thread 
			if (InvokeRequired)
			{
        		UpdateSeriesCallback d = new UpdateSeriesCallback(UpdateSeries);
        		// run in parent thread
				Invoke(d, new object[] { }); 
			}
			else
			{
				UpdateSeries();
			}
		}

		/// <summary>
		/// Redraws the MagHyst.Chart
		/// </summary>
		private void UpdateSeries ()
		{
			// Without a chart there is nothing to draw into.
			if (nChartControl.Charts.Count == 0)
			{
				return;
			}

			// in the defined chart (maybe anyday more charts on one page
			NChart chart = nChartControl.Charts[0];
			
			// Clears the cursor text, which may refer to the curves being replaced.
			dataCursorLabel.Text = "";
			
			if (chart != null)
			{
				// Every update discards all chart series and rebuilds them from seriesCollection
				// in its order. As a result, chart.Series index n matches SeriesCollection index n
				// after each update, and that is the index the context-menu code relies on.
				chart.Series.Clear ();

				// Update plot with the new series coming from SeriesCollection
				int i = 0;
				foreach (Series series in seriesCollection)
				{	
				  // Holds the series' write lock while its properties and X/Y lists are copied, so
				  // another thread holding the same lock cannot change them mid-copy.
				  lock (series.WriteLock)
				  {
					NLineSeries s = new NLineSeries ();
					
					// common settings
					s.BorderStyle.Width = new NLength (series.LineWidth, NGraphicsUnit.Pixel);
					s.MarkerStyle.Visible = series.DrawPoints;  
					s.MarkerStyle.PointShape = PointShape.Ellipse;
					s.MarkerStyle.Width = new NLength (1.5f, NRelativeUnit.ParentPercentage);
					s.MarkerStyle.Height = new NLength (1.5f, NRelativeUnit.ParentPercentage);
					s.MarkerStyle.FillStyle = new NColorFillStyle (series.Color);
					s.BorderStyle.Width = new NLength (series.LineWidth);

					if (this.autoSeriesColor == true)
					{
						// The index i only advances while default colors remain. The first 15
						// series get the fixed colors in order, and every later series gets a
						// color from RandomColor.
						if (i < defaultColor.Length)
						{
							s.BorderStyle.Color = defaultColor [i];
							s.FillStyle = new NColorFillStyle (defaultColor [i]);
							i++;
						}
						else
						{
							Color c = RandomColor (); // gebe eine zufällige Farbe wenn alle vordefiniert sind
							s.BorderStyle.Color = c;
							s.FillStyle = new NColorFillStyle (c);
						}
					}
					else // wenn falsche farbdefinitionen
					{
						s.BorderStyle.Color = series.Color;
						s.FillStyle = new NColorFillStyle (series.Color);
					}
					
					s.UseXValues = true;
					
					// just DataLabelStyle and BackplaneStyle
					s.DataLabelStyle.Visible = false;
					s.DataLabelStyle.ArrowLength = new NLength (0.0f, NRelativeUnit.ParentPercentage);
					s.DataLabelStyle.ArrowStrokeStyle.Width = new NLength (0.0f, NGraphicsUnit.Pixel);
					s.DataLabelStyle.TextStyle.BackplaneStyle.Shape = BackplaneShape.RoundRectangle;
					s.DataLabelStyle.TextStyle.BackplaneStyle.FillStyle = new NColorFillStyle (series.Color);
					s.DataLabelStyle.TextStyle.BackplaneStyle.Inflate = new NSizeL (6, 6);
					s.DataLabelStyle.TextStyle.FontStyle = new NFontStyle ("Arial", 8.0f);
										
					// legend entry
					if (series.Legend != null && series.Legend != "")
					{
						s.Name = series.Legend;
						s.Legend.DisplayOnLegend = legend;
					}
					else
					{
						s.Legend.DisplayOnLegend = dummyLegend;
					}

					// append labels and guid
					XLabelText = series.XLabel;
					YLabelText = series.YLabel;
					// Links each chart series to the database GUID of its source.
					s.UniqueId = series.DataBaseGUID;

					// add the points array to the chart
					s.XValues.AddRange (series.X);
					s.Values.AddRange (series.Y);
					chart.Series.Add (s);
				  }
				}

				// update x and y axis labels
				if (seriesCollection.Count > 0)
				{
					XLabelText = seriesCollection[0].XLabel;
					YLabelText = seriesCollection[0].YLabel;
				}
				else
				{
					XLabelText = "";
					YLabelText = "";
				}
					
					nChartControl.Refresh();
			}
		}
		
		public void ResetAxis ()
		{
				// deaktivert den paging, also wird statt den defaultbereich von 0-10 automatisch den
				// datenwertebereich gesetzt.
				this.Chart.Axis (StandardAxis.PrimaryX).PagingView.Enabled = false;
				this.Chart.Axis (StandardAxis.PrimaryY).PagingView.Enabled = false;
				this.Chart.Axis (StandardAxis.Depth).PagingView.Enabled = false;
				nChartControl.Refresh();
		}


		/// <summary>
		/// Toggles between the full data range and the first quadrant. If both views start at 0
		/// (within 1e-6), the full content range is restored and false is returned. Otherwise both
		/// views are set to 0..content end and true is returned. For example, X content -5..20 with
		/// the view starting at -5 becomes 0..20. Data that itself starts at 0 counts as already
		/// showing the first quadrant.
		/// </summary>
		public bool ShowFirstQuadrantOnly ()
		{
		  	// falls keine Serien im Chart sind ist nichts zu tun.
		  	if (this.Chart.Series.Count == 0) return false;
		  	
		  	// holt die Daten Bereich (range) des äußeren sichtbaren Bereichs
            Double xRangeBegin = this.Chart.Axis (StandardAxis.PrimaryX).ContentRange.Begin;
            Double yRangeBegin = this.Chart.Axis (StandardAxis.PrimaryY).ContentRange.Begin;
            Double xRangeEnd   = this.Chart.Axis (StandardAxis.PrimaryX).ContentRange.End;
            Double yRangeEnd   = this.Chart.Axis (StandardAxis.PrimaryY).ContentRange.End;
            
            // holt den innern Zoom bereich (view)
            
            Double xViewRangeBegin = this.Chart.Axis (StandardAxis.PrimaryX).ViewRange.Begin;
            Double yViewRangeBegin = this.Chart.Axis (StandardAxis.PrimaryY).ViewRange.Begin;

		    // falls der sichtbare Inner (view) Bereich der null ist (mit epsilon (1e-6) unterschied) 
		    // dann ist alles im kompletten Bereich (Range) zu sehen
            if ((Math.Abs(xViewRangeBegin) <= 1e-6) && (Math.Abs(yViewRangeBegin) <= 1e-6))
            {  // toggle to range-mode
            	this.Chart.Axis (StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(xRangeBegin, xRangeEnd));
            	this.Chart.Axis (StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(yRangeBegin, yRangeEnd));
            	return false;
            }
            else
            { // toggle to viewRange-mode
            	// setzt view = 0 bis max skalenwert
            	this.Chart.Axis (StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(0.0, xRangeEnd));
            	this.Chart.Axis (StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(0.0, yRangeEnd));
            	return true;
            }
		}

		/// <summary>
		/// de-/activates data cursor
		/// </summary>
		public bool EnableDataCursor
		{
			get { return enableDataCursor; }
			set { enableDataCursor = value;
				// Disabling clears every cursor on both primary axes, not only the two added here.
				if (value)
				{
					nChartControl.Panels.Add (this.dataCursorLabel); 
					this.Chart.Axis (StandardAxis.PrimaryX).Cursors.Add (this.horizontalAxisCursor);
					this.Chart.Axis (StandardAxis.PrimaryY).Cursors.Add (this.verticalAxisCursor);
				}
				else
				{
					if (nChartControl.Panels.Contains (this.dataCursorLabel)) // remove selectionRange
					{
						nChartControl.Panels.Remove (this.dataCursorLabel);
					}
					this.Chart.Axis (StandardAxis.PrimaryX).Cursors.Clear ();
					this.Chart.Axis (StandardAxis.PrimaryY).Cursors.Clear ();
				}
			}
		}

		
		// randomgenerated colors to eliminate errors if more series than defaultcolor arrayelements available
		private Color RandomColor()
		{
			Random rand = new Random();
			// Each channel is limited to 0..239, so random colors never reach pure white on the
			// light background.
			Byte r = (byte)rand.Next(0, 240);
   			Byte g = (byte)rand.Next(0, 240);
   			Byte b = (byte)rand.Next(0,  240);
			//Converting int color to Color-Object
		    return Color.FromArgb(r, g, b);
		}
		

		// drag n drop support

		
		private void chart_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Drops are handled only when allowed. The event is always passed on through
			// OnDragDrop.
			if (allowSeriesDrop == true) // nur im allowSeriesDrop 
			{
				DragAndDropObject dragAndDropObject = (DragAndDropObject)e.Data.GetData (typeof (DragAndDropObject));
				if (dragAndDropObject != null)
				{
					// Hinzufuegen einer Kurve
					bool sameLabelY = true;
					
					// Fuege y-Labels hinzu, wenn Labels verschieden sind.
					foreach (Series tmp in seriesCollection)
					{
						
						if (tmp.XLabel != ((Series) dragAndDropObject.Series).XLabel)
						{
							sameLabelY = false;
						}
						
						// While the X labels match so far, the dropped Y label is appended on a
						// new line to every existing series with a different Y label. Series after
						// the first X mismatch are not touched.
						if (tmp.YLabel != ((Series)dragAndDropObject.Series).YLabel)
						{
						   if (sameLabelY == true)
						   {
						   		tmp.YLabel = tmp.YLabel + "\n" + ((Series)dragAndDropObject.Series).YLabel;
						   }
						}
		
					}
					
					if (sameLabelY == true)
					{
						// A series dropped from another process gets " (IMP)" appended to its
						// legend text.
						if (dragAndDropObject.ApplicationID != System.Diagnostics.Process.GetCurrentProcess().Id)
						{
							((Series)dragAndDropObject.Series).Legend = ((Series)dragAndDropObject.Series).Legend + " (IMP)";
						}
						
						this.SeriesCollection.Add(((Series) dragAndDropObject.Series)); // Series umwandeln
						// Added in the same step as the series so the two lists stay
						// index-aligned.
						OriginalCollection.Add (((SeriesCollection) dragAndDropObject.OriginalData));
						UpdateSeries ();
					}
				}
			}
			
			this.OnDragDrop (e); // ausfuehren
		}
		
		private void chart_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// When drop is not allowed, the drag effect is left unchanged.
			if (allowSeriesDrop == true) // nur im allowSeriesDrop Modus den copy cursor aktivieren, ansonsten nicht
			{
				if (e.Data.GetDataPresent (typeof (DragAndDropObject)))
				{
					e.Effect = System.Windows.Forms.DragDropEffects.Copy;
				}
				else
				{
					e.Effect = System.Windows.Forms.DragDropEffects.None;
				}
			}
			
			this.OnDragEnter (e);
		}

		private void chart_MouseDown (object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// anfangs mausposition beim niederdrücken x und y-merken fuer Context Menus
		    this.mouseDownPosX = e.X;
		    this.mouseDownPosY = e.Y;
		}
		
		private void chart_MouseUp (object sender, System.Windows.Forms.MouseEventArgs e)
		{
		   	// diese allgemeine Funktion reagiert nur, wenn nahezu  (5px) gleich sind (Mausklick) Ansonsten Pan n zoom
		   	if ((mouseDownPosX > (e.X + 5)) || (mouseDownPosX < (e.X -5)))
		   	{ 
		   		return; // tu nicht, das war ein pan n zoom
		   	}
		   	if ((mouseDownPosY > (e.Y + 5)) || (mouseDownPosY < (e.Y - 5)))
		   	{ 
		   		return; // tu nicht, das war ein pan n zoom
		   	}

		    // Check where the mouse down event was
			NHitTestResult hitTestResult = nChartControl.HitTest (e.X, e.Y);
            
			// Take different actions, depending on which part was right clicked
			switch (e.Button)
			{
				case MouseButtons.Left:
					// do nothing
					break;

				case MouseButtons.Right:
				{
					// reset variables for stored selection states
					this.selectedSeries = null;
					// Cleared on every right click, so a menu command never acts on a selection
					// from an earlier click.
					this.selectedSeriesIndex = -1;
					this.selectedAxis = null;
					
					// get Hit colder
					switch (hitTestResult.ChartElement)
					{
						case ChartElement.ControlBackground:
						{
							// Open the chart's background context menu
							this.chartContextMenu.Show (new Point (System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
							break;
						}

						case ChartElement.DataPoint:
						{
						  	selectedSeries = hitTestResult.Series;
						  	// wir brauchens den Index in Series
						  	for (int i= 0; i < chart.Series.Count; i++)
						  	{
						  		if (selectedSeries == chart.Series[i])
						  		{
						  			selectedSeriesIndex = i;
						  		}
						  	}

						  	// Show series context menu
							this.seriesContextMenu.Show (new Point (System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
							break;
						}

						case ChartElement.Axis:
						{ 
							// per i holen und index (i) setzen
							selectedAxis = hitTestResult.Axis;
							// bgvontext menu show
							axisContextMenu.Show (new Point (System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
							break;
						}

						case ChartElement.ChartWall:
						{
							// Open the chart context menu
							this.chartContextMenu.Show (new Point (System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
							break;
						}
						
						case ChartElement.LegendDataItem: 
						{
						  	// per i holen und index (i) setzen
						  	selectedSeries = chart.Series[hitTestResult.ObjectIndex];
						  	selectedSeriesIndex = hitTestResult.ObjectIndex; // Eintrag, einfacher Index
						  	
							this.legendContextMenu.Show (new Point (System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
							break;
						}
						
						case ChartElement.Label:
						{
							// Open the label context menu
							this.labelContextMenu.Show (new Point (System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
							break;
						}
						
						default:
						{
							break;
						}
					}

					break;
				}

				default:
				{
					break;
				}
			}		    
		}

		#region series popup

		private void deleteSeriesCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// Returns without action if panel 0 is not a chart or nothing is selected.
			NChart chart = nChartControl.Panels[0] as NChart;
			if ((selectedSeries == null) || (chart == null))
			{
				return;
			}
			
			// index mitgeben
			int nummer = chart.Series.IndexOf (selectedSeries);
			// Only dropped curves have an entry in originalCollection; they stand at the end.
			int firstDropped = seriesCollection.Count - originalCollection.Count;
			if (nummer >= firstDropped)
				originalCollection.RemoveAt (nummer - firstDropped);
			// RemoveAt raises "Remove", and UpdateSeries redraws the chart without the curve.
			seriesCollection.RemoveAt (nummer);
		}
						
		
		private void propertiesAxisCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// falls contextmenu und selection aufgrund mouserclick modale fenster öffnet, sie 64-Bit Fehlerbild
			// Ursache, wermtl chart soll anderes chart-cointainer gekoppelt sein.
			if (selectedAxis == null) return;
			
			// Before and after events enclose every modal dialog, so the host can react while it
			// is open.
			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);
			
			//Add the series properties element into the property form and show it
			this.propertyForm.PropertyWrapper = this.selectedAxis.ScaleConfigurator;
			this.propertyForm.ShowDialog ();
					
			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);				
		}

		private void propertiesSeriesCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// contextmenu selection of property workaround
			if (this.selectedSeries == null) return;
			
			// trigger der Events vor and nach ßffnen eines "childform" (modal)    
			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);
			
			//Add the series properties element into the property form and show it
			this.propertyForm.PropertyWrapper = this.SeriesCollection[selectedSeriesIndex];
			this.propertyForm.ShowDialog ();

			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);

		}

		private void propertiesChartCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{

			// trigger der Events vor and nach ßffnen eines "childform" (modal)    
			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);

			//Add the series properties element into the property form and show it
			this.propertyForm.PropertyWrapper = new ChartPropertiesWrapper (nChartControl);
			this.propertyForm.ShowDialog ();
	
			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);
		}

		#endregion



		#region chart popup

		private void chartPageSetupCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{

			
			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);
			
			// Print the chart page
			this.ShowPageSetupDialog();
			
			
			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);

		}


		private void chartPrintCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{

			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);

			// Print the chart page
			this.ShowPrintDialog();
			
			
			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);

		}


		private void chartPrintPreviewCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);

			// Show print preview
			this.ShowPrintPreviewDialog();
			
			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);

		}

		#endregion

		#region label popup

		private void labelPropertiesCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);
			
			//Add the series properties element into the property form and show it
			this.propertyForm.PropertyWrapper = new LabelPropertiesWrapper (this.Header);
			                 
			this.propertyForm.ShowDialog ();

			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);
		}

		private void chartCopyCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// Export chart to clipboard
			nChartControl.ImageExporter.CopyToClipboard (new NPngImageFormat());
		}
		
		private void chartExportPropertiesCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{

			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);

			//Add the series properties element into the property form and show it
			this.propertyForm.PropertyWrapper = this.seriesAsciiExporter;
			this.propertyForm.ShowDialog ();

			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);
		}

		private void chartClearCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
            // Only the displayed collection is emptied. OriginalCollection is kept so that
            // updateHideCurve0Display can rebuild the display from it afterwards.
            this.seriesCollection.Clear();
            
		}
		#endregion

        /// <summary>
        /// Rebuilds the displayed series from OriginalCollection, one displayed series per original
        /// collection. Within each original collection the X and Y lists of its series are joined
        /// end to end. Curve 0 is left out unless showCurve0 is set or the collection holds exactly
        /// two curves. For example, three curves with showCurve0 false give curves 1 and 2 joined.
        /// Labels, color and legend always come from entry 0, so each original collection must hold
        /// at least one series.
        /// </summary>
        public void updateHideCurve0Display (bool showCurve0)
        {
            // remove all series
            this.chartClearCommand_Click (null, null);
                        
            // iterate over the origianl file [counter 'cause curve 0 not to be presented'
            foreach (SeriesCollection originalSerie in this.OriginalCollection)
            {
                // if showCurve0 or only 2 curves are displayed
                // append all
                // if not append all except for curve[0]

                // build one series from one file as we need
                Series localSeries = new Series (); // the target series
            	int counter = 0;
            	foreach (Series serie in originalSerie) // the source series
            	{
                    if (showCurve0 || (originalSerie.Count == 2))
                    {
                        localSeries.X.AddRange (serie.X);
                        localSeries.Y.AddRange (serie.Y);
                    }
                    else
                    { // append all except for curve[0]
                        if (counter > 0)
                        {
                            localSeries.X.AddRange (serie.X);
                            localSeries.Y.AddRange (serie.Y);
                        }
                        counter++;
                    }
                }
                // and add it to result. onely once to update all curves + inital labelled stuff.
                localSeries.XLabel = originalSerie[0].XLabel;
                localSeries.YLabel = originalSerie[0].YLabel;
                localSeries.Color = originalSerie[0].Color;
                localSeries.Legend = originalSerie[0].Legend;
                    
                // update
                this.SeriesCollection.Add (localSeries);
            }
            // Redraws only once, after all series have been added.
            UpdateSeries ();
        }
		
		private void chartExportCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if (exportDialog.ShowDialog() == DialogResult.OK)
			{
				// Matched by the end of the file name and case-sensitive, so a name that matches
				// none of these endings writes nothing.
				if (exportDialog.FileName.EndsWith ("txt"))
				{
					seriesAsciiExporter = new SeriesAsciiExporter (seriesCollection);
					seriesAsciiExporter.FileName = exportDialog.FileName;
					seriesAsciiExporter.Export ();
				}
				else if (exportDialog.FileName.EndsWith ("bmp"))
				{
					// Image exports are always 800 x 600 at screen resolution, whatever the size
					// of the control.
					nChartControl.ImageExporter.SaveToFile (exportDialog.FileName.ToString(), 
					                                        new NSize (800, 600), 
					                                        NResolution.ScreenResolution, 
					                                        new NBitmapImageFormat ());
				}
				else if (exportDialog.FileName.EndsWith ("png"))
				{
					nChartControl.ImageExporter.SaveToFile (exportDialog.FileName.ToString(), 
					                                        new NSize (800, 600), 
					                                        NResolution.ScreenResolution, 
					                                        new NPngImageFormat ());
				}
				else if (exportDialog.FileName.EndsWith ("svg"))
				{
					nChartControl.ImageExporter.SaveToFile (exportDialog.FileName.ToString(), 
					                                        new NSize (800, 600), 
					                                        NResolution.ScreenResolution, 
					                                        new NSvgImageFormat ());
				}
				else if (exportDialog.FileName.EndsWith ("tif"))
				{
					nChartControl.ImageExporter.SaveToFile (exportDialog.FileName.ToString(), 
					                                        new NSize (800, 600), 
					                                        NResolution.ScreenResolution, 
					                                        new NTiffImageFormat ());
				}
				else if (exportDialog.FileName.EndsWith ("emf"))
				{
					nChartControl.ImageExporter.SaveToFile (exportDialog.FileName.ToString(), 
					                                        new NSize (800, 600), 
					                                        NResolution.ScreenResolution, 
					                                        new NEmfImageFormat ());
				}
				
			}
		}
		
		private void chart_DragLeave(object sender, System.EventArgs e)
		{

			// Drag events of the inner chart are passed on as this control's own events.
			this.OnDragLeave (e);
		}

		private void chart_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{

			this.OnDragOver (e);
						
		}

		private void chart_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{

			this.OnGiveFeedback (e);
		}

		private void chart_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
		{
			this.OnQueryContinueDrag (e);
					}

		#region legend popup

		private void propertiesLegendCommand_Click (object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			if(this.OnBeforeChildDialog != null) // Call Modal Window
				this.OnBeforeChildDialog(this);
			
			//Add the series properties element into the property form and show it
			LegendPropertiesWrapper legendPropertiesWrapper = 
				new LegendPropertiesWrapper (this.Legend, this.LegendPosition);
			this.propertyForm.PropertyWrapper = legendPropertiesWrapper;
			this.propertyForm.ShowDialog ();
			// The position is read back after the dialog and reapplied, which raises
			// LegendPositionChanged.
			this.LegendPosition = legendPropertiesWrapper.Position;

			if(this.OnAfterChildDialog != null)
				this.OnAfterChildDialog(this);
		}

		#endregion
		
#region Control Overrides
		/// <summary>
		/// Occurs when the control is clicked.
		/// </summary>
		private void chart_Click(object sender, System.EventArgs e)
		{
			// Raises this control's own event for the inner chart, so a host subscribing to
			// ChartControl receives it.
			this.OnClick (e);
		}

		/// <summary>
		/// Occurs when the control is double-clicked.
		/// </summary>
		private void nChartControl_DoubleClick(object sender, System.EventArgs e)
		{
			this.OnDoubleClick (e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseClick"/> event.
		/// </summary>
		private void nChartControl_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.OnMouseClick (e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDoubleClick"/> event.
		/// </summary>
		private void nChartControl_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.OnMouseDoubleClick (e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseCaptureChanged"/> event.
		/// </summary>
		private void nChartControl_MouseCaptureChanged(object sender, System.EventArgs e)
		{
			this.OnMouseCaptureChanged (e);
		}

		private void ChartControl_ControlRemoved(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			// Removing a new delegate for the same method and target detaches the handler attached
			// in the constructor.
			this.horizontalAxisCursor.ValueChanged -= new System.EventHandler (this.OnValueChanged);
			this.verticalAxisCursor.ValueChanged -= new System.EventHandler (this.OnValueChanged);
		}	
#endregion
		#region LegendPositionChanged Event

			public event LegendPositionChangedEvent LegendPositionChanged;

		#endregion

		#region Child Dialog Events

			public event ChartControlEventHandler OnBeforeChildDialog;
			public event ChartControlEventHandler OnAfterChildDialog;

		#endregion
				
		private void chart_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Parameterless delegate so that UpdateSeries can be passed to Invoke.
		/// </summary>
		private delegate void UpdateSeriesCallback();

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartControl));
			this.seriesContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCommand1 = new Nevron.UI.WinForm.Controls.NCommand();
			this.deleteSeriesCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.propertiesSeriesCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.axisContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCommand2 = new Nevron.UI.WinForm.Controls.NCommand();
			this.propertiesAxisCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.backgroundContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCommand3 = new Nevron.UI.WinForm.Controls.NCommand();
			this.propertiesBackgroundCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCommand4 = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartPrintCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartPageSetupCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartPrintPreviewCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartCopyCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartExportCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartClearCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartPropertiesCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.legendContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCommand5 = new Nevron.UI.WinForm.Controls.NCommand();
			this.propertiesLegendCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCommand7 = new Nevron.UI.WinForm.Controls.NCommand();
			this.deleteCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.labelContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCommand6 = new Nevron.UI.WinForm.Controls.NCommand();
			this.labelPropertiesCommand = new Nevron.UI.WinForm.Controls.NCommand();
			this.nChartControl = new Nevron.Chart.WinForm.NChartControl();
			this.SuspendLayout();
			// 
			// seriesContextMenu
			// 
			this.seriesContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommand1,
            this.deleteSeriesCommand,
            this.propertiesSeriesCommand});
			// 
			// nCommand1
			// 
			this.nCommand1.Enabled = false;
			this.nCommand1.Properties.Text = resources.GetString("resource.Text");
			this.nCommand1.Properties.TooltipText = resources.GetString("resource.TooltipText");
			// 
			// deleteSeriesCommand
			// 
			this.deleteSeriesCommand.Properties.BeginGroup = true;
			this.deleteSeriesCommand.Properties.Text = resources.GetString("resource.Text1");
			this.deleteSeriesCommand.Properties.TooltipText = resources.GetString("resource.TooltipText1");
			this.deleteSeriesCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.deleteSeriesCommand_Click);
			// 
			// propertiesSeriesCommand
			// 
			this.propertiesSeriesCommand.Properties.BeginGroup = true;
			this.propertiesSeriesCommand.Properties.Text = resources.GetString("resource.Text2");
			this.propertiesSeriesCommand.Properties.TooltipText = resources.GetString("resource.TooltipText2");
			this.propertiesSeriesCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.propertiesSeriesCommand_Click);
			// 
			// axisContextMenu
			// 
			this.axisContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommand2,
            this.propertiesAxisCommand});
			// 
			// nCommand2
			// 
			this.nCommand2.Enabled = false;
			this.nCommand2.Properties.Text = resources.GetString("resource.Text3");
			this.nCommand2.Properties.TooltipText = resources.GetString("resource.TooltipText3");
			// 
			// propertiesAxisCommand
			// 
			this.propertiesAxisCommand.Properties.BeginGroup = true;
			this.propertiesAxisCommand.Properties.Text = resources.GetString("resource.Text4");
			this.propertiesAxisCommand.Properties.TooltipText = resources.GetString("resource.TooltipText4");
			this.propertiesAxisCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.propertiesAxisCommand_Click);
			// 
			// backgroundContextMenu
			// 
			this.backgroundContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommand3,
            this.propertiesBackgroundCommand});
			// 
			// nCommand3
			// 
			this.nCommand3.Enabled = false;
			this.nCommand3.Properties.Text = resources.GetString("resource.Text5");
			this.nCommand3.Properties.TooltipText = resources.GetString("resource.TooltipText5");
			// 
			// propertiesBackgroundCommand
			// 
			this.propertiesBackgroundCommand.Enabled = false;
			this.propertiesBackgroundCommand.Properties.BeginGroup = true;
			this.propertiesBackgroundCommand.Properties.Text = resources.GetString("resource.Text6");
			this.propertiesBackgroundCommand.Properties.TooltipText = resources.GetString("resource.TooltipText6");
			// 
			// chartContextMenu
			// 
			this.chartContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommand4,
            this.chartPrintCommand,
            this.chartPageSetupCommand,
            this.chartPrintPreviewCommand,
            this.chartCopyCommand,
            this.chartExportCommand,
            this.chartClearCommand,
            this.chartPropertiesCommand});
			// 
			// nCommand4
			// 
			this.nCommand4.Enabled = false;
			this.nCommand4.Properties.Text = resources.GetString("resource.Text7");
			this.nCommand4.Properties.TooltipText = resources.GetString("resource.TooltipText7");
			// 
			// chartPrintCommand
			// 
			this.chartPrintCommand.Properties.BeginGroup = true;
			this.chartPrintCommand.Properties.Text = resources.GetString("resource.Text8");
			this.chartPrintCommand.Properties.TooltipText = resources.GetString("resource.TooltipText8");
			this.chartPrintCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.chartPrintCommand_Click);
			// 
			// chartPageSetupCommand
			// 
			this.chartPageSetupCommand.Properties.Text = resources.GetString("resource.Text9");
			this.chartPageSetupCommand.Properties.TooltipText = resources.GetString("resource.TooltipText9");
			this.chartPageSetupCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.chartPageSetupCommand_Click);
			// 
			// chartPrintPreviewCommand
			// 
			this.chartPrintPreviewCommand.Properties.Text = resources.GetString("resource.Text10");
			this.chartPrintPreviewCommand.Properties.TooltipText = resources.GetString("resource.TooltipText10");
			this.chartPrintPreviewCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.chartPrintPreviewCommand_Click);
			// 
			// chartCopyCommand
			// 
			this.chartCopyCommand.Properties.BeginGroup = true;
			this.chartCopyCommand.Properties.Text = resources.GetString("resource.Text11");
			this.chartCopyCommand.Properties.TooltipText = resources.GetString("resource.TooltipText11");
			this.chartCopyCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.chartCopyCommand_Click);
			// 
			// chartExportCommand
			// 
			this.chartExportCommand.Properties.Text = resources.GetString("resource.Text12");
			this.chartExportCommand.Properties.TooltipText = resources.GetString("resource.TooltipText12");
			this.chartExportCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.chartExportCommand_Click);
			// 
			// chartClearCommand
			// 
			this.chartClearCommand.Properties.Text = resources.GetString("resource.Text13");
			this.chartClearCommand.Properties.TooltipText = resources.GetString("resource.TooltipText13");
			this.chartClearCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.chartClearCommand_Click);
			// 
			// chartPropertiesCommand
			// 
			this.chartPropertiesCommand.Properties.BeginGroup = true;
			this.chartPropertiesCommand.Properties.Text = resources.GetString("resource.Text14");
			this.chartPropertiesCommand.Properties.TooltipText = resources.GetString("resource.TooltipText14");
			this.chartPropertiesCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.propertiesChartCommand_Click);
			// 
			// legendContextMenu
			// 
			this.legendContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommand5,
            this.propertiesLegendCommand,
            this.nCommand7,
            this.deleteCommand,
            this.propertiesSeriesCommand});
			this.legendContextMenu.PaletteInheritance = ((Nevron.UI.WinForm.Controls.PaletteInheritance)(((Nevron.UI.WinForm.Controls.PaletteInheritance.Fonts | Nevron.UI.WinForm.Controls.PaletteInheritance.Colors)
						| Nevron.UI.WinForm.Controls.PaletteInheritance.Buttons)));
			// 
			// nCommand5
			// 
			this.nCommand5.Enabled = false;
			this.nCommand5.Properties.Text = resources.GetString("resource.Text15");
			this.nCommand5.Properties.TooltipText = resources.GetString("resource.TooltipText15");
			// 
			// propertiesLegendCommand
			// 
			this.propertiesLegendCommand.Properties.BeginGroup = true;
			this.propertiesLegendCommand.Properties.Text = resources.GetString("resource.Text16");
			this.propertiesLegendCommand.Properties.TooltipText = resources.GetString("resource.TooltipText16");
			this.propertiesLegendCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.propertiesLegendCommand_Click);
			// 
			// nCommand7
			// 
			this.nCommand7.Enabled = false;
			this.nCommand7.Properties.BeginGroup = true;
			this.nCommand7.Properties.Text = resources.GetString("resource.Text17");
			this.nCommand7.Properties.TooltipText = resources.GetString("resource.TooltipText17");
			// 
			// deleteCommand
			// 
			this.deleteCommand.Properties.BeginGroup = true;
			this.deleteCommand.Properties.Text = resources.GetString("resource.Text18");
			this.deleteCommand.Properties.TooltipText = resources.GetString("resource.TooltipText18");
			this.deleteCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.deleteSeriesCommand_Click);
			// 
			// labelContextMenu
			// 
			this.labelContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommand6,
            this.labelPropertiesCommand});
			// 
			// nCommand6
			// 
			this.nCommand6.Enabled = false;
			this.nCommand6.Properties.Text = resources.GetString("resource.Text19");
			this.nCommand6.Properties.TooltipText = resources.GetString("resource.TooltipText19");
			// 
			// labelPropertiesCommand
			// 
			this.labelPropertiesCommand.Properties.BeginGroup = true;
			this.labelPropertiesCommand.Properties.Text = resources.GetString("resource.Text20");
			this.labelPropertiesCommand.Properties.TooltipText = resources.GetString("resource.TooltipText20");
			this.labelPropertiesCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.labelPropertiesCommand_Click);
			// 
			// nChartControl
			// 
			resources.ApplyResources(this.nChartControl, "nChartControl");
			this.nChartControl.AllowDrop = true;
			this.nChartControl.AutoRefresh = true;
			this.nChartControl.BackColor = System.Drawing.SystemColors.Control;
			this.nChartControl.InputKeys = new System.Windows.Forms.Keys[0];
			this.nChartControl.Name = "nChartControl";
			this.nChartControl.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChartControl.State")));
			this.nChartControl.Click += new System.EventHandler(this.chart_Click);
			this.nChartControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.chart_DragDrop);
			this.nChartControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.chart_DragEnter);
			this.nChartControl.DragOver += new System.Windows.Forms.DragEventHandler(this.chart_DragOver);
			this.nChartControl.DragLeave += new System.EventHandler(this.chart_DragLeave);
			this.nChartControl.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.chart_GiveFeedback);
			this.nChartControl.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.chart_QueryContinueDrag);
			this.nChartControl.DoubleClick += new System.EventHandler(this.nChartControl_DoubleClick);
			this.nChartControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.nChartControl_MouseClick);
			this.nChartControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.nChartControl_MouseDoubleClick);
			this.nChartControl.MouseCaptureChanged += new System.EventHandler(this.nChartControl_MouseCaptureChanged);
			this.nChartControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chart_MouseDown);
			this.nChartControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chart_MouseMove);
			this.nChartControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chart_MouseUp);
			// 
			// ChartControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nChartControl);
			this.Name = "ChartControl";
			this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.ChartControl_ControlRemoved);
			this.ResumeLayout(false);

		}
		#endregion	// Component Designer generated code
	}
}
