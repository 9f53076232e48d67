/*
 * On OK, ReadPoints parses the chosen file. If a database is open and at least two points were
 * found, three kinds of rows are written in order: a HysteresisModule row, a Characteristic row
 * that points to it by ModuleGUID, and the curve's points, bulk-copied into dbo.Charts under the
 * Characteristic's GUID. Each row goes through DataBase in the same sequence of ClearArrays,
 * AddValue calls and Insert or Update, so the staged values of one row never mix with the next.
 * Both rows are flagged IsPermanent last, after which the project tree is reloaded and an
 * information message is logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Internal tool: imports a reference curve (two columns x, y from a text file; separated by
    /// tab, ';' or blanks; lines that hold no two numbers are skipped) into the current project
    /// as a saved hysteresis measurement with this single curve. Such measurements go to the
    /// characteristic tables on the PostgreSQL transfer (transferReferenceQSMMeasurement).
    /// </summary>
    public class ReferenceImportForm : Form
    {
        // curve name, title of the x axis, title of the y axis
        private static readonly string[][] curves =
        {
            new[] { "B(H)", "H in A/m", "B in T" },
            new[] { "J(H)", "H in A/m", "J in T" },
            new[] { "Psi(i)", "i in A", "Psi in Vs" },
            new[] { "Phi(Theta)", "Theta in A", "Phi in Vs" }
        };

        private TextBox fileTextBox;
        private Button fileButton;
        private TextBox nameTextBox;
        private ComboBox curveComboBox;
        private Button okButton;
        private Button cancelButton;

        /// <summary>
        /// The combo box lists curves in array order, and DropDownList allows no other entry, so
        /// SelectedIndex, preset to 0, always indexes curves directly.
        /// </summary>
        public ReferenceImportForm()
        {
            InitializeComponent();
            foreach (string[] curve in curves)
                curveComboBox.Items.Add(curve[0]);
            curveComboBox.SelectedIndex = 0;
        }

        private void FileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Two filter entries: the text extensions, and every file.
            dialog.Filter = "Text (*.txt;*.csv;*.tab)|*.txt;*.csv;*.tab|*.*|*.*";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            fileTextBox.Text = dialog.FileName;
            // Fills the name from the file only when the field is empty, so a typed name is kept;
            // ref.csv gives ref.
            if (nameTextBox.Text == "")
                nameTextBox.Text = Path.GetFileNameWithoutExtension(dialog.FileName);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // An empty connection string means no project database is open; this is checked before
            // the file is read.
            if (DataBase.ConnectionString == "")
            {
                MessageBox.Show("Keine Datenbank geöffnet.");
                return;
            }
            List<double[]> points;
            try
            {
                // File errors, such as a missing file or an empty path, end in a message here
                // before anything is written.
                points = ReadPoints(fileTextBox.Text);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return;
            }
            // A file with fewer than two readable lines is rejected before any row is written.
            if (points.Count < 2)
            {
                MessageBox.Show("Die Datei enthält keine Kennlinie (mindestens zwei Zeilen mit x und y).");
                return;
            }
            // The file name serves as the fallback again, for a name field cleared after the file
            // was chosen.
            string name = nameTextBox.Text == "" ? Path.GetFileNameWithoutExtension(fileTextBox.Text) : nameTextBox.Text;
            string[] curve = curves[curveComboBox.SelectedIndex];

            // These two GUIDs are the only link between the module, characteristic and chart rows.
            Guid moduleGUID = Guid.NewGuid();
            DataBase.ClearArrays();
            DataBase.AddTreeNodeReleatedItems("HysteresisModule");
            DataBase.AddValue("HysteresisModule", "HysteresisModuleGUID", moduleGUID);
            DataBase.AddValue("HysteresisModule", "Display", name);
            // What the readers of a saved measurement and its datasheet take for granted, as
            // HysteresisModulePanel writes it with the defaults of a new measurement (MainModule):
            // connection 1 (magnet system), diameters, sampling interval, the measure time of the
            // curve's points, and resistance 1 Ohm, as nothing was measured: the Psi(i) <-> Psi(U)
            // conversion keeps the x values.
            DataBase.AddValue("HysteresisModule", "ChoseConnection", 1);
            // MeasureTime is (points.Count + 1) sampling intervals, as many as the chart rows
            // written below: 100 points give 101 × 0.00025 = 0.02525.
            foreach (var (column, value) in new[] { ("OuterDiameter", 0.01), ("InnerDiameter", 0.0), ("SamplingInterval", 0.00025),
                ("MeasureTime", (points.Count + 1) * 0.00025), ("MeasuredResistance", 1.0) })
                DataBase.AddValue("HysteresisModule", column, value);
            DataBase.Insert("HysteresisModule");

            Guid characteristicGUID = Guid.NewGuid();
            DataBase.ClearArrays();
            DataBase.AddTreeNodeReleatedItems("Characteristic");
            DataBase.AddValue("Characteristic", "CharacteristicGUID", characteristicGUID);
            DataBase.AddValue("Characteristic", "ModuleGUID", moduleGUID);
            DataBase.AddValue("Characteristic", "Display", curve[0]);
            DataBase.AddValue("Characteristic", "Title", curve[0]);
            DataBase.AddValue("Characteristic", "TitleX", curve[1]);
            DataBase.AddValue("Characteristic", "TitleY", curve[2]);
            DataBase.AddValue("Characteristic", "coChartType", "Hysteresis");
            // Two series, matching the series numbers 0 and 1 that the chart rows use below.
            DataBase.AddValue("Characteristic", "SeriesCount", 2);
            DataBase.AddValue("Characteristic", "Comment", Path.GetFileName(fileTextBox.Text));
            // the curve's options as HysteresisModulePanel writes them for a measured curve, shown as
            // imported (no closing, centering or other processing) and part of the datasheet
            DataBase.AddValue("Characteristic", "Color", ColorTranslator.ToWin32(Color.Red));
            DataBase.AddValue("Characteristic", "LegendStyle", 3);
            DataBase.AddValue("Characteristic", "coAveragePoints", 0);
            DataBase.AddValue("Characteristic", "coDataReductionTol", "0");
            foreach (string option in new[] { "coGraphAdjustNK", "coDataReduction", "coGraphAdjust", "coAverage", "coPeak", "coCenter", "coFilter" })
                DataBase.AddValue("Characteristic", option, false);
            DataBase.AddValue("Characteristic", "coFilterType", 0);
            DataBase.AddValue("Characteristic", "PartOfDataSheet", true);
            DataBase.Insert("Characteristic");

            // The GUID was just created, so the query returns no rows and only supplies the Charts
            // schema; the object arrays below follow its column order.
            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
            SqlDataAdapter adapter = new SqlDataAdapter("SELECT * FROM Charts WHERE [Charts].[ChartsGUID]=@id", connection);
            adapter.SelectCommand.Parameters.AddWithValue("@id", characteristicGUID);
            DataSet charts = new DataSet();
            adapter.Fill(charts);
            // Every point becomes a row tagged 0, numbered by i in file order, with x and y in the
            // last two columns.
            for (int i = 0; i < points.Count; i++)
                charts.Tables[0].Rows.Add(new object[] { characteristicGUID, 0, i, 1, points[i][0], points[i][1] });
            // A measured curve's next series starts where the one before ends, and the chart panel
            // closes a hysteresis curve with that point: a second series of the end point.
            charts.Tables[0].Rows.Add(new object[] { characteristicGUID, 1, 0, 1, points[points.Count - 1][0], points[points.Count - 1][1] });
            // FireTriggers lets the table's insert triggers run for the bulk rows. SqlBulkCopy
            // opens its own connection from the connection string, separate from the adapter's.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DataBase.ConnectionString, SqlBulkCopyOptions.FireTriggers))
            {
                bulkCopy.DestinationTableName = "dbo.Charts";
                bulkCopy.WriteToServer(charts.Tables[0]);
            }

            // saved measurement: both rows permanent
            DataBase.ClearArrays();
            // Set only after the chart rows are in place, through an Update keyed by each row's
            // GUID.
            DataBase.AddValue("HysteresisModule", "IsPermanent", true);
            DataBase.Update("HysteresisModule", "HysteresisModuleGUID", moduleGUID);
            DataBase.ClearArrays();
            DataBase.AddValue("Characteristic", "IsPermanent", true);
            DataBase.Update("Characteristic", "CharacteristicGUID", characteristicGUID);

            // Services are looked up by name; when a lookup yields null, ?. skips the tree reload
            // or the message.
            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            treeViewService?.ReloadDBNodes();
            IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            // Logs the name and the point count, with the file path as the last argument.
            messageService?.Add(enumMessageTypes.Information, "Referenzkennlinie importiert: " + name + " (" + points.Count + " Punkte)", "", fileTextBox.Text);

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// x and y of every line that starts with two numbers (decimal point or comma).
        /// </summary>
        internal static List<double[]> ReadPoints(string fileName)
        {
            // Splits on tab, ';' and blank, dropping empty entries so runs of separators count
            // once. A comma is turned into a point only inside a field, so "1,5;2,25" gives 1.5
            // and 2.25, while "1,5,2" forms one field "1.5.2" that fails to parse, and the line is
            // skipped. Columns after the second are ignored, and header lines drop out because
            // they don't parse.
            List<double[]> points = new List<double[]>();
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] fields = line.Split(new[] { '\t', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // NumberStyles.Float also accepts exponents such as 1e-3 and a leading sign, but
                // no thousands separators.
                if (fields.Length >= 2
                    && double.TryParse(fields[0].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                    && double.TryParse(fields[1].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                    points.Add(new[] { x, y });
            }
            return points;
        }

        /// <summary>
        /// The labels stay local because no code reads them after layout.
        /// </summary>
        private void InitializeComponent()
        {
            Label fileLabel = new Label();
            Label nameLabel = new Label();
            Label curveLabel = new Label();
            fileTextBox = new TextBox();
            fileButton = new Button();
            nameTextBox = new TextBox();
            curveComboBox = new ComboBox();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();
            fileLabel.AutoSize = true;
            fileLabel.Location = new System.Drawing.Point(12, 15);
            fileLabel.Text = "Datei:";
            fileTextBox.Location = new System.Drawing.Point(100, 12);
            fileTextBox.Size = new System.Drawing.Size(270, 20);
            fileButton.Location = new System.Drawing.Point(376, 10);
            fileButton.Size = new System.Drawing.Size(34, 23);
            fileButton.Text = "...";
            fileButton.Click += new EventHandler(FileButton_Click);
            nameLabel.AutoSize = true;
            nameLabel.Location = new System.Drawing.Point(12, 41);
            nameLabel.Text = "Bezeichnung:";
            nameTextBox.Location = new System.Drawing.Point(100, 38);
            nameTextBox.Size = new System.Drawing.Size(310, 20);
            curveLabel.AutoSize = true;
            curveLabel.Location = new System.Drawing.Point(12, 67);
            curveLabel.Text = "Kennlinie:";
            curveComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            curveComboBox.Location = new System.Drawing.Point(100, 64);
            curveComboBox.Size = new System.Drawing.Size(120, 21);
            okButton.Location = new System.Drawing.Point(254, 100);
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.Text = "OK";
            okButton.Click += new EventHandler(OkButton_Click);
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(335, 100);
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.Text = "Abbrechen";
            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(422, 135);
            Controls.AddRange(new Control[] { fileLabel, fileTextBox, fileButton, nameLabel, nameTextBox, curveLabel, curveComboBox, okButton, cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ReferenceImportForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Referenzkennlinie importieren";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
