/*
 * Drives the program's internal classes through reflection to check datasheets, derived curves,
 * printing, reference import, PostgreSQL transfer and the update check. Static setup points
 * APPDATA at a temporary folder for this run and builds one MainForm without running its
 * constructor. Each test's constructor registers that form with ObjectFactory again. A test
 * usually calls NewProjectDatabase to build a fresh database file and switch
 * DataBase.ConnectionString to it, seeds rows with Sql, Measurement and Curve, fills a
 * ProjectTree, selects nodes found by FindNode and fires command handlers through Call. Results
 * are read back with SQL, from private panel fields, from lpstat or from the message box the
 * program shows.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Npgsql;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.MagHyst;
using Xunit;

namespace MagHyst.Tests
{
    /// <summary>
    /// Jobs of part 001 run through its own code: datasheet, derived curves, printing (CUPS), reference import,
    /// PostgreSQL transfer, update check.
    /// The program's classes are internal and are reached by reflection. A project database is a copy of
    /// MaghystEmpty.sql made with sqlite3 (the SqlClient stand-in); PostgreSQL is the server .ci/run starts
    /// (PGHOST, PGUSER, PGPASSWORD, defaults localhost/postgres/postgres).
    /// </summary>
    [Collection("MainProgram")]
    public class ProgramToolsTests
    {
        /// <summary>
        /// The program's assembly. AppType looks its internal types up here, because the tests
        /// cannot name them directly.
        /// </summary>
        private static readonly Assembly App = typeof(MainForm).Assembly;
        /// <summary>
        /// A fresh folder under the temp path for each run. It serves as APPDATA and holds every
        /// database file and saved datasheet the tests make. It must stay declared before Main,
        /// because static field initializers run in textual order and MainFormWithSettings reads
        /// it.
        /// </summary>
        private static readonly string AppData = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "maghyst-tools-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Built once for the whole class and shared by every test. Tests change its userSettings,
        /// so a setting written in one test stays in place for the tests that run after it.
        /// </summary>
        private static readonly MainForm Main = MainFormWithSettings();
        /// <summary>
        /// Used as both MakeDate and ChangeDate of every seeded row. The transfer test expects its
        /// time of day, 15:42:10, to come back from PostgreSQL.
        /// </summary>
        private static readonly DateTime Afternoon = new DateTime(2026, 3, 5, 15, 42, 10);

        /// <summary>
        /// The main window as the panels, the tree and DataBase see it (its settings and texts), without
        /// starting the hardware and docking it builds when shown.
        /// </summary>
        private static MainForm MainFormWithSettings()
        {
            // This is set before the settings storage below is created, so the storage is made
            // while APPDATA names the test folder.
            Environment.SetEnvironmentVariable("APPDATA", AppData);
            // No constructor runs here, so all of the form's fields start null or zero. Only the
            // fields filled in below are usable.
            MainForm form = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
            // This stops the form's finalizer from ever running on an object whose constructor
            // never ran.
            GC.SuppressFinalize(form);
            form.userSettings = new UserSettingsStorage("ELBERO", "MagHyst modular", "maghyst.user.settings");
            // Language is set to en-US and saved, so the stored settings carry it as well as this
            // instance.
            form.userSettings["Language"] = "en-US";
            form.userSettings.Save();
            // The skipped constructor left every myString field null. Each one gets a fresh
            // instance so code that reads the form's texts does not hit null.
            foreach (FieldInfo field in typeof(MainForm).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (field.FieldType == typeof(myString))
                    field.SetValue(form, new myString());
            // The field is private, so it is set by reflection. A command bars manager with a null
            // argument is enough for code that only reaches the field and does not show it.
            typeof(MainForm).GetField("commandBarsManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, new Nevron.UI.WinForm.Controls.NCommandBarsManager(null));
            return form;
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test.
        /// </summary>
        public ProgramToolsTests()
        {
            // Other tests of the collection register main windows of their own.
            Environment.SetEnvironmentVariable("APPDATA", AppData);
            // Other test classes in the "MainProgram" collection register their own MainForm under
            // the same name. Registering Main again before each test makes lookups of "MainForm"
            // find this form.
            ObjectFactory.RegisterInstance(typeof(MainForm), "MainForm", Main);
        }

        /// <summary>
        /// Passing true to GetType makes a misspelled name throw at once instead of returning null.
        /// </summary>
        private static Type AppType(string name) => App.GetType("SYTARA.Mechatronik.MagHyst." + name, true);

        /// <summary>
        /// The method is found by name among public and non-public instance methods, so an
        /// overloaded name makes GetMethod throw. Anything the method throws comes back wrapped in
        /// TargetInvocationException, which PostgresConnectionTestReportsARefusedLogin relies on.
        /// </summary>
        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

        /// <summary>
        /// Gives the localized text for a label, so assertions compare against the same names the
        /// program gives its curves and messages.
        /// </summary>
        private static string Text(string label) => new myString().getLocalString(label);

        /// <summary>
        /// Reads the static ConnectionString property, so each query goes to whatever database
        /// NewProjectDatabase installed last.
        /// </summary>
        private static string ConnectionString => (string)AppType("DataBase").GetProperty("ConnectionString").GetValue(null);

        /// <summary>A new empty project database (project 1 "Main project"), made the program's connection.</summary>
        private static void NewProjectDatabase([CallerFilePath] string source = "")
        {
            // Looks for MaghystEmpty.sql starting from the folder of this source file and from the
            // output folder, going up zero to five levels from each, in that order. First throws
            // if no candidate exists.
            string sql = new[] { Path.GetDirectoryName(source), AppDomain.CurrentDomain.BaseDirectory }
                .SelectMany(dir => Enumerable.Range(0, 6).Select(up => Path.Combine(dir, string.Concat(Enumerable.Repeat("../", up)), "SYTARA.Mechatronik.MagHyst/MaghystEmpty.sql")))
                .First(File.Exists);
            // A random name means each test gets its own empty database, and no file is ever
            // reused.
            string file = Path.Combine(AppData, Guid.NewGuid().ToString("N") + ".mdf");
            // sqlite3 reads the script into the new file. WaitForExit makes sure the file is
            // complete before the connection string points at it.
            using (Process sqlite = Process.Start(new ProcessStartInfo("sqlite3", "\"" + file + "\" \".read " + Path.GetFullPath(sql) + "\"") { UseShellExecute = false }))
                sqlite.WaitForExit();
            // After Split on '=' and ';', this string gives "Data Source",
            // "(LocalDB)\MSSQLLocalDB", "AttachDbFilename" and then the file path at index 3. The
            // datasheet test relies on that position.
            AppType("DataBase").GetProperty("ConnectionString").SetValue(null, "Data Source=(LocalDB)\\MSSQLLocalDB;AttachDbFilename=" + file + ";Integrated Security=True");
        }

        private static object Sql(string text, params object[] namesAndValues)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(text, connection))
            {
                // The loop steps two at a time. An odd count would leave a name without a value
                // and fail when it indexes i + 1.
                for (int i = 0; i < namesAndValues.Length; i += 2)
                    command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Inserts a permanent measurement with SeriesUsed 0 into the given project, which defaults
        /// to 1. The tests use typ 0 for hysteresis rings and reference data and typ 1 for coils
        /// with step responses. The new GUID is what FindNode and later queries use.
        /// </summary>
        private static Guid Measurement(string display, int typ, int project = 1)
        {
            Guid guid = Guid.NewGuid();
            Sql("INSERT INTO Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Typ,Project_ID,SeriesUsed) VALUES (@g,@d,@t,@t,1,@typ,@p,0)",
                "@g", guid, "@d", display, "@t", Afternoon, "@typ", typ, "@p", project);
            return guid;
        }

        /// <summary>A stored curve of one series from x,y pairs.</summary>
        private static Guid Curve(Guid module, string display, params double[] xy)
        {
            // The characteristic row gets one series, is marked part of the datasheet, uses the
            // display text as its title and has chart type 'Hysteresis'.
            Guid guid = Guid.NewGuid();
            Sql("INSERT INTO Characteristic(ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Title,TitleX,TitleY,SeriesCount,Color,LegendStyle," +
                "coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType) VALUES (@m,@c,@d,@t,@t,1,1,@d,'x','y',1,0,3,0,0,0,0,0,0,0,0,'Hysteresis')",
                "@m", module, "@c", guid, "@d", display, "@t", Afternoon);
            // Pairs are read as x then y. With an odd number of values the last one is dropped, so
            // 5 values give 2 points. Counter runs 0, 1, 2 … and every point gets SeriesID 0.
            for (int i = 0; i < xy.Length / 2; i++)
                Sql("INSERT INTO Charts(ChartsGUID,SeriesID,Counter,IsPermanent,xValue,yValue) VALUES (@c,0,@n,1,@x,@y)", "@c", guid, "@n", i, "@x", xy[2 * i], "@y", xy[2 * i + 1]);
            return guid;
        }

        /// <summary>
        /// A depth-first search that checks each node before its children. The DataBaseGUID
        /// property is read by reflection on every node, and the result is null when no node
        /// carries the GUID.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, Guid guid)
        {
            foreach (TreeNode node in nodes)
            {
                if ((Guid)node.GetType().GetProperty("DataBaseGUID").GetValue(node) == guid)
                    return node;
                TreeNode found = FindNode(node.Nodes, guid);
                if (found != null)
                    return found;
            }
            return null;
        }

        // The datasheet of a saved hysteresis measurement, then Save datasheet as PDF; the steps of a saved series.
        [Fact]
        public void DatasheetOfAStoredMeasurementIsBuiltAndSavedAsPdf()
        {
            // Each test starts with its own empty project database.
            NewProjectDatabase();
            Guid module = Measurement("Ring 7", 0);
            // Sets the windings, the current range and the ring dimensions the datasheet reports.
            Sql("UPDATE Measurements SET PrimaryWindingCount=185,SecondaryWindingCount=185,MaxCurrent=2,MinCurrent=-2,ChoseConnection=2,OuterDiameter=0.04,InnerDiameter=0.03,HeightOrLength=0.01 WHERE ModuleGUID=@g", "@g", module);
            // Five points whose last repeats the first, so the B(H) curve forms a closed loop.
            Curve(module, "B(H)", -100, -1.2, 0, 0.3, 100, 1.2, 0, -0.3, -100, -1.2);
            string folder = Path.Combine(AppData, "sheets");
            // These settings are saved before the datasheet is built, so the build sees the output
            // folder, the PDF format and showCompleteDBPath set to False.
            Main.userSettings["DatasheetPath"] = folder;
            Main.userSettings["DatasheetFormat"] = ".pdf";
            Main.userSettings["showCompleteDBPath"] = "False";
            Main.userSettings.Save();
            // With showCompleteDBPath False, the expected cell holds only the file name of the
            // database. Index 3 of the split connection string is that file's path.
            string databaseRow = "class=\"wert\">" + Path.GetFileName(ConnectionString.Split('=', ';')[3]) + "</td>";

            ProjectTree tree = new ProjectTree();
            tree.FillTreeView();
            // The panel is created before the node is selected, and its private datasheetContent
            // field is read only after the selection has been set.
            object panel = Activator.CreateInstance(AppType("WorkingPanels.DBHysteresisModulePanel"));
            TreeNode node = FindNode(tree.Nodes, module);
            tree.Selected = node;

            string html = (string)panel.GetType().GetField("datasheetContent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            Assert.Contains("Ring 7", html);
            // The chart must be embedded as a base64 PNG inside the HTML.
            Assert.Contains("data:image/png;base64", html);
            Assert.Contains(databaseRow, html);

            // The handler is called with a null sender and null event arguments, the same way Call
            // passes them everywhere in this class.
            Call(tree, "SaveDatasheetCommand_Click", null, null);
            string pdf = null;
            // Polls for up to 600 × 100 ms = 60 s. The folder may not exist until the save has
            // written to it, so both the folder and the file are checked on each pass.
            for (int i = 0; i < 600 && pdf == null; i++, Thread.Sleep(100))
                pdf = Directory.Exists(folder) ? Directory.GetFiles(folder, "*Ring 7.pdf").FirstOrDefault() : null;
            Assert.NotNull(pdf);
            // Every PDF file begins with these four bytes.
            Assert.Equal("%PDF", File.ReadAllText(pdf).Substring(0, 4));

            // A step-response series as Mono's text box stores it (one step a line, "\n" ends): a row pair each.
            Guid series = Measurement("Coil series", 1);
            // Three steps separated by "\n", each written as value@time. The assertions check the
            // second step's value, 10, and the third step's time, 20.
            Sql("UPDATE Measurements SET SeriesUsed=1,SeriesName=@s WHERE ModuleGUID=@g", "@s", "5@20\n10@20\n0@20", "@g", series);
            Curve(series, "I(t)", 0, 0, 1, 2);
            // The tree is filled again so the new measurement gets a node.
            tree.FillTreeView();
            object srmPanel = Activator.CreateInstance(AppType("WorkingPanels.DBStepResponseModulePanel"));
            tree.Selected = FindNode(tree.Nodes, series);
            string srmHtml = (string)srmPanel.GetType().GetField("datasheetContent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(srmPanel);
            // Each step is expected to become a pair of table rows on the datasheet.
            Assert.Contains("<td class=\"wert\">10</td>", srmHtml);
            Assert.Contains("t<sub>3</sub></td><td class=\"wert\">20</td>", srmHtml);
            Assert.Contains(databaseRow, srmHtml);
        }

        // Phi(Theta) from Psi(i) and the coil's windings, a new curve beside it.
        [Fact]
        public void PhiThetaIsComputedFromPsiAndTheWindings()
        {
            NewProjectDatabase();
            Guid module = Measurement("Coil 3", 1);
            // The coil has 200 windings, which feed the calculation below.
            Sql("UPDATE Measurements SET CoilWindings=200 WHERE ModuleGUID=@g", "@g", module);
            // Two points, (0.5, 0.04) and (1.0, 0.06).
            Guid psi = Curve(module, "Psi(i)", 0.5, 0.04, 1.0, 0.06);
            ProjectTree tree = new ProjectTree();
            tree.FillTreeView();
            // The command works on the selected Psi(i) node.
            tree.SelectedNode = FindNode(tree.Nodes, psi);

            Call(tree, "CalcPhiThetaCommand_Click", null, null);

            object phiTheta = Sql("SELECT CharacteristicGUID FROM Characteristic WHERE ModuleGUID=@m AND Display=@d", "@m", module, "@d", Text("String13"));
            Assert.Equal(Text("String365") + " 200", Sql("SELECT Comment FROM Characteristic WHERE CharacteristicGUID=@c", "@c", phiTheta));
            // Theta is i times the windings: 0.5 × 200 = 100 at Counter 0.
            Assert.Equal(100.0, Convert.ToDouble(Sql("SELECT xValue FROM Charts WHERE ChartsGUID=@c AND Counter=0", "@c", phiTheta)), 3);
            // Phi is Psi divided by the windings: 0.06 / 200 = 0.0003 at Counter 1.
            Assert.Equal(0.0003, Convert.ToDouble(Sql("SELECT yValue FROM Charts WHERE ChartsGUID=@c AND Counter=1", "@c", phiTheta)), 7);
            // The new curve must appear as a sibling of Psi(i) under the same measurement node.
            Assert.Contains(tree.SelectedNode.Parent.Nodes.Cast<TreeNode>(), n => n.Text == Text("String13"));
        }

        // Admin: L(i) of a hysteresis measurement, the slope of Psi(i) over blocks of 30 points.
        [Fact]
        public void InductanceIsTheSlopeOfPsiOverBlocksOfThirtyPoints()
        {
            NewProjectDatabase();
            Guid module = Measurement("Ring 2", 0);
            // 61 points with x = 0.1k for k from 0 to 60 and y = 0.002x + 0.0001, so the slope is
            // exactly 0.002 everywhere.
            Guid psi = Curve(module, "Psi(i)", Enumerable.Range(0, 61).SelectMany(k => new[] { k * 0.1, 0.002 * k * 0.1 + 0.0001 }).ToArray());
            ProjectTree tree = new ProjectTree();
            tree.FillTreeView();
            tree.SelectedNode = FindNode(tree.Nodes, psi);

            Call(tree, "CalcLiCommand_Click", null, null);

            object inductance = Sql("SELECT CharacteristicGUID FROM Characteristic WHERE ModuleGUID=@m AND Display=@d", "@m", module, "@d", Text("String320"));
            DataTable points = new DataTable();
            // The adapter opens and closes its own connection inside Fill.
            using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT xValue, yValue FROM Charts WHERE ChartsGUID=@c ORDER BY Counter", new SqlConnection(ConnectionString)))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@c", inductance);
                adapter.Fill(points);
            }
            // With 61 points, the test expects two blocks, covering x from 0 to 3 and from 3 to 6,
            // placed at their middles 1.5 and 4.5.
            Assert.Equal(new[] { 1.5, 4.5 }, points.Rows.Cast<DataRow>().Select(r => Math.Round(Convert.ToDouble(r[0]), 4)));
            // Every block must give the constant slope 0.002.
            Assert.All(points.Rows.Cast<DataRow>(), r => Assert.Equal(0.002, Convert.ToDouble(r[1]), 6));
        }

        // Admin: R(t) of a step-response series from its two R segments (2 and 3 Ohm, the
        // first segment's start taken back over its energy), then Uind = U - I R(t) and Psi = sum Uind dt.
        [Fact]
        public void DynamicResistanceOfASeriesGivesUindAndPsi()
        {
            NewProjectDatabase();
            Guid module = Measurement("Coil 5", 1);
            // Two segments separated by "\r\n", with U = 4 and then 6 and the R markers the
            // program parses.
            Sql("UPDATE Measurements SET SeriesUsed=1,SeriesName=@s WHERE ModuleGUID=@g", "@s", "4@4@R@2p\r\n6@4@R@2p", "@g", module);
            // Eight samples 1 ms apart, all at I = 2.
            Curve(module, "I(t)", Enumerable.Range(0, 8).SelectMany(k => new[] { k * 0.001, 2 }).ToArray());
            // U is 4 for the first four samples and 6 for the last four, so R is 2 and then 3 Ohm.
            Curve(module, "U(t)", Enumerable.Range(0, 8).SelectMany(k => new[] { k * 0.001, k < 4 ? 4 : 6 }).ToArray());
            // With no WHERE on the curve, this moves the second half of both I(t) and U(t) into
            // series 1. That is safe only because this database holds no other curve yet.
            Sql("UPDATE Charts2 SET SeriesID=1 WHERE Counter>=4");
            ProjectTree tree = new ProjectTree();
            tree.FillTreeView();
            TreeNode node = FindNode(tree.Nodes, module);
            tree.SelectedNode = node;
            Call(tree, "CalcRCommand_Click", null, null);
            // Each command is expected to add its curve as the last child, so the newest curve is
            // selected for the next step.
            tree.SelectedNode = node.LastNode;
            Call(tree, "CalcUindWithDynRCommand_Click", null, null);
            tree.SelectedNode = node.LastNode;
            Call(tree, "CalcPSiWithDynRCommand_Click", null, null);

            // The node order is checked: the two stored curves, then R, Uind and Psi in the order
            // they were made.
            Assert.Equal(new[] { "I(t)", "U(t)", Text("String345"), Text("String350"), Text("String351") }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
            DataTable points = new DataTable();
            using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT xValue, yValue FROM Charts JOIN Characteristic ON ChartsGUID=CharacteristicGUID WHERE Display=@d ORDER BY SeriesID, Counter", new SqlConnection(ConnectionString)))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@d", Text("String351"));
                adapter.Fill(points);
            }
            // The Psi curve is plotted over the current, which is 2 at every sample.
            Assert.All(points.Rows.Cast<DataRow>(), r => Assert.Equal(2.0, Convert.ToDouble(r[0]), 5));
            // The expected Psi values rise by 0.0015, 0.001, 0.0005, then 0.002, 0.0015, 0.001,
            // 0.0005. With dt = 0.001 s these are summed Uind values of 1.5, 1, 0.5, 2, 1.5, 1 and
            // 0.5. The sum carries on across the two series.
            Assert.Equal(new[] { 0, 0.0015, 0.0025, 0.003, 0.005, 0.0065, 0.0075, 0.008 }, points.Rows.Cast<DataRow>().Select(r => Math.Round(Convert.ToDouble(r[1]), 6)));

            // A last segment without R gets its end from the energy factor (16 per Ohm here); a step
            // response without SeriesUsed reloads as a single one.
            Guid longer = Measurement("Coil 6", 1);
            // A third segment, "8@4", has no R marker.
            Sql("UPDATE Measurements SET SeriesUsed=1,SeriesName=@s WHERE ModuleGUID=@g", "@s", "4@4@R@2p\r\n6@4@R@2p\r\n8@4", "@g", longer);
            Curve(longer, "I(t)", Enumerable.Range(0, 12).SelectMany(k => new[] { k * 0.001, 2 }).ToArray());
            // With integer division, k / 4 is 0, 1 and 2 for samples 0–3, 4–7 and 8–11, so U is 4,
            // 6 and 8.
            Curve(longer, "U(t)", Enumerable.Range(0, 12).SelectMany(k => new[] { k * 0.001, 4 + 2 * (k / 4) }).ToArray());
            // Unlike the first case, this update is limited to this module's rows, so "Coil 5"
            // keeps its series layout.
            Sql("UPDATE Charts2 SET SeriesID=Counter/4 WHERE id IN (SELECT CharacteristicID FROM Characteristic2 WHERE ModuleGUID=@g)", "@g", longer);
            // Clearing SeriesUsed on the first module checks how the tree treats a step response
            // that no longer has a series.
            Sql("UPDATE Measurements SET SeriesUsed=NULL WHERE ModuleGUID=@g", "@g", module);
            tree.ReloadDBNodes();
            Assert.Equal(13, FindNode(tree.Nodes, module).ImageIndex);
            tree.SelectedNode = FindNode(tree.Nodes, longer);
            Call(tree, "CalcRCommand_Click", null, null);
            object resistance = Sql("SELECT CharacteristicGUID FROM Characteristic WHERE ModuleGUID=@m AND Display=@d", "@m", longer, "@d", Text("String345"));
            using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT yValue FROM Charts WHERE ChartsGUID=@c ORDER BY SeriesID, Counter", new SqlConnection(ConnectionString)))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@c", resistance);
                points = new DataTable();
                adapter.Fill(points);
            }
            // The test expects R to start at 1.0 and rise by 0.25 at each of the twelve points,
            // ending at 3.75.
            Assert.Equal(Enumerable.Range(0, 12).Select(k => 1 + k * 0.25), points.Rows.Cast<DataRow>().Select(r => Math.Round(Convert.ToDouble(r[0]), 6)));
        }

        // Print on a saved curve, answered OK, goes to the default printer (CUPS' PDF printer in .ci/run).
        [Fact]
        public void PrintingACurveSendsAJobToThePrinter()
        {
            NewProjectDatabase();
            Guid module = Measurement("Ring 4", 0);
            // Four points; the update below splits them into two series of two.
            Guid curve = Curve(module, "B(H)", -100, -1, 100, 1, 100, 1, -100, -1);
            Sql("UPDATE Characteristic2 SET SeriesCount=2 WHERE CharacteristicGUID=@c", "@c", curve);
            // Counters 2 and 3 move to series 1, so series 0 runs from (-100, -1) to (100, 1) and
            // series 1 runs back again.
            Sql("UPDATE Charts2 SET SeriesID=1 WHERE Counter>1");
            ProjectTree tree = new ProjectTree();
            tree.FillTreeView();
            // The panel instance is not kept; only its creation before the selection matters here.
            Activator.CreateInstance(AppType("WorkingPanels.DBCharacteristicPanel"));
            tree.Selected = FindNode(tree.Nodes, curve);
            // The count before printing is taken because CUPS keeps jobs from earlier runs in its
            // completed list.
            int before = CompletedPrintJobs();

            // A Windows Forms timer ticks on the message loop of this thread. The print dialog's
            // modal loop keeps that loop running, so ticks still arrive while PrintCommand_Click
            // waits.
            System.Windows.Forms.Timer ok = new System.Windows.Forms.Timer { Interval = 200 };
            // Each tick looks for the last modal form and answers it with OK, which closes it.
            // Ticks that find no modal form do nothing.
            ok.Tick += (s, e) => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal)?.Invoke((Action)(() =>
                Application.OpenForms.Cast<Form>().Last(f => f.Modal).DialogResult = DialogResult.OK));
            ok.Start();
            Call(tree, "PrintCommand_Click", null, null);
            ok.Dispose();

            // Polls for up to 30 s, because CUPS finishes the job after PrintCommand_Click has
            // returned.
            for (int i = 0; i < 300 && CompletedPrintJobs() == before; i++)
                Thread.Sleep(100);
            Assert.Equal(before + 1, CompletedPrintJobs());
        }

        private static int CompletedPrintJobs()
        {
            // lpstat prints one line per completed job, and the count of non-empty lines is the
            // number of jobs.
            using (Process lpstat = Process.Start(new ProcessStartInfo("lpstat", "-W completed -o") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = lpstat.StandardOutput.ReadToEnd();
                lpstat.WaitForExit();
                return output.Split('\n').Count(line => line.Trim() != "");
            }
        }

        // Admin: a two-column text file becomes a saved measurement with that one curve, which the curve
        // panel shows and Psi(i) <-> Psi(U) converts with the x values kept.
        [Fact]
        public void ReferenceImportStoresTheCurveOfATextFile()
        {
            NewProjectDatabase();
            string file = Path.Combine(AppData, "reference.txt");
            // A header line, a point with comma decimals, a line that is not a point, and a point
            // with dot decimals. The test expects three points, with 0,5 read as 0.5.
            File.WriteAllText(file, "i\tPsi\n0\t0\n0,5\t0,01\nnot a point\n1.0\t0.015\n");
            using (Form import = (Form)Activator.CreateInstance(AppType("ReferenceImportForm")))
            {
                // A local function that reaches the form's private controls by field name.
                Control field(string name) => (Control)import.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(import);
                field("fileTextBox").Text = file;
                field("nameTextBox").Text = "Reference coil";
                ((ComboBox)field("curveComboBox")).SelectedItem = "Psi(i)";
                Call(import, "OkButton_Click", null, EventArgs.Empty);
            }

            // The import is expected to create a permanent measurement with Typ 0.
            object module = Sql("SELECT ModuleGUID FROM Measurements WHERE Display='Reference coil' AND IsPermanent=1 AND Typ=0");
            object curve = Sql("SELECT CharacteristicGUID FROM Characteristic WHERE ModuleGUID=@m AND Display='Psi(i)'", "@m", module);
            // Counter 2 is the third point read from the file, 1.0 → 0.015, which shows the junk
            // line was skipped.
            Assert.Equal(0.015, Convert.ToDouble(Sql("SELECT yValue FROM Charts WHERE ChartsGUID=@c AND Counter=2", "@c", curve)), 6);

            ProjectTree tree = new ProjectTree();
            tree.FillTreeView();
            object panel = Activator.CreateInstance(AppType("WorkingPanels.DBCharacteristicPanel"));
            tree.Selected = FindNode(tree.Nodes, (Guid)curve);
            // The field is looked up on CharacteristicPanel because reflection on a derived type
            // does not return private fields declared in a base class.
            SYTARA.Mechatronik.Controls.ChartControl chart = (SYTARA.Mechatronik.Controls.ChartControl)AppType("WorkingPanels.CharacteristicPanel").GetField("chartControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            Assert.Equal(new[] { 0, 0.5, 1.0 }, chart.SeriesCollection.Single().X.Take(3));

            // Both conversions take no arguments. The test checks that Display changes to Psi(U)
            // and back, and that the x value of Counter 2 is 1.0 again afterwards.
            AppType("DataBase").GetMethod("ConvertPsiItoPsiU").Invoke(null, null);
            Assert.Equal("Psi(U)", Sql("SELECT Display FROM Characteristic WHERE CharacteristicGUID=@c", "@c", curve));
            AppType("DataBase").GetMethod("ConvertPsiUtoPsiI").Invoke(null, null);
            Assert.Equal(1.0, Convert.ToDouble(Sql("SELECT xValue FROM Charts WHERE ChartsGUID=@c AND Counter=2", "@c", curve)));
        }

        /// <summary>
        /// Host, user and password come from PGHOST, PGUSER and PGPASSWORD, with defaults. Pooling
        /// is off, so disposing a connection ends its session on the server.
        /// </summary>
        private static string Pg(string database) =>
            "Host=" + (Environment.GetEnvironmentVariable("PGHOST") ?? "localhost") + ";Database=" + database + ";Username=" + (Environment.GetEnvironmentVariable("PGUSER") ?? "postgres") +
            ";Password=" + (Environment.GetEnvironmentVariable("PGPASSWORD") ?? "postgres") + ";Pooling=false";

        /// <summary>
        /// Calls MagHystPostgresDB's constructor even if it is non-public. The arguments are host,
        /// database, user and password, and a password given here replaces the environment one.
        /// </summary>
        private static object NewTransfer(string database, string password = null) =>
            Activator.CreateInstance(AppType("MagHystPostgresDB"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { Environment.GetEnvironmentVariable("PGHOST") ?? "localhost", database, Environment.GetEnvironmentVariable("PGUSER") ?? "postgres",
                    password ?? Environment.GetEnvironmentVariable("PGPASSWORD") ?? "postgres" }, null);

        private static object PgScalar(NpgsqlConnection connection, string text) => new NpgsqlCommand(text, connection).ExecuteScalar();

        /// <summary>Runs the body on a fresh PostgreSQL database, dropped afterwards.</summary>
        private static void WithFreshPostgresDatabase(Action<string> body)
        {
            // A GUID in "N" format is only hex digits, so with the lowercase prefix the name needs
            // no quoting in CREATE and DROP.
            string database = "maghyst_test_" + Guid.NewGuid().ToString("N");
            using (NpgsqlConnection admin = new NpgsqlConnection(Pg("postgres")))
            {
                admin.Open();
                PgScalar(admin, "CREATE DATABASE " + database);
                try
                {
                    body(database);
                }
                finally
                {
                    // Connections the program may have left in Npgsql's pools are closed first.
                    // FORCE then ends any other session so the drop cannot be blocked.
                    NpgsqlConnection.ClearAllPools();
                    PgScalar(admin, "DROP DATABASE " + database + " WITH (FORCE)");
                }
            }
        }

        // Projects with hysteresis, step-response, multi step-response and reference measurements.
        [Fact]
        public void TransferToPostgresCopiesAProjectIntoAFreshDatabase()
        {
            NewProjectDatabase();
            // Both statements run in one batch, and the new project's id comes back from the
            // SELECT.
            int project = Convert.ToInt32(Sql("INSERT INTO Projects(projectName) VALUES ('Transfer'); SELECT MAX(id) FROM Projects"));
            Guid qsm = Measurement("Ring 1", 0, project);
            Sql("UPDATE Measurements SET ChoseConnection=1 WHERE ModuleGUID=@g", "@g", qsm);
            Curve(qsm, "U(t)", 0, 1, 1, 2);
            Curve(qsm, "Uind1(t)", 0, 0.5, 1, -0.5);
            Curve(qsm, "I(t)", 0, 0.1, 1, 0.2);
            Guid srm = Measurement("Coil 1", 1, project);
            Curve(srm, "U(t)", 0, 24, 1, 24);
            Curve(srm, "I(t)", 0, 0, 1, 1.5);
            Guid series = Measurement("Coil series", 1, project);
            Sql("UPDATE Measurements SET SeriesUsed=1,SeriesName=@s,Option4=100 WHERE ModuleGUID=@g", "@s", "12@50\n6@50\n0@50", "@g", series);
            Curve(series, "U(t)", 0, 12, 1, 6);
            // One point a step, then 32767 more of -2 in step 1: series 0, 1 and 2 start at samples 0, 1 and 32769.
            Guid seriesCurrent = Curve(series, "I(t)", 0, 0.25, 1, -2, 2, 1);
            // The three stored points of the current get series 0, 1 and 2 in counter order.
            Sql("UPDATE Charts2 SET SeriesID=Counter WHERE id=(SELECT CharacteristicID FROM Characteristic2 WHERE CharacteristicGUID=@c)", "@c", seriesCurrent);
            // The recursive CTE yields i from 2 to 32768, which is 32767 rows of -2 added to
            // series 1. Series 1 then has 1 + 32767 = 32768 points, so series 2 starts at sample 1
            // + 32768 = 32769.
            Sql("WITH n(i) AS (SELECT 2 UNION ALL SELECT i+1 FROM n WHERE i<32768) INSERT INTO Charts2(id,SeriesID,Counter,xValue,yValue) SELECT CharacteristicID,1,i,1,-2 FROM n,Characteristic2 WHERE CharacteristicGUID=@c", "@c", seriesCurrent);
            Guid reference = Measurement("Reference", 0, project);
            Curve(reference, "B(H)", -10, -1, 10, 1);

            WithFreshPostgresDatabase(database =>
            {
                object transfer = NewTransfer(database);
                // connectionTest must succeed before transferData copies the project. Close is
                // called last.
                Assert.True((bool)Call(transfer, "connectionTest"));
                Assert.True((bool)Call(transfer, "transferData"));
                Call(transfer, "close");

                using (NpgsqlConnection c = new NpgsqlConnection(Pg(database)))
                {
                    c.Open();
                    string id = PgScalar(c, "SELECT id FROM maghyst_project WHERE identifier='Transfer'").ToString();
                    Assert.Equal("modular", PgScalar(c, "SELECT pvalue FROM maghyst_project_parameter WHERE project_id=" + id + " AND parameter='source'"));
                    // Four measurements were seeded, and three come back as results of type
                    // 'measurement'. The reference measurement appears instead as the single
                    // 'reference' characteristic checked below.
                    Assert.Equal(3L, PgScalar(c, "SELECT COUNT(*) FROM \"" + id + "_result\" WHERE typ='measurement'"));
                    Assert.Equal("15:42:10", PgScalar(c, "SELECT to_char(mtime,'HH24:MI:SS') FROM \"" + id + "_result\" WHERE typ='measurement' AND identifier='Coil series'"));
                    // The newlines of the seeded series name become semicolons in PostgreSQL.
                    Assert.Equal("12@50;6@50;0@50", PgScalar(c, "SELECT pvalue FROM \"" + id + "_template_parameter\" WHERE parameter='series'"));
                    Assert.Equal(1L, PgScalar(c, "SELECT COUNT(*) FROM \"" + id + "_characteristic\" WHERE typ='reference'"));

                    // A shared query tail that selects the channel ch4 values of the "Coil series"
                    // result.
                    string seriesResult = " FROM \"" + id + "_result\" r JOIN \"" + id + "_result_value\" v ON v.result_id=r.id WHERE r.identifier='Coil series' AND r.typ='measurement' AND v.channel='ch4'";
                    int[] samples = (int[])PgScalar(c, "SELECT rvalues" + seriesResult);
                    double scale = double.Parse((string)PgScalar(c, "SELECT p.pvalue FROM \"" + id + "_result_parameter\" p JOIN \"" + id + "_result\" r ON p.result_id=r.id WHERE r.identifier='Coil series' AND r.typ='measurement' AND p.parameter='ADC_ch4_scale'"), CultureInfo.InvariantCulture);
                    // Each stored integer has the offset 1000000000 taken off and is multiplied by
                    // ADC_ch4_scale. The distinct values, in order, must be the seeded currents
                    // 0.25, -2 and 1.
                    Assert.Equal(new[] { 0.25, -2, 1 }, samples.Select(s => Math.Round((s - 1000000000) * scale, 6)).Distinct());
                    string startPoints = "SELECT string_agg(p.pvalue, ',' ORDER BY p.parameter) FROM \"" + id + "_result_parameter\" p JOIN \"" + id + "_result\" r ON p.result_id=r.id WHERE r.identifier='Coil series' AND r.typ='measurement' AND p.parameter LIKE 'curveStartPoint%'";
                    // The curveStartPoint parameters, joined in order of their names, must list
                    // where series 0, 1 and 2 begin.
                    Assert.Equal("0,1,32769", PgScalar(c, startPoints));
                }
            });
        }

        [Fact]
        public void PostgresConnectionTestReportsARefusedLogin()
        {
            object transfer = NewTransfer("postgres", "not-the-password");
            // Call wraps what the program throws, so the server's login error is the inner
            // exception.
            Exception error = Assert.Throws<TargetInvocationException>(() => Call(transfer, "connectionTest")).InnerException;
            Assert.Contains("password", error.Message);
        }

        [Fact]
        public void TransferStopsOnAnotherPostgresDatabaseVersion()
        {
            NewProjectDatabase();
            WithFreshPostgresDatabase(database =>
            {
                using (NpgsqlConnection c = new NpgsqlConnection(Pg(database)))
                {
                    c.Open();
                    // The fresh database gets a maghyst_info table whose dbversion row is 3.
                    // transferData is then expected to return false instead of transferring.
                    PgScalar(c, "CREATE TABLE maghyst_info (parameter character varying(50),pvalue character varying(50),PRIMARY KEY (parameter)); INSERT INTO maghyst_info VALUES ('dbversion','3')");
                }
                object transfer = NewTransfer(database);
                Assert.False((bool)Call(transfer, "transferData"));
                Call(transfer, "close");
            });
        }

        /// <summary>
        /// Runs Help > Check for updates against a version file served from this machine (or an address
        /// that answers nothing) and returns the text and buttons of the message box it shows.
        /// </summary>
        private static string CheckForUpdates(string versionFile, out MessageBoxButtons buttons)
        {
            HttpListener server = new HttpListener();
            // Random.Next excludes its upper bound, so the port falls in 20000–39999.
            int port = new Random().Next(20000, 40000);
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            // With no version file the listener is never started, so the address answers nothing.
            if (versionFile != null)
            {
                server.Start();
                // Only one request is answered, which is enough for a single update check.
                server.BeginGetContext(result =>
                {
                    HttpListenerResponse response = server.EndGetContext(result).Response;
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(versionFile);
                    response.OutputStream.Write(body, 0, body.Length);
                    response.Close();
                }, null);
            }
            // The program's update check is pointed at the local listener through the shared
            // settings.
            Main.userSettings["UpdateCheckAddress"] = "http://127.0.0.1:" + port + "/version.html";

            string shown = null;
            MessageBoxButtons seen = MessageBoxButtons.OK;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            // Each tick looks for Mono's message box form and reads its private text and button
            // fields. It then answers No, which closes the box and lets the handler return.
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                if (box == null)
                    return;
                FieldInfo[] fields = box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
                shown = box.Text + "|" + (string)fields.First(f => f.Name == "msgbox_text").GetValue(box);
                seen = (MessageBoxButtons)fields.First(f => f.FieldType == typeof(MessageBoxButtons)).GetValue(box);
                box.DialogResult = DialogResult.No;
            };
            timer.Start();
            // This returns only after the message box has been closed by the timer.
            Call(Main, "CheckForUpdatesToolStripMenuItem_Click", null, EventArgs.Empty);
            timer.Dispose();
            // The listener is closed only if it was started.
            if (versionFile != null)
                server.Close();
            buttons = seen;
            return shown;
        }

        // The server's version against the program's (1.0.0.0), part by part.
        [Fact]
        public void UpdateCheckComparesTheServersVersionWithTheProgram()
        {
            // The server reports a higher version, so the box is expected to offer Yes and No with
            // the update text.
            string newer = CheckForUpdates("Version:1.0.1.0;Date:2026-12-01", out MessageBoxButtons buttons);
            Assert.Equal(Text("String70") + "|" + string.Format(Text("String69"), "1.0.1.0", "2026-12-01") + "\n" + Text("String74"), newer);
            Assert.Equal(MessageBoxButtons.YesNo, buttons);

            // The same version is expected to give a plain OK box.
            string same = CheckForUpdates("Version:1.0.0.0;Date:2026-12-01", out buttons);
            Assert.Equal(Text("String70") + "|" + Text("String71"), same);
            Assert.Equal(MessageBoxButtons.OK, buttons);
        }

        [Fact]
        public void UpdateCheckReportsAnUnreachableServer()
        {
            // Only the start is compared, because more text may follow the newline.
            string shown = CheckForUpdates(null, out _);
            Assert.StartsWith(Text("String73") + "|" + Text("String72") + "\n", shown);
        }
    }
}
