// Stand-in for the measuring module (main module, type 2) of the MagHyst device, "U=24V, I=10A" board
// (part of the device stand-in under stubs/Device). It answers at the start addresses of part 005's
// MemoryAddressHM: limits and channels, the offset record, parameter sets, mode, sampling interval,
// bridge balancing and the offset calibrations, the curve select and the sample window. A start computes
// the samples of the programmed curves from the coil on its output (Coil) and reports the measurement ready.
using System;
using System.Collections.Generic;

namespace MagHystDevice
{
    public class MeasuringModule : Module
    {
        public const ushort BridgeBalancingReady = 103;
        private const ushort HallAdc = 101, Mode = 108, Channels = 113, OffsetRecord = 1001, ParameterSet = 1005,
            Points = 1006, BridgeBalancing = 1008, TimeStep = 1020, MaxPoints = 1050, CurveSelect = 107,
            ReadAddress = 200, Window = 10000;
        /// <summary>Reading OFF_ADC_S8, OFF_ADC_S2, OFF_DAC_C, OFF_DAC_C_S2, OFF_DAC_A (130..134) runs that
        /// calibration; it ends with the event E_OFFSET_ADC_READY, _ADC_S2_, _U_, _DAC_C_S2_, _I_READY.</summary>
        private static readonly ushort[] CalibrationEvents = { 101, 102, 104, 105, 106 };
        /// <summary>Zero levels of the ADC inputs 0..4 against mid-scale (the record's offsets): an offset run finds them.</summary>
        private static readonly int[] ZeroShift = { 12, -6, 4, -8, 5 };
        /// <summary>Divider R9/R10 of the board's bridge amplifier.</summary>
        private const double Divider = 10;

        private readonly SortedDictionary<ushort, ushort[]> sets = new SortedDictionary<ushort, ushort[]>();
        private readonly List<ushort> sram = new List<ushort>();
        private readonly List<int> curveStart = new List<int>();
        private readonly List<int> curvePoints = new List<int>();
        private readonly Coil coil = new Coil();
        private int selectedCurve;
        private uint pointer;

        public MeasuringModule(uint serial, ushort channel, string description)
            : base(serial, 2, channel, "Mainmodule", "V2.1", "V1.8", description)
        {
            Registers[Channels] = new ushort[] { 1, 1, 1, 1, 1, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 0 };
            Registers[115] = new ushort[] { 30 };
            Registers[116] = new ushort[] { 1 };
            Registers[117] = new ushort[] { 4000 };
            // offsets at mid-scale; factors: U_out 65.11 V, U_sek 10.24 V, U_prim 32.768 V, I 10 A, Hall 0.6 V
            // full scale, DAC output U_out -24 V (code 0 is the highest voltage), U_sek and I +-10.
            ushort[] record = new ushort[36];
            for (int i = 0; i < 14; i++)
                record[i] = 32768;
            float[] factors = { 65.11f / 65536, 10.24f / 32768, 0.001f, 10f / 32768, 0.6f / 32768, 5f / 65535, 5f / 65535,
                -24f / 32768, 10f / 32768, 10f / 32768, 10f / 32768 };
            for (int i = 0; i < factors.Length; i++)
                Array.Copy(Words(BitConverter.ToUInt32(BitConverter.GetBytes(factors[i]), 0)), 0, record, 14 + 2 * i, 2);
            Registers[OffsetRecord] = record;
        }

        public override ushort[] Read(ushort start, ushort count)
        {
            if (start >= Window)
            {
                ushort[] words = new ushort[count];
                for (int k = 0; k < count; k++)
                {
                    long at = pointer + (start - Window) + k;
                    words[k] = at < sram.Count ? sram[(int)at] : (ushort)0;
                }
                return words;
            }
            if (start >= 130 && start <= 134)
                Master.QueueEvent(Channel, CalibrationEvents[start - 130]);
            switch (start)
            {
                case HallAdc: return Fit(new[] { Adc(4, 0) }, count);
                case ReadAddress: return Fit(Words(pointer), count);
                case Points: return Fit(Words(selectedCurve < curvePoints.Count ? (uint)curvePoints[selectedCurve] : 0), count);
            }
            return base.Read(start, count);
        }

        public override void Write(ushort start, ushort[] data)
        {
            switch (start)
            {
                case ParameterSet:
                    // a set with curve number 0 begins a new program
                    if (data.Length < 27)
                        throw new ModbusException(3);
                    if (data[0] == 0)
                        sets.Clear();
                    sets[data[0]] = data;
                    return;
                case CurveSelect:
                    // written with one register or as an int (two); the curve is the low word
                    selectedCurve = data[0];
                    pointer = selectedCurve < curveStart.Count ? (uint)curveStart[selectedCurve] : 0;
                    return;
                case ReadAddress:
                    pointer = data.Length > 1 ? (uint)data[1] << 16 | data[0] : data[0];
                    return;
                case BridgeBalancing:
                    // the DAC code at which the bridge of measuring resistor (times the divider) and
                    // measuring resistor plus coil is balanced
                    Registers[BridgeBalancing] = new[] { (ushort)Math.Round(65536 * MeasuringResistor * Divider / (MeasuringResistor + Coil.R)) };
                    Master.QueueEvent(Channel, BridgeBalancingReady);
                    return;
                case 1016:
                case 1017:
                    Registers[OffsetRecord][start - 1016 + 2] = data[0];
                    break;
            }
            base.Write(start, data);
        }

        public override void StartMeasurement()
        {
            sram.Clear();
            curveStart.Clear();
            curvePoints.Clear();
            coil.Reset();
            ushort[] mode = Read(Mode, 1);
            double dt = Math.Max(1, (int)Read(TimeStep, 1)[0]) * 1e-6;
            if (mode[0] == 1 && sets.Count >= 3)
                MeasureHysteresis(dt);
            else
                foreach (ushort[] set in sets.Values)
                    MeasureCurve(set, dt);
            Master.QueueEvent(Channel, CouplingModule.MeasurementReady);
        }

        /// <summary>
        /// Hysteresis run (mode 1), curves 0 (initial curve to Imax), 1 (down to Imin) and 2 (up to Imax):
        /// the flux changes at the dPsi/dt set in word 4 until the target current of word 6 is reached.
        /// </summary>
        private void MeasureHysteresis(double dt)
        {
            ushort[] up = sets[0], down = sets[1];
            double iMax = Math.Max(Math.Abs(SetCurrent(up)), Math.Abs(SetCurrent(down)));
            if (iMax <= 0)
                iMax = 1;
            double psiMax = Coil.Flux(iMax), ic = iMax / 10;
            double dPsi = Math.Abs(dPsiDt(up));
            if (dPsi == 0)
                dPsi = 1;
            uint maxPoints = ToUInt32(Read(MaxPoints, 2));
            double limit = Math.Min(20000, maxPoints > 0 ? maxPoints / 2.5 : 20000);
            int n = (int)Math.Max(10, Math.Min(limit, Math.Round(2 * psiMax / (dPsi * dt))));
            double step = 2 * psiMax / n;
            ushort[][] curves = { up, down, sets[2] };
            for (int c = 0; c < 3; c++)
            {
                int points = c == 0 ? n / 2 : n;
                double sign = c == 1 ? -1 : 1, start = c == 0 ? 0 : -sign * psiMax;
                BeginCurve(points);
                for (int k = 0; k < points; k++)
                {
                    double psi = start + sign * step * (c == 0 ? k : k + 1);
                    double i = c == 0 ? Coil.I(psi) : Coil.LoopCurrent(psi, psiMax, ic, c == 2);
                    double u = sign * step / dt;
                    Sample(curves[c], (Coil.R + MeasuringResistor) * i + u, u, i, psi);
                }
            }
        }

        /// <summary>Time run (mode 2): one curve of word 25/26 points at the voltage (word 1 = 0) or current (3) of word 4.</summary>
        private void MeasureCurve(ushort[] set, double dt)
        {
            int points = (int)Math.Min(1 << 20, ToUInt32(new[] { set[25], set[26] }));
            BeginCurve(points);
            bool current = set[1] == 3;
            double value = current ? (set[4] - RecordWord(13)) * RecordFloat(34) : (set[4] - RecordWord(9)) * RecordFloat(28);
            for (int k = 0; k < points; k++)
            {
                double i = coil.Current, psi = coil.Psi;
                double induced = current ? coil.ApplyCurrent(value, dt) : coil.ApplyVoltage(value, MeasuringResistor, dt);
                if (current)
                    i = coil.Current;
                Sample(set, current ? (Coil.R + MeasuringResistor) * i + induced : value, induced, i, psi);
            }
        }

        private void BeginCurve(int points)
        {
            curveStart.Add(sram.Count);
            curvePoints.Add(points);
        }

        /// <summary>One time step of the channels enabled in words 9..24, in the order 0, 1, 2, 3, 4, 8..14.</summary>
        private void Sample(ushort[] set, double uOut, double induced, double current, double psi)
        {
            double gain = 65536.0 / Math.Max((ushort)1, set[2]);
            double[] values = { uOut / RecordFloat(14), induced / RecordFloat(16), induced / RecordFloat(18),
                current * gain / RecordFloat(20), 0.3 * psi / Coil.PsiS / RecordFloat(22) };
            for (int ch = 0; ch < 15; ch++)
                if (set[9 + ch] != 0 && (ch < 5 || ch >= 8))
                    sram.Add(ch < 5 ? Adc(ch, values[ch]) : (ushort)32768);
        }

        private ushort Adc(int channel, double counts)
        {
            return (ushort)Math.Max(0, Math.Min(65535, Math.Round(32768 + ZeroShift[channel] + counts)));
        }

        /// <summary>Target current of a hysteresis set: ADC code (word 6) at the gain code of word 2.</summary>
        private double SetCurrent(ushort[] set)
        {
            return (set[6] - RecordWord(4)) * RecordFloat(20) * Math.Max((ushort)1, set[2]) / 65536.0;
        }

        /// <summary>dPsi/dt of a hysteresis set from DAC C (word 4): on the primary control input (word 1 = 3)
        /// through the control amplifier and the divider R9/R10 = 10, otherwise as a U_sek setpoint.</summary>
        private double dPsiDt(ushort[] set)
        {
            if (set[1] == 3)
                return (RecordWord(11) - set[4]) / 26214.4 * 11;
            return (set[4] - RecordWord(10)) * RecordFloat(30);
        }

        /// <summary>The current is measured as the voltage on this resistor: 5 V over the ADC's 65535 counts
        /// at the record's amperes per count.</summary>
        private double MeasuringResistor
        {
            get { return 5.0 / 65535 / RecordFloat(20); }
        }

        private ushort RecordWord(int index)
        {
            return Registers[OffsetRecord][index];
        }

        private float RecordFloat(int index)
        {
            ushort[] record = Registers[OffsetRecord];
            return BitConverter.ToSingle(BitConverter.GetBytes(ToUInt32(new[] { record[index], record[index + 1] })), 0);
        }

        private static uint ToUInt32(ushort[] words)
        {
            return (uint)words[1] << 16 | words[0];
        }
    }
}
