/*
 * Unit tests of MainModule and its Parameters run with no hardware: RegisterModule is an in-memory
 * ICommunicationModule that keeps whatever is written to it. A MainModule is always built first
 * and then sent ModuleChanged, which loads the defaults and conversion functions of its variant;
 * only after that do the tests set Offset and parameters. The constructor runs before every test:
 * it points APPDATA at one temporary folder per test class and registers a tree view service in
 * ObjectFactory for the parameter panel. The tests cover the hysteresis calculation from synthetic
 * ADC samples, the offset plausibility window and its register round trip, the parameter limit
 * flags, and the parameter panel in both directions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MagHyst.MM;
using Xunit;

namespace MagHyst.Tests
{
    /// <summary>
    /// Part 005: hysteresis calculation, offset record, parameter checks and the parameter panel.
    /// </summary>
    [Collection("MeasuringModule")]
    public class MeasuringModuleTests
    {
        /// <summary>
        /// Communication module double: one main module ("U=24V, I=10A", serial 4711) whose registers
        /// keep what is written to them.
        /// </summary>
        private class RegisterModule : ICommunicationModule
        {
            /// <summary>
            /// Keyed by the start address, holding the whole array written there. A read returns
            /// the stored array only when its start matches exactly, and count zeros otherwise. For
            /// example, 36 words written at OFFSET_ADC_UOUT read back whole from that address.
            /// </summary>
            public readonly Dictionary<ushort, ushort[]> Registers = new Dictionary<ushort, ushort[]>();
            private readonly ModuleParam hm = new ModuleParam { SerialNumber = 4711, ModuleTypeNumber = 2, ModuleName = "Mainmodule", ModuleDescription = "U=24V, I=10A", ModuleVersionHW = "V2.0", ModuleVersionSW = "V1.8" };
            public event EventMessageEventHandler OnModuleChanged, OnHardwareEvent;
            public event SYTARA.Mechatronik.Functions.ErrorEventHandler OnHardwareError;
            public event EventHandler OnMeasurementComplete;
            public ushort GetModuleCount() { return 3; }
            /// <summary>
            /// Only module type 2 exists; every other type gives null.
            /// </summary>
            public ModuleParam[] GetModuleParam(ushort type) { return type == 2 ? new[] { hm } : null; }
            public ushort[] ReadDataBlock(uint serial, ushort start, ushort count)
            {
                ushort[] data;
                return Registers.TryGetValue(start, out data) ? data : new ushort[count];
            }
            public ushort[] ReadMultipleDataBlocksIncAddress(uint serial, ushort start, ushort count, ushort barStart, ushort barStop) { return null; }
            public bool WriteDataBlock(uint serial, ushort start, ushort[] data) { Registers[start] = data; return true; }
            public void StartMeasurement() { }
            public void StartSlaveCheck() { }
            public void StopSlaveCheck() { }
            /// <summary>
            /// Raises OnModuleChanged with no null check, so the MainModule must already be
            /// subscribed. NewMainModule therefore builds the module before calling this.
            /// </summary>
            public void ModuleChanged() { OnModuleChanged(this, new EventMessageEventArgs(new EventMessage(EventTyp.ModuleChanged, 2, 4711))); }
        }

        /// <summary>
        /// The project tree the parameter panel marks changed nodes in.
        /// </summary>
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
        /// Static, so the folder is created once when the class is first used and shared by all its
        /// tests.
        /// </summary>
        private static readonly string appData = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "maghyst-mm-" + Guid.NewGuid().ToString("N"))).FullName;

        public MeasuringModuleTests()
        {
            // xUnit makes a new instance per test, so every test sets APPDATA and registers the
            // tree view again.
            Environment.SetEnvironmentVariable("APPDATA", appData);
            ObjectFactory.RegisterInstance(typeof(ITreeViewService), "TreeViewService", new TreeView());
        }

        /// <summary>
        /// A main module that has seen its hardware: MainModule.OnModuleChanged set the defaults and the
        /// conversion functions of the "U=24V, I=10A" variant.
        /// </summary>
        private static MainModule NewMainModule(RegisterModule km)
        {
            MainModule mm = new MainModule(km, false);
            km.ModuleChanged();
            return mm;
        }

        private static OffsetHM PlausibleOffset()
        {
            // All offsets are mid-scale at 32768 and the factors are 1/1024; Factor_RK_UOUT alone
            // is negative, which the register round-trip test checks survives.
            return new OffsetHM
            {
                Offset_ADC_UOUT = 32768, Offset_ADC_USEK = 32768, Offset_ADC_UPRIM_V1 = 32768, Offset_ADC_UPRIM_V256 = 32768,
                Offset_ADC_I_V1 = 32768, Offset_ADC_I_V256 = 32768, Offset_RK_UOUT = 32768, Offset_RK_USEK = 32768,
                Offset_RK_UPRIM_V1 = 32768, Offset_RK_UPRIM_V256 = 32768, Offset_RK_I = 32768,
                Factor_ADC_UOUT = 1f / 1024, Factor_ADC_USEK = 1f / 1024, Factor_ADC_I = 1f / 1024,
                Factor_RK_UOUT = -1f / 1024, Factor_RK_USEK = 1f / 1024, Factor_RK_I = 1f / 1024
            };
        }

        /// <summary>
        /// One time step of channels 0 (U_out), 1 (U_sek) and 3 (I) as ADC counts: 1024 counts per volt,
        /// 4096 counts per ampere at current gain 4.
        /// </summary>
        private static IEnumerable<ushort> Step(double u, double i)
        {
            // Example: u = 1 and i = 2 give 33792, 33792 and 40960; u = -1 and i = -3 give 31744,
            // 31744 and 20480. The cast needs |u| ≤ 32 and |i| ≤ 8 to stay within 0..65535.
            return new[] { (ushort)(32768 + 1024 * u), (ushort)(32768 + 1024 * u), (ushort)(32768 + 4096 * i) };
        }

        private static List<ushort> Curve(params double[][] steps)
        {
            List<ushort> data = new List<ushort>();
            // Steps are joined one after another, each in channel order 0, 1, 3, giving 3 words
            // per step.
            foreach (double[] s in steps) data.AddRange(Step(s[0], s[1]));
            return data;
        }

        [Fact]
        public void SampledCurrentAndVoltageGivePsiOfIAndBOfH()
        {
            MainModule mm = NewMainModule(new RegisterModule());
            Parameters p = (Parameters)mm.GetParameters();
            mm.Offset = PlausibleOffset();
            // These offsets match the 32768 zero point that Step builds around.
            p.offsetUout = p.offsetUsek = p.offsetI = 32768;
            p.MOConnection = MessobjectConnection.Secondary;
            p.MOGraph = MessobjectGraph.Psi_I | MessobjectGraph.Phi_Theta | MessobjectGraph.B_H;
            p.MOTyp = MessobjectTyp.Manuell;
            p.MagneticLength = 0.1;
            p.MagneticArea = 2e-4;
            p.WindingPrimary = 10;
            p.WindingSecondary = 5;
            p.CurrentAmplify = 4;
            p.SamplingTime = 0.001;
            p.MeasureChannels = new byte[16];
            // Three channels are selected, the same three that Step writes per time step.
            p.MeasureChannels[0] = p.MeasureChannels[1] = p.MeasureChannels[3] = 1;

            p.AddChartProperties();
            // curve 0 starts at the offsets (its first step takes no sample, so the last one is spare)
            p.AddMeasureDataStream(Curve(new[] { 1.0, 1 }, new[] { 1.0, 2 }, new[] { 1.0, 3 }, new[] { 0.0, 0 }), 0);
            p.AddMeasureDataStream(Curve(new[] { -1.0, 3 }, new[] { -1.0, 1 }, new[] { -1.0, -1 }, new[] { -1.0, -3 }), 1);
            p.AddMeasureDataStream(Curve(new[] { 1.0, -3 }, new[] { 1.0, -1 }, new[] { 1.0, 1 }, new[] { 1.0, 3 }), 2);
            p.CalcHysteresisCharacteristic();

            // Psi(i): x = i, y = running sum of u_sek * dt over all three curves
            PointF[][] psi = Branches(p.GetChart(0));
            // Each step adds u * dt = ±0.001 to Psi. Curve 0 rises from 0 to 0.003. Curve 1 has u
            // = -1 and falls from there: 0.002, 0.001, 0, -0.001. Curve 2 has u = 1 and climbs
            // back from -0.001 to 0.003.
            AssertPoints(new[] { 0, 1, 2, 3 }, new[] { 0, 0.001, 0.002, 0.003 }, psi[0]);
            AssertPoints(new[] { 3, 1, -1, -3 }, new[] { 0.002, 0.001, 0, -0.001 }, psi[1]);
            AssertPoints(new[] { -3, -1, 1, 3 }, new[] { 0, 0.001, 0.002, 0.003 }, psi[2]);
            // B(H): H = wp * i / l_FE, B = Psi / (ws * A_FE)
            PointF[][] bh = Branches(p.GetChart(2));
            // H = 10 * i / 0.1 = 100 * i, and B = Psi / (5 * 2e-4) = 1000 * Psi. For example i = 2
            // gives H = 200, and Psi = 0.002 gives B = 2.
            AssertPoints(new[] { 0, 100, 200, 300 }, new[] { 0, 1, 2, 3.0 }, bh[0]);
            AssertPoints(new[] { 300, 100, -100, -300 }, new[] { 2, 1, 0, -1.0 }, bh[1]);
        }

        private static PointF[][] Branches(ChartProperties chart)
        {
            // Data holds one point array per curve, indexes 0 to 2.
            return new[] { (PointF[])chart.Data[0], (PointF[])chart.Data[1], (PointF[])chart.Data[2] };
        }

        private static void AssertPoints(int[] x, double[] y, PointF[] points)
        {
            Assert.Equal(x.Length, points.Length);
            for (int k = 0; k < x.Length; k++)
            {
                // X is compared to 3 decimal places and Y to 4.
                Assert.Equal(x[k], points[k].X, 3);
                Assert.Equal(y[k], points[k].Y, 4);
            }
        }

        [Fact]
        public void OffsetWindowFlagsAndRepairsOnlyTheBadValues()
        {
            OffsetHM offset = PlausibleOffset();
            // 30000 still lies inside the accepted offset window.
            offset.Offset_ADC_UOUT = 30000;
            Assert.False(offset.OffsetError());

            offset.Offset_ADC_USEK = 20000;
            offset.Factor_ADC_I = float.NaN;
            // A count of 20000 and a NaN factor are both outside the window, so OffsetError
            // reports true.
            Assert.True(offset.OffsetError());

            // Only the bad values are reset, to 32767 and 1; the accepted 30000 stays.
            offset.SetDefaultOffset();
            Assert.Equal(32767, offset.Offset_ADC_USEK);
            Assert.Equal(1f, offset.Factor_ADC_I);
            Assert.Equal(30000, offset.Offset_ADC_UOUT);
            Assert.False(offset.OffsetError());
        }

        [Fact]
        public void OffsetRecordIsWrittenAndReadBackInTheRegisterLayout()
        {
            RegisterModule km = new RegisterModule();
            MainModule mm = NewMainModule(km);
            OffsetHM offset = PlausibleOffset();
            offset.Offset_ADC_HALL = 1234;
            offset.Offset_RK_I = 40000;
            offset.Factor_RK_I = 0.25f;
            mm.Offset = offset;
            mm.WriteOffset();

            // The whole record is written as one block of 36 words, starting at the
            // OFFSET_ADC_UOUT address, and OffsetAddressHM gives each value's position in it.
            ushort[] record = km.Registers[(ushort)MemoryAddressHM.OFFSET_ADC_UOUT];
            Assert.Equal(36, record.Length);
            Assert.Equal(1234, record[(int)OffsetAddressHM.ADC_Hall]);

            // With a blank Offset in place, ModuleChanged makes the module read the record back
            // from the stored registers, since that read starts at the same address.
            mm.Offset = new OffsetHM();
            km.ModuleChanged();
            Assert.Equal(1234, mm.Offset.Offset_ADC_HALL);
            Assert.Equal(40000, mm.Offset.Offset_RK_I);
            Assert.Equal(0.25f, mm.Offset.Factor_RK_I);
            Assert.Equal(-1f / 1024, mm.Offset.Factor_RK_UOUT);
            Assert.False(mm.Offset.OffsetError());
        }

        [Fact]
        public void ParameterCheckFlagsOnlyTheViolatedLimits()
        {
            MainModule mm = NewMainModule(new RegisterModule());
            Parameters p = (Parameters)mm.GetParameters();
            mm.Offset = PlausibleOffset();
            p.Min_dt_us = 30;
            p.Min_dt_perChannel_us = 1;
            p.Max_dt_us = 4000;
            p.MOConnection = MessobjectConnection.Secondary;
            p.MOGraph = MessobjectGraph.Psi_I | MessobjectGraph.Phi_Theta | MessobjectGraph.B_H;
            p.MOTyp = MessobjectTyp.Toroidal;
            p.ExternalDiameter = 0.04;
            p.InternalDiameter = 0.02;
            p.Height = 0.01;
            p.WindingPrimary = 10;
            p.WindingSecondary = 10;
            p.CurrentMinimum = -2;
            p.CurrentMaximum = 2;
            p.Magnetic_dPsi_dt = 0.5;
            p.SamplingTime = 0.001;
            // A ring core of 40/20/10 with 10 windings each side, ±2 and 1 ms keeps inside every
            // limit.
            Assert.Equal(ParameterError.noError, p.CheckParameters());

            p.WindingSecondary = 0;
            p.CurrentMaximum = 20;
            // The flags combine bitwise, and only the two violated limits are set: the zero
            // secondary winding and the 20 maximum current.
            Assert.Equal(ParameterError.minWS | ParameterError.maxImax, p.CheckParameters());
            // such a set is not written to the module
            mm.bridgeManual = true;
            // With these errors WriteParameters returns false.
            Assert.False(mm.WriteParameters());
        }

        [Fact]
        public void ParameterPanelShowsALoadedSetAndGivesEditsBack()
        {
            MainModule mm = NewMainModule(new RegisterModule());
            Parameters p = (Parameters)mm.GetParameters();
            mm.Offset = PlausibleOffset();
            p.MOConnection = MessobjectConnection.Secondary;
            p.WindingPrimary = 12;
            p.WindingSecondary = 7;
            // The panel shows 1000 times these stored values: 0.05 appears as 50, and 0.0005 as
            // 0.5.
            p.ExternalDiameterValue = 0.05m;
            p.InternalDiameterValue = 0.04m;
            p.HeightValue = 0.01m;
            p.CurrentMinimumValue = -1.5m;
            p.CurrentMaximumValue = 1.5m;
            p.Magnetic_dPsi_dtValue = 0.2m;
            p.SamplingTimeValue = 0.0005m;

            // as when parameters are pasted: the ring core defaults of the radio button stay off
            ParameterPanel panel = p.parameterDialog;
            panel.DeactivateRadioButtonChange_Defaults();
            // The set is loaded into the panel while the defaults are off, so the type comes out
            // Toroidal and the secondary winding keeps 7.
            Assert.Same(panel, ((IParametersUserControl)mm).GetParametersDialog(false));
            panel.ActivateRadioButtonChangeDefaults();

            Assert.Equal(12m, Box(panel, "numericUpDownWP").Value);
            Assert.Equal(50m, Box(panel, "numericUpDownDA").Value);
            Assert.Equal(0.5m, Box(panel, "numericUpDown_dt").Value);
            Assert.Equal(1.5m, panel.numericUpDownImax.Value);
            Assert.Equal(MessobjectTyp.Toroidal, p.MOTyp);
            Assert.Equal(7u, p.WindingSecondary);

            // Text edits are written back into the parameters: 60 becomes 0.06, and a maximum of
            // 1.2 also sets the minimum to -1.2. The old value 1.5 is logged in
            // PostMeasurementParameterChange.
            Box(panel, "numericUpDownWP").Text = "15";
            Box(panel, "numericUpDownDA").Text = "60";
            panel.numericUpDownImax.Text = 1.2m.ToString();
            Parameters back = (Parameters)mm.GetParameters();
            Assert.Equal(15u, back.WindingPrimary);
            Assert.Equal(0.06m, back.ExternalDiameterValue);
            Assert.Equal(1.2m, back.CurrentMaximumValue);
            Assert.Equal(-1.2m, back.CurrentMinimumValue);
            Assert.Contains("I_max:" + 1.5m, back.PostMeasurementParameterChange);
        }

        private static NumericTextBox Box(Control panel, string name)
        {
            // Searches the nested controls too and takes the first match; it fails if no control
            // has that name.
            return (NumericTextBox)panel.Controls.Find(name, true)[0];
        }
    }
}
