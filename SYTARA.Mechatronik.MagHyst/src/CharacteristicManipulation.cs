/*
 * Loads the stored points of one characteristic curve, splits them into segments by SeriesID, runs
 * optional processing steps on them and turns the result into a SeriesCollection for charting. The
 * constructor reads the processing flags, series count, colour and axis titles from a DataRow of
 * options. LoadCharacteristicFromDatabase then fills characteristicData. CalcCharacteristic
 * changes that list in place and converts it, so every calculation needs a fresh load first;
 * LoadCalcCharacteristicFromDatabase does both in that order. The option properties feed a
 * property grid: some of them write the changed value back to the database at once and clear the
 * parent module's datasheet name. The class also holds numeric helpers for spline sampling, linear
 * regression, median filtering and averaging points together.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;

using RaldeVel.RAM;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MM;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Holds one characteristic curve and its processing settings. It is built from a tree node and
    /// its option row, and its point data is shared by every processing step.
    /// </summary>
    internal class CharacteristicManipulation
    {
        /// <summary>
        /// Key of the characteristic in the database, taken from the tree node. It selects rows in
        /// the Charts query and the Characteristic row that the option setters update.
        /// </summary>
        private Guid characteristicGUID = new Guid();
        /// <summary>
        /// One PointF array per segment, in SeriesID order. Every processing step replaces or
        /// changes these arrays in place.
        /// </summary>
        private List<PointF[]> characteristicData = new List<PointF[]>();
        /// <summary>
        /// Upper limit on how many segments are loaded, and the size of the per-series arrays in
        /// LoadCharacteristicFromDatabase.
        /// </summary>
        private int seriesCount = 0;
        /// <summary>
        /// Display text of the characteristic. It picks the axis titles, becomes the
        /// SeriesCollection title, and its "Psi" prefix enables the flux branch when closing the
        /// curve.
        /// </summary>
        private string characteristicTitle = null;
        private string characteristicTitleX = null;
        private string characteristicTitleY = null;
        /// <summary>
        /// Tree node the object was built for. RemovePathToDatasheet uses its parent to find the
        /// module row and to raise a selection change.
        /// </summary>
        private TreeNode characteristicTreeNode = null;
        /// <summary>
        /// Colour given to every Series that CalcCharacteristic produces.
        /// </summary>
        private Color seriesColor = new Color();
        /// <summary>
        /// Returned unchanged by LoadCharacteristicFromDatabase and
        /// LoadCalcCharacteristicFromDatabase whenever it is nonzero.
        /// </summary>
        private int error = 0;
        private myString LocalText = new myString();

        # region Parameter aus der Datenbank
        private ChartType coChartType;
        private bool coAverage;
        private int coAveragePoints;
        private bool coGraphAdjust;
        private bool coCenter;
        private bool coFilter;
        /// <summary>
        /// Selector for Kennlinie_filtern. Only the value 0 runs its median filter and reduction.
        /// </summary>
        private Int16 coFilterType;
        private bool coPeak;
        private bool coDataReduction;
        /// <summary>
        /// Tolerance in percent. Kennliniendaten_reduzieren divides it by 100 before passing it to
        /// MathAlgorithm.DataReduction.
        /// </summary>
        private float coDataReductionTol;
        # endregion

        /// <summary>
        /// Reads every processing option from the option row, then stores the tree node and sets
        /// the axis titles.
        /// </summary>
        public CharacteristicManipulation(TreeNode characteristicTreeNode, DataRow characteristicOptions)  // Konstruktor
        {
            // A null option row leaves every field at its initializer: no titles, seriesCount 0
            // and the default colour.
            if (characteristicOptions == null) return;

            //Library settings
            coPeak = Convert.ToBoolean(characteristicOptions["coPeak"].ToString());
            // Convert.ToBoolean and Convert.ToInt16 on a string throw FormatException for an empty
            // string, which is what DBNull turns into. These columns must therefore be filled.
            // Only coCenter and coGraphAdjust check for DBNull.
            coAverage = Convert.ToBoolean(characteristicOptions["coAverage"].ToString());
            coAveragePoints = Convert.ToInt16((characteristicOptions["coAveragePoints"].ToString()));
            coDataReduction = Convert.ToBoolean((characteristicOptions["coDataReduction"].ToString()));
            // DBNull.ToString() gives an empty string, so a missing tolerance falls back to 0
            // here.
            coDataReductionTol = characteristicOptions["coDataReductionTol"].ToString() != "" ? Convert.ToSingle((characteristicOptions["coDataReductionTol"].ToString())) : 0;
            coCenter = (characteristicOptions["coCenter"] != DBNull.Value) ? Convert.ToBoolean(characteristicOptions["coCenter"].ToString()) : false;
            coFilter = Convert.ToBoolean((characteristicOptions["coFilter"].ToString()));
            coFilterType = Convert.ToInt16(characteristicOptions["coFilterType"].ToString());
            coGraphAdjust = (characteristicOptions["coGraphAdjust"] != DBNull.Value) ? Convert.ToBoolean(characteristicOptions["coGraphAdjust"].ToString()) : false;
            // Enum.Parse needs the column text to match a ChartType member name, otherwise it
            // throws ArgumentException.
            coChartType = (ChartType)Enum.Parse(typeof(ChartType), characteristicOptions["coChartType"].ToString());
            // A missing SeriesCount means up to three segments are read from the database.
            if (characteristicOptions["SeriesCount"] is DBNull)     // Filter für Neukurve
                seriesCount = 3;
            else
                seriesCount = Convert.ToInt32((characteristicOptions["SeriesCount"]));

            // FromWin32 reads the stored integer as a Win32 COLORREF. The unboxing cast requires
            // the column to hold an Int32.
            if (!(characteristicOptions["Color"] is DBNull))
                seriesColor = ColorTranslator.FromWin32((int)characteristicOptions["Color"]);
            else
                seriesColor = Color.Black;

            // If the node is not a BaseTreeNode, the "as" cast yields null and reading
            // DataBaseGUID throws. In that case the node field and the axis titles are never set,
            // and only the error message below is raised.
            try
            {
                if (characteristicTreeNode != null)
                {
                    characteristicGUID = (characteristicTreeNode as TreeNodes.BaseTreeNode).DataBaseGUID;
                }
                this.characteristicTreeNode = characteristicTreeNode;
                setCharacteristicsAxisTitle(characteristicOptions);
            }
            catch (NullReferenceException ex)
            {
                Console.WriteLine(ex.Message);
                // The message service is resolved by name at run time. If it cannot be resolved,
                // the error is written to the console only.
                IMessageService messageHandling = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                if (messageHandling != null) messageHandling.Add(enumMessageTypes.ERROR, LocalText.getLocalString("String110"), "", "");
            }
        }

        # region Graphische Operationen

        /// <summary>
        /// Replaces each point's Y with the mean of the original Y values inside a window of
        /// COAveragePoints on each side. Near the ends the window is cut off on the short side
        /// instead of being padded. Example with COAveragePoints 2 and 10 points: index 0 averages
        /// points 0 to 2, and index 5 averages points 3 to 7.
        /// </summary>
        private void CalcGraphAverageY()  // Mittelwertbildung
        {
            foreach (PointF[] graph in characteristicData)  // für jeden Kurvenabschnitt
            {
                // The clone keeps the sums on unsmoothed values. Without it, each mean would reuse
                // means already written further left.
                PointF[] graphInput = (PointF[])graph.Clone();
                int rangeL, rangeH;

                // A segment needs at least 2*COAveragePoints+2 points. The first shorter segment
                // ends the whole method, so later segments are left as they are.
                if ((graph.Length - 1) < 2 * COAveragePoints + 1) return;

                for (int index = 0; index < graph.Length; index++)        // für jeden Punkt
                {
                    double mittelwert = 0;
                    rangeH = rangeL = COAveragePoints;                    // Anzahl der Punkte, die gemittelt werden sollen

                    if ((index - COAveragePoints) < 0)                    // Linker Punkt
                        rangeL = index;
                    if ((index + COAveragePoints) > (graph.Length - 1))   // Rechter Punkt
                        rangeH = (graph.Length - 1) - index;

                    for (int i = (index - rangeL); i <= (index + rangeH); i++)               // aufsummieren
                        mittelwert = mittelwert + graphInput[i].Y;

                    // The divisor is the real window size after clipping. At index 0 with
                    // COAveragePoints 2 it is 0+2+1 = 3.
                    graph[index].Y = (float)(mittelwert / (rangeL + rangeH + 1));    // Mittelwert bilden
                }
            }
        }

        /// <summary>
        /// Same windowed mean as CalcGraphAverageY, but applied to X. Mittelwerte_bilden uses it
        /// for time charts.
        /// </summary>
        private void CalcGraphAverageX()  // Mittelwertbildung
        {
            foreach (PointF[] graph in characteristicData)  // für jeden Kurvenabschnitt
            {
                PointF[] graphInput = (PointF[])graph.Clone();
                int rangeL, rangeH;

                if ((graph.Length - 1) < 2 * COAveragePoints + 1) return;

                for (int index = 0; index < graph.Length; index++)        // für jeden Punkt
                {
                    double mittelwert = 0;
                    rangeH = rangeL = COAveragePoints;                    // Anzahl der Punkte, die gemittelt werden sollen

                    if ((index - COAveragePoints) < 0)                    // Linker Punkt
                        rangeL = index;
                    if ((index + COAveragePoints) > (graph.Length - 1))   // Rechter Punkt
                        rangeH = (graph.Length - 1) - index;

                    for (int i = (index - rangeL); i <= (index + rangeH); i++)               // aufsummieren
                        mittelwert = mittelwert + graphInput[i].X;

                    graph[index].X = (float)(mittelwert / (rangeL + rangeH + 1));    // Mittelwert bilden
                }
            }
        }

        /// <summary>
        /// Makes each segment monotonic in Y. A segment whose first Y is below its last Y becomes a
        /// running maximum, and any other segment becomes a running minimum. Example of a rising
        /// segment: Y 1, 3, 2, 4 becomes 1, 3, 3, 4.
        /// </summary>
        private void CalcGraphConstRiseFallY()  // Spitze hinter dem Maximum eliminieren
        {
            foreach (PointF[] graph in characteristicData)  // für jeden Kurvenabschnitt
            {
                // A segment with equal end values is handled as falling. An empty segment throws
                // on graph[0].
                if (graph[0].Y < graph[graph.Length - 1].Y)  // ansteigende Kurve
                {
                    for (int index = 0; index < graph.Length - 1; index++)  // für jeden Punkt
                    {
                        if (graph[index + 1].Y < graph[index].Y)
                            graph[index + 1].Y = graph[index].Y;
                    }
                }
                else  // fallende Kurve
                {
                    for (int index = 0; index < graph.Length - 1; index++)  // für jeden Punkt
                    {
                        if (graph[index + 1].Y > graph[index].Y)
                            graph[index + 1].Y = graph[index].Y;
                    }
                }
            }
        }

        /// <summary>
        /// X version of the monotonic clamp. Spitzen_entfernen uses it for time charts, where X is
        /// the sampled quantity that is flattened.
        /// </summary>
        private void CalcGraphConstRiseFallX()  // Spitze hinter dem Maximum eliminieren
        {
            foreach (PointF[] graph in characteristicData)  // für jeden Kurvenabschnitt
            {
                if (graph[0].X < graph[graph.Length - 1].X)  // ansteigende Kurve
                {
                    for (int index = 0; index < graph.Length - 1; index++)  // für jeden Punkt
                    {
                        if (graph[index + 1].X < graph[index].X)
                            graph[index + 1].X = graph[index].X;
                    }
                }
                else  // fallende Kurve
                {
                    for (int index = 0; index < graph.Length - 1; index++)  // für jeden Punkt
                    {
                        if (graph[index + 1].X > graph[index].X)
                            graph[index + 1].X = graph[index].X;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the X and Y axis titles from the Display column. The branches are tried in order
        /// and the first match wins, so an exact title checked early takes precedence over the
        /// prefix checks (StartsWith) further down.
        /// </summary>
        private void setCharacteristicsAxisTitle(DataRow characteristicDataRow)
        {
            // Convert.ToString turns DBNull into an empty string, so the comparisons below never
            // see null.
            characteristicTitle = Convert.ToString(characteristicDataRow["Display"]);

            if (characteristicTitle == LocalText.getLocalString("String11"))   // Jiles-Atherton-Kennlinie
            {
                characteristicTitleX = LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15"); //Polarisation; T
                characteristicTitleY = LocalText.getLocalString("String16") + " in " + LocalText.getLocalString("String17"); //Tesla; A/m
            }
            else if (characteristicTitle == LocalText.getLocalString("String12"))   // Jiles-Atherton-Kennlinie abgeschnitten
            {
                characteristicTitleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"); //Magnetisierung; A/m
                characteristicTitleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21"); //Induktion; T
            }
            else if (characteristicTitle == LocalText.getLocalString("String13"))   // Jiles-Atherton-Kennlinie abgeschnitten mit Multiplikation vom J mit mu0
            {
                characteristicTitleX = LocalText.getLocalString("String312") + " in " + LocalText.getLocalString("String19"); //Magnetisierung mit mu0 multipliziert; A/m
                characteristicTitleY = LocalText.getLocalString("String311") + " in " + LocalText.getLocalString("String21"); //Induktion; T
            }
            else if (characteristicTitle == LocalText.getLocalString("String22") ||    // Neukurve Induktion
                                                characteristicTitle == LocalText.getLocalString("String23") ||  // Neukurve Induktion
                                                characteristicTitle == LocalText.getLocalString("String24") || // Neukurve Induktion
                                                characteristicTitle == LocalText.getLocalString("String24") + "c")  // Neukurve Induktion
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //Feldstärke; A/m
                characteristicTitleY = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28"); //Induktion; T
            }
            else if (characteristicTitle == LocalText.getLocalString("String29"))   // Neukurve Polarisation
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //Feldstärke; A/m
                characteristicTitleY = LocalText.getLocalString("String14") + " in " + LocalText.getLocalString("String15"); //Polarisation; T         
            }
            else if (characteristicTitle == LocalText.getLocalString("String30"))   // Neukurve Magnetisierung
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //Feldstärke; A/m 
                characteristicTitleY = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"); // Magnetisierung; A/m
            }
            else if (characteristicTitle == LocalText.getLocalString("String31"))   // Neukurve mit Multiplikation von M mit mu0
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //Feldstärke: A/m
                characteristicTitleY = LocalText.getLocalString("String32") + " in " + LocalText.getLocalString("String17"); //Magnetisierung mit mu0 multipliziert; A/m 
            }
            else if (characteristicTitle == LocalText.getLocalString("String33"))   // Differenzielle permeabilität magnetisch
            {
                characteristicTitleX = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28"); //B; T
                characteristicTitleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21"); //Induktion; T
            }
            else if (characteristicTitle == LocalText.getLocalString("String322"))  // Differenzielle Verstärkung
            {
                characteristicTitleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"); //Magnetisierung; A/m
                characteristicTitleY = LocalText.getLocalString("String20") + " 2 in " + LocalText.getLocalString("String21"); //Induktion; T
            }
            else if (characteristicTitle == LocalText.getLocalString("String343"))  // differenzielle Permeabilität 2
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //Feldstärke; A/m
                characteristicTitleY = LocalText.getLocalString("String27") + " in " + LocalText.getLocalString("String28"); // Induktion; T
            }
            else if (characteristicTitle.StartsWith(LocalText.getLocalString("String345"))) // i-uD-Kurven
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26"); //Feldstärke; A/m
                characteristicTitleY = LocalText.getLocalString("String153") + " in " + LocalText.getLocalString("String348"); // Diodenstrom; A
            }
            else if (characteristicTitle.StartsWith(LocalText.getLocalString("String350"))) // B-(nue x H)-Kurven
            {
                characteristicTitleX = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");    //Feldstärke; A/m
                characteristicTitleY = string.Format(LocalText.getLocalString("String309"), "") + " in " + LocalText.getLocalString("String28"); // Induktion; T
            }
            else if (characteristicTitle.StartsWith(LocalText.getLocalString("String351")))
            {
                characteristicTitleX = LocalText.getLocalString("String18") + " in " + LocalText.getLocalString("String19"); //Magnetisierung; A/m
                characteristicTitleY = LocalText.getLocalString("String20") + " in " + LocalText.getLocalString("String21"); //Induktion; T
            }
            else
            {
                // Titles not matched above are taken as stored in the row's TitleX and TitleY
                // columns.
                characteristicTitleX = Convert.ToString(characteristicDataRow["TitleX"]);
                characteristicTitleY = Convert.ToString(characteristicDataRow["TitleY"]);
            }
        }
        #endregion

        #region CalculateCharacteristic
        /// <summary>
        /// Reads every Charts row for the GUID, ordered by Counter, and cuts the rows into one
        /// PointF array per SeriesID. Returns 0 on success.
        /// </summary>
        public int LoadCharacteristicFromDatabase()
        {
            // A nonzero error stops the load before characteristicData is cleared, so the
            // previously loaded curve is kept.
            if (error != 0) return error;

            // Clearing here drops the data that earlier CalcCharacteristic calls changed, so each
            // calculation starts from the stored values.
            characteristicData.Clear();

            SqlConnection myConnection = new SqlConnection(DataBase.ConnectionString);
            SqlCommand sqlComm = new SqlCommand("SELECT xValue, yValue, SeriesID FROM Charts WHERE [Charts].[ChartsGUID]=@id ORDER BY [Charts].[Counter] ASC", myConnection);

            SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlComm);
            dataAdapter.SelectCommand.Parameters.AddWithValue("@id", characteristicGUID);
            
            DataSet characteristicDataSet = new DataSet();

            // SqlDataAdapter.Fill opens a closed connection itself and closes it again afterwards.
            dataAdapter.Fill(characteristicDataSet);

            // The highest series index is taken from the last row. This assumes SeriesID does not
            // decrease along the Counter order.
            int seriesNumber = characteristicDataSet.Tables[0].Rows.Count > 0
                ? Convert.ToInt16(characteristicDataSet.Tables[0].Rows[characteristicDataSet.Tables[0].Rows.Count - 1]["SeriesID"])
                : 0;

            // Both arrays have seriesCount entries. Any SeriesID of seriesCount or more makes the
            // indexing below throw IndexOutOfRangeException.
            int[] seriesLength = new int[seriesCount];
            int[] serieStartIndex = new int[seriesCount];

            // Counts the rows of each SeriesID. Example: IDs 0,0,0,0,1,1,1,2,2,2,2,2 give lengths
            // 4, 3, 5.
            foreach (DataRow row in characteristicDataSet.Tables[0].Rows)
                ++seriesLength[Convert.ToInt32(row["SeriesID"])];

            if (seriesCount > 0)
            {
                // Each series starts after all earlier series, which relies on the rows being
                // grouped by SeriesID. With lengths 4, 3, 5 the start indices are 0, 4, 7.
                serieStartIndex[0] = 0;
                for (int i = 1; i <= seriesNumber; i++)
                {
                    int serieLengthSum = 0;
                    for (int ii = 0; ii < i; ii++)
                        serieLengthSum += seriesLength[ii];
                    serieStartIndex[i] = serieLengthSum;
                }
            }

            // Segments are built in SeriesID order. The first empty series stops the loop, so
            // segments after a gap are not loaded.
            for (int i = 0; i < seriesCount; i++)
            {
                if ((characteristicDataSet.Tables[0].Rows.Count == 0) || (seriesLength[i] == 0)) break;

                PointF[] graph = new PointF[seriesLength[i]];

                for (int entryCounter = 0; entryCounter < seriesLength[i]; entryCounter++)
                {
                    DataRow row = characteristicDataSet.Tables[0].Rows[entryCounter + serieStartIndex[i]];
                    graph[entryCounter].X = Convert.ToSingle(row["xValue"]);
                    graph[entryCounter].Y = Convert.ToSingle(row["yValue"]);
                }
                characteristicData.Add(graph);
            }

            // The connection is closed explicitly here; an exception thrown earlier skips these
            // calls.
            characteristicDataSet.Dispose();
            dataAdapter.Dispose();
            myConnection.Close();

            return 0;
        }

        /// <summary>
        /// Applies the enabled processing steps to characteristicData in a fixed order (close,
        /// center, filter, average, remove peaks, reduce) and builds one Series per segment.
        /// </summary>
        public SeriesCollection CalcCharacteristic()
        {
            SeriesCollection seriesCollection = new SeriesCollection();
            
            seriesCollection.Title = characteristicTitle;

            // Each step works on the output of the one before it. For example, averaging runs on
            // already filtered data, and data reduction sees the final shape.
            if (coGraphAdjust)
                Kennlinie_schließen();

            if (coCenter)
                Kennlinie_zentrieren();

            if (coFilter)
                Kennlinie_filtern();

            if (coAverage)
                Mittelwerte_bilden();

            if (coPeak)
                Spitzen_entfernen();

            if (coDataReduction)            
                Kennliniendaten_reduzieren();
            
            // Counter starts at 1 so that legends number the segments from 1, while
            // characteristicData is read at counter - 1.
            for (int counter = 1; counter <= characteristicData.Count; counter++)
            {
                Series series = new Series();
                series.Color = seriesColor;
                // Time charts label each series with the collection title plus its number. All
                // other charts use a localized prefix plus the number.
                if (coChartType == ChartType.Time)
                    series.Legend = seriesCollection.Title + " " + counter.ToString(); // Curve - xx
                else
                    series.Legend = LocalText.getLocalString("String323") + counter.ToString(); // Curve - xx
                series.XLabel = characteristicTitleX;
                series.YLabel = characteristicTitleY;
                for (int i = 0; i < (characteristicData[counter - 1]).Length; i++)
                {
                    series.X.Add(characteristicData[counter - 1][i].X);
                    series.Y.Add(characteristicData[counter - 1][i].Y);
                }
                seriesCollection.Add(series);
            }
            return seriesCollection;
        }

        /// <summary>
        /// For coFilterType 0, runs each segment through a median filter with 5 neighbours on each
        /// side. It then averages groups of points whose X lies within ±1000, and replaces the
        /// segment with the result.
        /// </summary>
        private void Kennlinie_filtern()
        {
            if (coFilterType == 0) // kein Filter
            {
                Series series = new Series();
                List<double> xVal = new List<double>();
                List<double> yVal = new List<double>();
                // Only points with |X| below this limit are counted and later merged into groups.
                double xLimit = 1e3;
                Int16 reductionRange = 0;

                // The segments are copied out before the list is cleared, because the filtered
                // arrays are added back into the same list.
                PointF[][] graphs = characteristicData.ToArray();

                characteristicData.Clear();

                for (Int16 gCounter = 0; gCounter < graphs.Length; gCounter++)
                {
                    for (Int16 pCounter = 0; pCounter < graphs[gCounter].Length; pCounter++)
                    {
                        xVal.Add(graphs[gCounter][pCounter].X);  // Zur Kennlinienfilterung
                        yVal.Add(graphs[gCounter][pCounter].Y);

                        // The count divided by 50 (integer division) is the group size for
                        // reduction. 600 counted points give groups of 12, and fewer than 50 give
                        // 0, which keeps all points.
                        if (Math.Abs(graphs[gCounter][pCounter].X) < xLimit)  // Limit um Kennlinienfilter zu steuern
                            reductionRange++;
                    }

                    series.X = xVal;
                    series.Y = yVal;

                    // The median filter returns a new Series, so clearing xVal and yVal afterwards
                    // does not touch the data already converted into newGraph.
                    Series newSeries = symmetricPointCountReduction(apply2DMedianFilter(series, 5), xLimit, reductionRange / 50);

                    PointF[] newGraph = new PointF[newSeries.X.Count];

                    for (int index = 0; index < newSeries.X.Count; index++)
                    {
                        newGraph[index].X = (float)newSeries.X[index];
                        newGraph[index].Y = (float)newSeries.Y[index];
                    }
                    characteristicData.Add(newGraph);

                    xVal.Clear();
                    yVal.Clear();
                }
            } // end if noFilter
        }

        /// <summary>
        /// Scales the first segment's Y by last/(last − first) and then moves it so that its first
        /// point is 0. The last point keeps its original value. Example: first 2, last 10 gives
        /// factor 1.25, so the ends become 2.5 and 12.5, and after the shift 0 and 10.
        /// </summary>
        private void Neukurve_anpassen()
        {
            // Equal first and last Y make this a float division by zero, which yields infinite or
            // NaN values, not an exception.
            float steigung = characteristicData[0][characteristicData[0].Length - 1].Y / (characteristicData[0][characteristicData[0].Length - 1].Y - characteristicData[0][0].Y);

            for (int i = 0; i < characteristicData[0].Length; i++)
                characteristicData[0][i].Y = characteristicData[0][i].Y * steigung;

            float offset = characteristicData[0][0].Y;

            for (int i = 0; i < characteristicData[0].Length; i++)
                characteristicData[0][i].Y = characteristicData[0][i].Y - offset;
        }

        /// <summary>
        /// Thins every segment with MathAlgorithm.DataReduction. The percent tolerance is turned
        /// into a fraction, so 5 becomes 0.05.
        /// </summary>
        private void Kennliniendaten_reduzieren()
        {
            for (int i = 0; i < characteristicData.Count; i++)
            {
                List<PointD> inputVec = MathAlgorithm.ConvertToPointsD(new List<PointF>(characteristicData[i]));

                // The points go through double precision for the algorithm and are converted back
                // to PointF arrays.
                characteristicData[i] = MathAlgorithm.ConvertToPointsF(MathAlgorithm.DataReduction(inputVec, coDataReductionTol / 100)).ToArray();
            }
        }

        /// <summary>
        /// Flattens the curve into monotonic pieces: along X for time charts, along Y for all
        /// others.
        /// </summary>
        private void Spitzen_entfernen()
        {
            if (coChartType == ChartType.Time) // Im Zeitbereich eine konstante Strecke erzeugen
                CalcGraphConstRiseFallX();
            else // Im I-Bereich eine Konstante Strecke erzeugen
                CalcGraphConstRiseFallY();
        }

        /// <summary>
        /// Time charts smooth X and all other charts smooth Y, using the shared window size
        /// COAveragePoints.
        /// </summary>
        private void Mittelwerte_bilden()
        {
            if (coChartType == ChartType.Time) // Im Zeitbereich Punkte mitteln
                CalcGraphAverageX();
            else // Im I-Bereich Punkte mitteln
                CalcGraphAverageY();
        }

        /// <summary>
        /// Moves all segments in Y so that the largest non-negative endpoint and the most negative
        /// endpoint end up symmetric around zero.
        /// </summary>
        private void Kennlinie_zentrieren() // Kennlinien bezgl. Y-Wert zentrieren
        {
            float yMin = 0.0f;
            float yMax = 0.0f;

            characteristicData.ForEach(points =>
                {
                    // Only each segment's last point counts. Both extremes start at 0, so with
                    // only positive endpoints yMin stays 0.
                    float currentY = points[points.Length - 1].Y;
                                                     
                    if (currentY >= 0)
                    {
                        if (currentY > yMax)
                            yMax = currentY;
                    }                       
                    else
                        if (currentY < yMin)
                            yMin = currentY;
                });

            // Example: endpoints 1.5, −1.1 and 1.4 give yMax 1.5, yMin −1.1 and an offset of 0.2,
            // so the endpoints become 1.3, −1.3 and 1.2.
            float offset = (yMax + yMin) / 2;

            characteristicData.ForEach(points =>
                {
                    for (int point = 0; point < points.Length; point++)
                        points[point].Y = points[point].Y - offset;
                });
        }

        /// <summary>
        /// Adjusts Y so that the curve closes. Time charts with exactly three segments get a linear
        /// drift ramp. "Psi" curves with more than two segments get a flux difference spread over a
        /// range of segments.
        /// </summary>
        private void Kennlinie_schließen()  
        {
            if (coChartType == ChartType.Time && characteristicData.Count == 3)
            {
                // The drift per point is the gap between the ends of segments 0 and 2, divided by
                // the number of points in segments 1 and 2. Example: ends 1.0 and 0.8 with 100
                // points each give 0.001 per point.
                double slope = (characteristicData[0][characteristicData[0].Length - 1].Y - characteristicData[2][characteristicData[2].Length - 1].Y)
                    / (characteristicData[1].Length + characteristicData[2].Length);

                // The ramp runs over the index of all three segments joined together, so each
                // segment continues from where the previous one stopped.
                for (int index = 0; index < characteristicData[0].Length; index++)
                    characteristicData[0][index].Y += (float)(slope * index);
                for (int index = 0; index < characteristicData[1].Length; index++)
                    characteristicData[1][index].Y += (float)(slope * (index + characteristicData[0].Length));
                for (int index = 0; index < characteristicData[2].Length; index++)
                    characteristicData[2][index].Y += (float)(slope * (index + characteristicData[0].Length + characteristicData[1].Length));

                return;
            }

            // A title starting with "Psi" and more than two segments selects the flux branch; a
            // null title throws here.
            if (characteristicData.Count > 2 && characteristicTitle.StartsWith("Psi"))
            {
                int indexNull = -1;
                int neukurveSegment = -1;
                // Searches from the back for the last segment whose X rises from its first to its
                // last point.
                for (int i = characteristicData.Count - 1; i >= 0; i--)
                {
                    int lengthI = characteristicData[i].Length;
                    if (characteristicData[i][lengthI - 1].X > characteristicData[i][0].X)
                    {
                        neukurveSegment = i;
                        break;
                    }
                }

                if (neukurveSegment == -1)
                {
                    MessageBox.Show("Kein Segment gefunden mit ansteigendem Strom. Schließen nicht durchführbar.");
                    return;
                }

                PointF neukurveEnde = characteristicData[neukurveSegment][characteristicData[neukurveSegment].Length - 1];

                double minIdisx0Abstand = -1;
                // Among the earlier segments with falling X, picks the one whose first X is
                // closest to the end X of the rising segment. On equal distances the later segment
                // is kept, because only a strictly smaller distance replaces it.
                for (int i = neukurveSegment - 1; i >= 0; i--)
                {
                    if (characteristicData[i][characteristicData[i].Length - 1].X < characteristicData[i][0].X)
                    {
                        //kein Neukurvensegment --> Segment mit Wechsel der Stromrichtung (0 im Strom)
                        if (minIdisx0Abstand == -1)
                        {
                            minIdisx0Abstand = Math.Abs(neukurveEnde.X - characteristicData[i][0].X);
                            indexNull = i;
                        }
                        else
                        {
                            double localIdisx0Abstand = Math.Abs(neukurveEnde.X - characteristicData[i][0].X);

                            if (localIdisx0Abstand < minIdisx0Abstand)
                            {
                                minIdisx0Abstand = localIdisx0Abstand;
                                indexNull = i;
                            }
                        }
                    }
                }

                if (indexNull == -1)
                {
                    MessageBox.Show("Kein Segment gefunden mit abfallendem Strom. Schließen nicht durchführbar.");
                    return;
                }

                // The reference point is the last point of the segment before indexNull, so
                // segment 0 cannot be used and the method stops with a message.
                if (indexNull == 0)
                {
                    MessageBox.Show("Schließen nur verfügbar bei Kennlinien mit zunehmendem Strom im ersten Segment.", "Hinweis", MessageBoxButtons.OK,
                                                MessageBoxIcon.Hand);
                    return;
                }

                PointF nullPunkt;
                if (indexNull > 0)
                    nullPunkt = characteristicData[indexNull - 1][characteristicData[indexNull - 1].Length - 1];
                else
                    nullPunkt = characteristicData[indexNull][0];

                //Berechnen der fehlenden Flussdifferenz zwischen Kennlinienende und -anfang
                float dPsi = nullPunkt.Y - neukurveEnde.Y;  //konstanter Flussbetrag bleibt immer unveraendert

                //bestimmen der y-Differenzen o-u innerhalb der Segmente indexNull bis neukurveSegment
                Dictionary<int, float> ysSegment = new Dictionary<int, float>();
                // For each segment from indexNull to the rising segment, stores its signed drop in
                // Y (first minus last), and adds up the absolute drops to get the total for
                // scaling.
                float sumYs = 0;
                for (int i = indexNull; i <= neukurveSegment; i++)
                {
                    float yDiff = characteristicData[i][0].Y - characteristicData[i][characteristicData[i].Length - 1].Y;
                    ysSegment.Add(i, yDiff);
                    sumYs += Math.Abs(yDiff);
                }

                //Berechnen von Flussdifferenzanteilen in den Segmenten indexNull bis neukurveSegment in Relation zu sumOfYValues
                Dictionary<int, float> dPsisSegment = new Dictionary<int, float>();
                // Each segment's share of dPsi in proportion to its signed drop. The next loop
                // divides the same drop out again.
                foreach (var ysSegmentEntry in ysSegment)
                    dPsisSegment.Add(ysSegmentEntry.Key, (ysSegmentEntry.Value * dPsi) / sumYs);

                //addieren der Differenzen insgesamt
                float yOffset = 0;
                // Every point's shift grows by its |ΔY| from the point before times dPsi/sumYs,
                // because dPsisSegment/ysSegment reduces to dPsi/sumYs. The first point measures
                // its step from the previous segment's last point. yOffset is never reset, so the
                // shift carries across segments. A segment with zero drop gives 0/0 and therefore
                // NaN.
                foreach (var dPsisSegmentEntry in dPsisSegment)
                {
                    float lastY = 0;
                    for (int i = 0; i < characteristicData[dPsisSegmentEntry.Key].Length; i++)
                    {
                        float dyDiff;
                        if (i == 0)
                            dyDiff = Math.Abs(characteristicData[dPsisSegmentEntry.Key - 1][characteristicData[dPsisSegmentEntry.Key - 1].Length - 1].Y 
                                                                        - characteristicData[dPsisSegmentEntry.Key][i].Y);
                        else
                            dyDiff = Math.Abs(lastY - characteristicData[dPsisSegmentEntry.Key][i].Y);

                        lastY = characteristicData[dPsisSegmentEntry.Key][i].Y;

                        float newOffsetY = (dyDiff * dPsisSegmentEntry.Value) / ysSegment[dPsisSegmentEntry.Key];
                        yOffset += newOffsetY;
                        characteristicData[dPsisSegmentEntry.Key][i].Y += yOffset;
                    }
                }
            }
        }

        /// <summary>
        /// Loads and then calculates. If the load reports an error, the out value is set to null
        /// and the error code is returned.
        /// </summary>
        public int LoadCalcCharacteristicFromDatabase(out SeriesCollection seriesCollection)
        {
            if (LoadCharacteristicFromDatabase() != 0)
            {
                seriesCollection = null;
                return error;
            }
            seriesCollection = CalcCharacteristic();
            return 0;
        }
        #endregion

        #region Eigenschaften der Kennlinienoptionen
        /// <summary>
        /// Option properties are shown in the property grid with localized category, name and
        /// description keys.
        /// </summary>
        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String4"),
         DescriptionLocalizedAttribute("String5")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public bool COAverage
        {
            get { return coAverage; }
            // ClearArrays, AddValue and Update run in this order to write the single new value
            // into the Characteristic row whose CharacteristicGUID matches. The datasheet name is
            // then removed.
            set
            {
                coAverage = value;
                DataBase.ClearArrays();
                DataBase.AddValue("Characteristic", "coAverage", coAverage);
                DataBase.Update("Characteristic", "CharacteristicGUID", characteristicGUID);
                RemovePathToDatasheet();
            }
        }

        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String6"),
         DescriptionLocalizedAttribute("String7")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public int COAveragePoints
        {
            get { return coAveragePoints; }
            set
            {
                coAveragePoints = value;
                DataBase.ClearArrays();
                DataBase.AddValue("Characteristic", "coAveragePoints", coAveragePoints);
                DataBase.Update("Characteristic", "CharacteristicGUID", characteristicGUID);
                RemovePathToDatasheet();
            }
        }        

        /// <summary>
        /// Unlike COAverage, this setter and those for COCenter, COFilter and COFilterType change
        /// only the in-memory field and write nothing to the database.
        /// </summary>
        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String8"),
         DescriptionLocalizedAttribute("String9")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public bool COGraphAdjust
        {
            get { return coGraphAdjust; }
            set 
            {
                coGraphAdjust = value;
            }
        }
        
        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String10"),
         DescriptionLocalizedAttribute("String11")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public bool COCenter
        {
            get { return coCenter; }
            set 
            {
                coCenter = value;                
            }
        }

        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String18"),
         DescriptionLocalizedAttribute("String19")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public bool COFilter
        {
            get { return coFilter; }
            set 
            {
                coFilter = value;                 
            }
        }

        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String20"),
         DescriptionLocalizedAttribute("String21")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public Int16 COFilterType
        {
            get { return coFilterType; }
            set 
            {
                coFilterType = value;
            }
        }

        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String12"),
         DescriptionLocalizedAttribute("String13")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public bool COPeak
        {
            get { return coPeak; }
            set
            {
                coPeak = value;
                DataBase.ClearArrays();
                DataBase.AddValue("Characteristic", "coPeak", coPeak);
                DataBase.Update("Characteristic", "CharacteristicGUID", characteristicGUID);
                RemovePathToDatasheet();
            }
        }

        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String14"),
         DescriptionLocalizedAttribute("String15")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public bool CODataReduction
        {
            get { return coDataReduction; }
            set
            {
                coDataReduction = value;
                DataBase.ClearArrays();
                DataBase.AddValue("Characteristic", "coDataReduction", coDataReduction);
                DataBase.Update("Characteristic", "CharacteristicGUID", characteristicGUID);
                RemovePathToDatasheet();
            }
        }

        [CategoryLocalizedAttribute("String1"), DisplayNameLocalizedAttribute("String16"),
         DescriptionLocalizedAttribute("String17")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Localizable(true)] 
        public float CODataReductionTol
        {
            get { return coDataReductionTol; }
            set
            {
                coDataReductionTol = value;
                DataBase.ClearArrays();
                DataBase.AddValue("Characteristic", "coDataReductionTol", (double)coDataReductionTol);
                DataBase.Update("Characteristic", "CharacteristicGUID", characteristicGUID);
                RemovePathToDatasheet();
            }
        }
        
        #endregion

        /// <summary>
        /// Blanks DataSheetName in the parent module's row and then raises a selection change for
        /// the characteristic node. Nothing happens when the object has no tree node.
        /// </summary>
        private void RemovePathToDatasheet()
        {
            if (characteristicTreeNode != null)
            {
                string moduleName = "";

                ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;

                DataBase.ClearArrays();

                // Step-response parents (database or plain node) write to the StepResponseModule
                // table, and every other parent writes to HysteresisModule.
                if ((characteristicTreeNode.Parent as TreeNodes.BaseTreeNode) is TreeNodes.DBStepResponseModuleTreeNode ||
                    (characteristicTreeNode.Parent as TreeNodes.BaseTreeNode) is TreeNodes.StepResponseModuleTreeNode)
                    moduleName = "StepResponseModule";
                else
                    moduleName = "HysteresisModule";

                DataBase.AddValue(moduleName, "DataSheetName", "");
                // The parent must be a BaseTreeNode; if it is not, the cast yields null and
                // reading DataBaseGUID throws.
                DataBase.Update(moduleName, "CharacteristicGUID", (characteristicTreeNode.Parent as TreeNodes.BaseTreeNode).DataBaseGUID);

                // Reselecting the node triggers the selection handling of the tree view service,
                // which can then show the changed module row.
                if (treeViewService != null)
                    treeViewService.SelectionChanged(this, characteristicTreeNode);                   
            }
        }

        /// <summary>
        /// Builds a spline through the series points and samples it with step sizes that grow with
        /// X, then appends the last X.
        /// </summary>
        public List<KeyValuePair<double, double>> calcSplineInterpolation(Series startkurve)
        {
            // X values become dictionary keys, so a repeated X throws ArgumentException. An empty
            // series throws when X[0] is read.
            Dictionary<double, double> stuetzstellen = new Dictionary<double, double>();
            List<KeyValuePair<double, double>> interpolierteKurve = new List<KeyValuePair<double, double>>();

            for (int pCounter = 0; pCounter < startkurve.Count; pCounter++)
                stuetzstellen.Add(startkurve.X[pCounter], startkurve.Y[pCounter]);

            SplineInterpolator spline = new SplineInterpolator(stuetzstellen);

            double xStart = startkurve.X[0];
            double xEnd = startkurve.X[startkurve.Count - 1];

            //Schrittweite wächst mit dem x-Wert
            double xVal = xStart;
            // A series whose X falls from start to end skips this loop and returns only the end
            // point.
            while (xVal <= xEnd)
            {
                interpolierteKurve.Add(new KeyValuePair<double, double>(xVal, spline.GetValue(xVal)));

                // Example for X from 0 to 130: samples at 0, 10, …, 100, then 125, and finally the
                // appended 130. An end X that lies exactly on a step is added twice.
                if (xVal < 100)
                    xVal += 10;
                else if (xVal < 400)
                    xVal += 25;
                else if (xVal < 1000)
                    xVal += 100;
                else if (xVal < 5000)
                    xVal += 250;
                else if (xVal < 10000)
                    xVal += 500;
                else if (xVal < 30000)
                    xVal += 2000;
                else if (xVal < 100000)
                    xVal += 10000;
                else
                    xVal += 50000;
            }

            //Endpunkt immer übernehmen
            interpolierteKurve.Add(new KeyValuePair<double, double>(xEnd, spline.GetValue(xEnd)));

            // The result is a list, not a dictionary, so the possible duplicate end point is kept.
            return interpolierteKurve;
        }

        /// <summary>
        /// Ordinary least-squares fit over the index range from inclusiveStart up to but not
        /// including exclusiveEnd. Returns the squared Pearson correlation, the intercept and the
        /// slope.
        /// </summary>
        public void LinearRegression(double[] xVals, double[] yVals, int inclusiveStart, int exclusiveEnd, out double rsquared, out double yintercept, out double slope)
        {
            double sumOfX = 0;
            double sumOfY = 0;
            double sumOfXSq = 0;
            double sumOfYSq = 0;
            double sumCodeviates = 0;
            // The count is the number of points in the range. An empty range or equal X values
            // lead to division by zero and give NaN or infinite results.
            double count = exclusiveEnd - inclusiveStart;

            for (int index = inclusiveStart; index < exclusiveEnd; index++)
            {
                double x = xVals[index];
                double y = yVals[index];
                sumCodeviates += x * y;
                sumOfX += x;
                sumOfY += y;
                sumOfXSq += x * x;
                sumOfYSq += y * y;
            }

            // Example with (0,1), (1,3), (2,5): ssX = 5 − 9/3 = 2 and sCo = 13 − 27/3 = 4, so the
            // slope is 2 and the intercept is 3 − 2·1 = 1. rNumerator is 12 and the square root of
            // rDenominator is 12, so r is 1.
            double ssX = sumOfXSq - sumOfX * sumOfX / count;
            double rNumerator = count * sumCodeviates - sumOfX * sumOfY;
            double rDenominator = (count * sumOfXSq - sumOfX * sumOfX) * (count * sumOfYSq - sumOfY * sumOfY);
            double sCo = sumCodeviates - sumOfX * sumOfY / count;

            double meanX = sumOfX / count;
            double meanY = sumOfY / count;
            double r = rNumerator / Math.Sqrt(rDenominator);

            rsquared = r * r;
            yintercept = meanY - sCo / ssX * meanX;
            slope = sCo / ssX;
        }

        /// <summary>
        /// Median filter over a window of range points on each side. X and Y are filtered
        /// separately, each taking the median of its own window.
        /// </summary>
        internal Series apply2DMedianFilter(Series series, int range)
        {
            List<double> xVals = new List<double>();
            List<double> yVals = new List<double>();

            //Betrachtung der x-Werte im Bereich von - dxRange bis + dxRange
            for (int pCounter = 0; pCounter < series.Count; pCounter++)
            {
                // Each window holds exactly 2*range+1 values. Missing neighbours are filled with
                // copies of the first or last point, even when the series is shorter than the
                // window.
                int downBorder, upBorder;
                List<double> vecWithXValuesRange = new List<double>();
                List<double> vecWithYValuesRange = new List<double>();

                //Grenzen des Mediansbereichs bestimmen
                if (pCounter < range)
                    downBorder = 0;
                else
                    downBorder = pCounter - range;

                // Example with 20 points and range 5: point 17 takes indices 12 to 19 (8 values)
                // and adds 3 copies of point 19, giving 11 values.
                if (pCounter >= series.Count - range)
                    upBorder = series.Count - 1;
                else
                    upBorder = pCounter + range;

                //relevante Werte übernehmen
                for (int index = downBorder; index <= upBorder; index++)
                {
                    vecWithXValuesRange.Add(series.X[index]);
                    vecWithYValuesRange.Add(series.Y[index]);
                }

                //Ränder auffüllen          
                if (downBorder == 0)
                    for (int index = 0; index < range - pCounter; index++)
                    {
                        // At point 2 with range 5, the window has indices 0 to 7 (8 values) plus 3
                        // copies of point 0.
                        vecWithXValuesRange.Add(series.X[0]);
                        vecWithYValuesRange.Add(series.Y[0]);
                    }
                if (upBorder == series.Count - 1)
                    for (int index = 0; index < pCounter + range - series.Count + 1; index++)
                    {
                        vecWithXValuesRange.Add(series.X[series.Count - 1]);
                        vecWithYValuesRange.Add(series.Y[series.Count - 1]);
                    }

                //sortieren und Median bestimmen
                vecWithXValuesRange.Sort();
                vecWithYValuesRange.Sort();

                // After sorting, index range is the middle of the 2*range+1 values. Since X and Y
                // are sorted independently, the new pair can come from two different original
                // points.
                xVals.Add(vecWithXValuesRange[range]);
                yVals.Add(vecWithYValuesRange[range]);
            }

            // The clone keeps every other property of the input series; only X and Y are replaced.
            Series newSeries = (Series)series.Clone();
            
            newSeries.X = xVals;
            newSeries.Y = yVals;

            return newSeries;
        }
         
        /// <summary>
        /// Points with X outside the limits are kept as they are. Each run of anz consecutive
        /// points starting inside the limits is replaced by its mean, and the index then jumps past
        /// the run. With anz 0 every point is kept.
        /// </summary>
        internal Series PointCountReduction(Series series, double xLimit_neg, double xLimit_pos, int anz)
        {
            List<double> xVals = new List<double>();
            List<double> yVals = new List<double>();

            for (int pCounter = 0; pCounter < series.Count; pCounter++)
            {
                // Only the current point is checked against the limits; the following points of
                // the group are averaged whatever their X is.
                if (series.X[pCounter] < xLimit_neg || series.X[pCounter] > xLimit_pos || anz == 0)                
                { // Übernahme von Werten außerhalb des Limits
                    xVals.Add(series.X[pCounter]);
                    yVals.Add(series.Y[pCounter]);
                }
                else
                {                    
                    double xVal = 0;
                    double yVal = 0;
                    for (int index = 0; index < anz; index++)
                    {
                        // Near the end of the series fewer than anz points are summed, but the
                        // division below still uses anz.
                        if (pCounter + index < series.X.Count)
                        {
                            xVal += series.X[pCounter + index];
                            yVal += series.Y[pCounter + index];
                        }
                    }

                    if (anz > 0)
                    {
                        // Together with the loop's own increment this moves pCounter by exactly
                        // anz. Example with anz 3: points with X 1, 2, 3 become one point with X
                        // 2.
                        pCounter += anz - 1;
                        xVals.Add(xVal / anz);
                        yVals.Add(yVal / anz);
                    }
                }
            }

            // Unlike apply2DMedianFilter, the result is a new Series with only X and Y set.
            Series newSeries = new Series();
            newSeries.X = xVals;
            newSeries.Y = yVals;

            return newSeries;
        }

        /// <summary>
        /// Uses the same limit on both sides, so groups are averaged only from points with X
        /// between −xLimit and +xLimit.
        /// </summary>
        internal Series symmetricPointCountReduction(Series series, double xLimit, int anz)
        {
            return PointCountReduction(series, -xLimit, xLimit, anz);
        }
    }
}
