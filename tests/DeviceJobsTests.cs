using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.MagHyst;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MagHyst.CM;
using SYTARA.Mechatronik.MagHyst.MM;
using Xunit;

namespace MagHyst.Tests
{
    /// <summary>
    /// The device jobs through the communication module (002) and the main module and step-response
    /// panel (005), joined as the program joins them, with the device stand-in on a pseudo-terminal.
    /// </summary>
    [Collection("Device")]
    public class DeviceJobsTests
    {
        /// <summary>The project tree the panels mark changed nodes in.</summary>
        private class TreeView : ITreeViewService
        {
            public TreeNode Selected { get { return null; } }
            public object RefMeasuringTreeNode { get { return null; } }
            public object RefDataBaseTreeNode { get { return null; } }
            public void FillTreeView() { }
            public void ReloadDBNodes() { }
            public void SetNodeItalic() { }
            public void SetNodeNormal() { }
            public void SetSRMIcon(int imageIndex) { }
            public void SelectionChanged(object sender, TreeNode treeNode) { }
            public event TreeViewServiceEventHandler OnInsert, OnCopy, OnPaste, OnCopyParameters, OnPasteParameters, OnSaveDatasheet, OnExportData,
                OnImportData, OnExportXML, OnDelete, OnWriteToDataBase, OnSelectionChanged, OnBeforeSelectionChanged, OnRename, OnPrint, OnPrintPreview, OnPageSetup;
        }

        /// <summary>
        /// The hardware objects of MainForm.InitializeHardware on the stand-in's port, connected. The
        /// communication module's events and module table are static (one per program): Dispose
        /// disconnects and takes this rig's subscribers off the events again.
        /// </summary>
        private sealed class Rig : IDisposable
        {
            private static readonly FieldInfo[] events = typeof(CommunicationModule).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)).ToArray();
            private readonly object[] subscribers = events.Select(f => f.GetValue(null)).ToArray();
            private readonly PseudoTerminal device = PseudoTerminal.WithDevice();
            private readonly SerialPort port;
            public readonly CommunicationModule Cm;
            public readonly MainModule Mm;
            public readonly ParameterPanelTime Ppt;
            public readonly MessageControl Messages = new MessageControl();

            public Rig()
            {
                Environment.SetEnvironmentVariable("APPDATA", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "maghyst-dev-" + Guid.NewGuid().ToString("N"))).FullName);
                Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
                ObjectFactory.RegisterInstance(typeof(ITreeViewService), "TreeViewService", new TreeView());
                port = device.Open(1000);
                Cm = new CommunicationModule(port);
                Mm = new MainModule(Cm, false);
                ObjectFactory.RegisterInstance(typeof(MainModule), "MainModule", Mm);
                Ppt = new ParameterPanelTime(Cm);
                ObjectFactory.RegisterInstance(typeof(ParameterPanelTime), "ParameterPanelTime", Ppt);
                if (!Cm.Connect())
                {
                    Dispose();
                    Assert.Fail("connect failed");
                }
            }

            /// <summary>Runs the message loop (the polling timer) until done, at most 30 s.</summary>
            public void Until(Func<bool> done)
            {
                for (int i = 0; i < 3000 && !done(); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.True(done());
            }

            public void Dispose()
            {
                Cm.Disconnect();
                port.Close();
                device.Dispose();
                for (int i = 0; i < events.Length; i++)
                    events[i].SetValue(null, subscribers[i]);
            }
        }

        private static PointF[] Curve(ChartProperties chart, int index)
        {
            return (PointF[])chart.Data[index];
        }

        [Fact]
        public void HysteresisRunGivesTheLoopOfTheCoil()
        {
            using (Rig rig = new Rig())
            {
                // HysteresisModulePanel.StartMeasuringButton_Click
                Parameters p = (Parameters)rig.Mm.GetParameters();
                ((ParameterPanel)((IParametersUserControl)rig.Mm).GetParametersDialog(false)).ComboBoxMeasuringChannel_Validating(null, null);
                Assert.True(rig.Mm.GetReadyStatus(0));
                rig.Mm.GetOffset();
                rig.Mm.ConnectOutput();
                Assert.True(rig.Mm.WriteParameters());
                rig.Cm.StopSlaveCheck();
                rig.Cm.StartMeasurement();
                rig.Until(rig.Mm.GetCompleteMeasurement);

                // Psi(i): initial curve to +2 A, falling branch to -2 A, rising branch back; the flux
                // swing is the coil's 0.05 Vs * tanh(2 A / 2 A), its coercive current 0.2 A
                ChartProperties psiI = rig.Mm.GetChart(0);
                Assert.Equal(3, psiI.Data.Count);
                PointF[] nk = Curve(psiI, 0), gko = Curve(psiI, 1), gku = Curve(psiI, 2);
                double psiMax = 0.05 * Math.Tanh(1);
                Assert.Equal(2.0, nk.Last().X, 1);
                Assert.Equal(psiMax, nk.Last().Y, 3);
                Assert.Equal(-2.0, gko.Last().X, 1);
                Assert.Equal(-psiMax, gko.Last().Y, 3);
                Assert.Equal(2.0, gku.Last().X, 1);
                PointF zeroFlux = gko.OrderBy(pt => Math.Abs(pt.Y)).First();
                Assert.Equal(-0.2, zeroFlux.X, 1);
                Assert.InRange(gko.OrderBy(pt => Math.Abs(pt.X)).First().Y, 0.1 * psiMax, 0.2 * psiMax);

                // a bridge result that never reaches the main module fails the next write after its 30 s
                typeof(CommunicationModule).GetField("onHardwareEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                Assert.False(rig.Mm.WriteParameters());
            }
        }

        [Fact]
        public void StepResponseRunGivesTheCurrentRiseAndPsiOfI()
        {
            using (Rig rig = new Rig())
            {
                // StepResponseModulePanel.StartMeasuringButton_Click
                Assert.True(rig.Ppt.MultiSRMValid());
                rig.Ppt.comboBoxMeasuringChannel_Validating(null, null);
                Assert.True(rig.Ppt.GetReadyStatus(0));
                rig.Ppt.GetOffset();
                rig.Mm.ConnectOutput();
                rig.Ppt.WriteParameters();
                rig.Cm.StopSlaveCheck();
                rig.Cm.StartMeasurement();
                rig.Until(() => rig.Ppt.SRMeasurementComplete);
                // phase 1 (10 V for 50 ms) ends at U / (4 ohm coil + 0.25 ohm measuring resistor) on the
                // coil's Psi = 0.05 Vs * tanh(i / 2 A); phase 2 (0 V) brings both back to zero
                ChartProperties current = rig.Ppt.GetChart(1), psiI = rig.Ppt.GetChart(3);
                Assert.Equal(2, psiI.Data.Count);
                double end = 10 / 4.25;
                Assert.Equal(end, Curve(current, 0).Last().Y, 2);
                Assert.Equal(0.0, Curve(current, 1).Last().Y, 2);
                Assert.Equal(end, Curve(psiI, 0).Last().X, 2);
                Assert.Equal(0.05 * Math.Tanh(end / 2), Curve(psiI, 0).Last().Y, 3);
                Assert.Equal(0.0, Curve(psiI, 1).Last().Y, 3);
                // the coil's resistance from the tail of phase 1
                Assert.Equal(4.0, rig.Ppt.MeasuredResistance, 3);
            }
        }

        [Fact]
        public void BridgeBalancingResultIsTakenIntoTheParameters()
        {
            using (Rig rig = new Rig())
            {
                ParameterPanel panel = (ParameterPanel)((IParametersUserControl)rig.Mm).GetParametersDialog(false);
                typeof(ParameterPanel).GetMethod("Button_Bridge_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
                // balanced at the DAC code of measuring resistor 0.25 ohm * divider 10 against 0.25 ohm + the
                // coil's 4 ohm; the panel shows the coil's resistance
                ushort dac = (ushort)Math.Round(65536 * 2.5 / 4.25);
                rig.Until(() => rig.Mm.BridgeBalancing == dac);
                Assert.Equal(dac, ((Parameters)rig.Mm.GetParameters()).BridgeBalancing);
                Assert.Equal(4.0m, Math.Round(((NumericTextBox)panel.Controls.Find("numericUpDown_Bridge", true)[0]).Value, 3));
            }
        }

        // Admin, Service menu: DAC A set in the measuring module's service dialog is
        // read back as UWord16 in the communication module's service dialog.
        [Fact]
        public void ServiceDialogsWriteARegisterAndReadItBack()
        {
            using (Rig rig = new Rig())
            {
                T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
                ((IService)rig.Mm).ShowServiceDialog();
                Control measuring = Field<Control>(rig.Mm, "serviceDialog");
                measuring.Controls.OfType<NumericUpDown>().First().Value = 12345;
                measuring.Controls.OfType<Button>().Single(b => b.Text == "DAC A").PerformClick();

                rig.Cm.ShowServiceDialog();
                Control communication = Field<Control>(rig.Cm, "serviceDialog");
                Field<NumericUpDown>(communication, "numericUpDownSeriel").Value = rig.Cm.GetModuleParam(2)[0].SerialNumber;
                Field<NumericUpDown>(communication, "numericUpDownAddress").Value = 109;
                Field<ComboBox>(communication, "comboBoxTyp").SelectedItem = "UWord16";
                Field<Button>(communication, "buttonRead").PerformClick();
                Assert.Equal("12345", Field<ListBox>(communication, "listBoxData").Items.Cast<string>().Single());
                measuring.FindForm().Hide();
                communication.FindForm().Hide();
            }
        }
    }
    /// <summary>
    /// The measurement jobs as the program joins them: MainForm with its tree, working panels and
    /// project database, connected to the device stand-in. MainForm reads MagHyst.exe from the folder
    /// of the process's executable, so each job runs in a process of its own started from the test
    /// output folder (a small runner compiled here); the stand-in runs on a pseudo-terminal of the
    /// test process.
    /// </summary>
    [Collection("Device")]
    public class ProgramDeviceJobsTests
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private static bool InOwnProcess([System.Runtime.CompilerServices.CallerMemberName] string test = "")
        {
            if (OwnProcess.Inside(typeof(ProgramDeviceJobsTests), test))
                return false;
            using (PseudoTerminal.WithDevice())
                OwnProcess.Run(typeof(ProgramDeviceJobsTests), test, 120000);
            return true;
        }

        /// <summary>
        /// The program on a fresh copy of the empty project database (as File > New database) with a
        /// connection to the stand-in's port at 115200 baud (as Connect in the communication toolbar).
        /// </summary>
        private static MainForm StartProgram()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "maghyst-devjob-" + Guid.NewGuid().ToString("N"))).FullName;
            Environment.SetEnvironmentVariable("APPDATA", dir);
            Environment.SetEnvironmentVariable("TEMP", dir);
            UserSettingsStorage settings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");
            ((System.Collections.Hashtable)settings).Add("AutoConnect", "false");
            ((System.Collections.Hashtable)settings).Add("ShowSplashScreen", "false");
            settings.Save();
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            string file = Path.Combine(dir, "jobs.mdf");
            File.Copy(Path.Combine(Application.StartupPath, "MaghystEmpty.mdf"), file);
            string connection = (string)Invoke(form, "LocalConnect", file);
            DataBaseType.GetProperty("ConnectionString", Any).SetValue(null, connection);
            Assert.True((bool)Invoke(null, "CheckDatabase"));
            Invoke(null, "CheckProjectExistence");
            Invoke(form, "ProjectChange", null, null);
            Assert.True((bool)Invoke(form, "ConnectCommand_Flow", PseudoTerminal.Link, "115200"));
            return form;
        }

        private static Type DataBaseType => typeof(MainForm).Assembly.GetType("SYTARA.Mechatronik.MagHyst.DataBase");

        private static object Invoke(object target, string method, params object[] args)
        {
            Type type = target == null ? DataBaseType : target.GetType();
            try
            {
                return type.GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// A new measurement from the tree's context command on "current measurements", started with
        /// the panel's Start button, or with Ctrl+M pressed on the X display (the hot key registered by
        /// MainForm); returns its node once the curves are in.
        /// </summary>
        private static TreeNode Measure(MainForm form, string newCommand, string panel, bool hotKey = false)
        {
            System.Windows.Forms.TreeView tree = (System.Windows.Forms.TreeView)ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService");
            TreeNode measuring = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.GetType().Name == "MeasuringTreeNode");
            tree.SelectedNode = measuring;
            Invoke(tree, newCommand, null, null);
            TreeNode node = measuring.LastNode;
            object workingPanel = form.GetType().GetField(panel, Any).GetValue(form);
            object button = workingPanel.GetType().GetField("startMeasuringButton", Any).GetValue(workingPanel);
            if (hotKey)
                Process.Start("xdotool", "key ctrl+m").WaitForExit();
            else
                Invoke(workingPanel, "StartMeasuringButton_Click", button, EventArgs.Empty);
            for (int i = 0; i < 3000 && node.Nodes.Count == 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return node;
        }

        private static long Points(TreeNode node, string curve) =>
            Convert.ToInt64(Sql("SELECT count(*) FROM Charts c JOIN Characteristic k ON c.ChartsGUID = k.CharacteristicGUID WHERE k.ModuleGUID = @p0 AND k.Display = @p1", DataBaseGuid(node), curve));

        private static Guid DataBaseGuid(TreeNode node) => (Guid)node.GetType().GetProperty("DataBaseGUID", Any).GetValue(node);

        private static object Sql(string text, params object[] args)
        {
            using (var connection = new Microsoft.Data.SqlClient.SqlConnection((string)DataBaseType.GetProperty("ConnectionString", Any).GetValue(null)))
            using (var command = new Microsoft.Data.SqlClient.SqlCommand(text, connection))
            {
                for (int i = 0; i < args.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, args[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>Right-click on the node (the tree builds its context menu there) and the named entry, which must be enabled.</summary>
        private static void ContextCommand(System.Windows.Forms.TreeView tree, TreeNode node, string command)
        {
            Invoke(tree, "ProjectTree_MouseUp", tree, new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
            ((ContextMenuStrip)tree.GetType().GetField("contextMenu", Any).GetValue(tree)).Close();
            Nevron.UI.WinForm.Controls.NCommand entry = (Nevron.UI.WinForm.Controls.NCommand)tree.GetType().GetField(command, Any).GetValue(tree);
            Assert.True(entry.Enabled, command);
            Invoke(entry, "OnClick");
        }

        [Fact]
        public void HysteresisMeasurementStartedWithCtrlMGoesIntoTheDatabaseAndTheTree()
        {
            if (InOwnProcess())
                return;
            MainForm form = StartProgram();
            TreeNode node = Measure(form, "HystersisCommand_Click", "hysteresisModulePanel", hotKey: true);
            Assert.Equal(new[] { "Psi(i)", "U(t)", "Uind1(t)", "I(t)" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.True(Points(node, "Psi(i)") > 1000);
        }

        // The parameters of a measurement (a winding count edited, a metadata row) copied from
        // its context menu and pasted on "current measurements", then copied and pasted at once with F3.
        [Fact]
        public void ParametersArePastedIntoNewMeasurementsFromTheMenuAndWithF3()
        {
            if (InOwnProcess())
                return;
            MainForm form = StartProgram();
            System.Windows.Forms.TreeView tree = (System.Windows.Forms.TreeView)ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService");
            TreeNode measuring = tree.Nodes[0].Nodes[0];
            tree.SelectedNode = measuring;
            Invoke(tree, "HystersisCommand_Click", null, null);
            TreeNode source = measuring.LastNode;
            source.EndEdit(false);
            ((Parameters)form.mainModule.GetParameters()).WindingPrimary = 321;
            Sql("INSERT INTO Metadata(measurement_guid, parameter, value) VALUES (@p0, 'Material', 'Fe')", DataBaseGuid(source));

            ContextCommand(tree, source, "copyParametersCommand");
            ContextCommand(tree, measuring, "pasteParametersCommand");
            tree.SelectedNode = source;
            Invoke(tree, "ProjectTree_KeyDown", tree, new KeyEventArgs(Keys.F3));

            Assert.Equal(3, measuring.Nodes.Count);
            foreach (TreeNode node in measuring.Nodes)
            {
                Assert.Equal(321L, Convert.ToInt64(Sql("SELECT PrimaryWindingCount FROM Measurements WHERE ModuleGUID=@p0", DataBaseGuid(node))));
                Assert.Equal("Fe", Sql("SELECT value FROM Metadata WHERE measurement_guid=@p0 AND parameter='Material'", DataBaseGuid(node)));
            }

            // A measurement's own coil windings and nominal voltage are loaded when it is selected
            // and stored again when it is left.
            TreeNode own = measuring.Nodes[1];
            Sql("UPDATE Measurements SET CoilWindings=123, NominalVoltage=24.5 WHERE ModuleGUID=@p0", DataBaseGuid(own));
            tree.SelectedNode = own;
            tree.SelectedNode = source;
            Assert.Equal(123.0, Convert.ToDouble(Sql("SELECT CoilWindings FROM Measurements WHERE ModuleGUID=@p0", DataBaseGuid(own))));
            Assert.Equal(24.5, Convert.ToDouble(Sql("SELECT NominalVoltage FROM Measurements WHERE ModuleGUID=@p0", DataBaseGuid(own))));
        }

        // A measured hysteresis copied from its context menu and pasted with its curves on
        // "current measurements" and on "saved measurements".
        [Fact]
        public void MeasurementIsPastedWithItsCurvesAsCurrentAndAsSaved()
        {
            if (InOwnProcess())
                return;
            MainForm form = StartProgram();
            TreeNode source = Measure(form, "HystersisCommand_Click", "hysteresisModulePanel");
            source.EndEdit(false);
            System.Windows.Forms.TreeView tree = source.TreeView;
            TreeNode saved = tree.Nodes[0].Nodes[1];
            ContextCommand(tree, source, "copyCommand");
            ContextCommand(tree, source.Parent, "pasteCommand");
            ContextCommand(tree, saved, "pasteCommand");

            foreach (TreeNode copy in new[] { source.Parent.LastNode, saved.LastNode })
            {
                Assert.NotEqual(DataBaseGuid(source), DataBaseGuid(copy));
                Assert.Equal(source.Nodes.Cast<TreeNode>().Select(n => n.Text), copy.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(Points(source, "Psi(i)"), Points(copy, "Psi(i)"));
                Assert.Equal(copy.Parent == saved, Convert.ToBoolean(Sql("SELECT IsPermanent FROM Measurements WHERE ModuleGUID=@p0", DataBaseGuid(copy))));
                Assert.Equal(Sql("SELECT Display FROM Measurements WHERE ModuleGUID=@p0", DataBaseGuid(copy)), copy.Text);
            }

            // The saved copy read back from the database keeps its curves.
            Guid savedCopy = DataBaseGuid(saved.LastNode);
            Invoke(tree, "ReloadDBNodes");
            TreeNode reloaded = tree.Nodes[0].Nodes[1].Nodes.Cast<TreeNode>().Single(n => DataBaseGuid(n) == savedCopy);
            Assert.Equal(source.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t), reloaded.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        }

        [Fact]
        public void StepResponseMeasurementGoesIntoTheDatabaseAndTheTree()
        {
            if (InOwnProcess())
                return;
            MainForm form = StartProgram();
            TreeNode node = Measure(form, "StepResponseCommand_Click", "stepResponseModulePanel");
            Assert.Equal(new[] { "U(t)", "I(t)", "Uind1(t)c", "Psi(i)" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.True(Points(node, "Psi(i)") > 1000);
        }

        [Fact]
        public void DegaussingRunsWithTheValuesTypedIntoTheToolWindow()
        {
            if (InOwnProcess())
                return;
            MainForm form = StartProgram();
            Invoke(form, "DegaussingToolToolStripMenuItem_Click", null, null);
            DegaussingToolForm tool = Application.OpenForms.OfType<DegaussingToolForm>().Single();
            Application.DoEvents();
            // every label, box and button of the parameter side lies within it, where the user reaches it
            SplitterPanel side = ((SplitContainer)tool.Controls[0]).Panel1;
            foreach (Control control in side.Controls)
                Assert.True(side.ClientRectangle.Contains(control.Bounds), control.Name + " " + control.Bounds + " outside " + side.ClientRectangle);
            Control Box(string name) => side.Controls.Find(name, false)[0];
            Box("numericUpDownUmax").Text = 3m.ToString();
            Box("decayFactor").Text = 0.5m.ToString();
            ((CheckBox)Box("checkBoxData")).Checked = true;
            Invoke(tool, "ButtonStart_Click", Box("buttonStart"), EventArgs.Empty);

            // the device's output steps, +-3 V halved after each pair, as recorded and plotted
            ParameterPanelTime ppt = form.stepResponseModule;
            ChartProperties voltage = ppt.GetChart(0);
            Assert.Equal(41, voltage.Data.Count);
            double[] steps = Enumerable.Range(0, 4).Select(i => (double)((PointF[])voltage.Data[i]).Last().Y).ToArray();
            Assert.Equal(new[] { 3, -3, 1.5, -1.5 }, steps.Select(u => Math.Round(u, 1)));
            Assert.Equal(3, ((ChartControl)tool.Controls.Find("degaussingChartControl", true)[0]).SeriesCollection[0].Y.Max(), 1);
        }
    }
}
