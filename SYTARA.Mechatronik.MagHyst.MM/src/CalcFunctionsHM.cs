/*
 * Converts between raw 16-bit converter counts and physical quantities for one measuring module.
 * ADC readings become output, secondary and primary voltages, Hall field values, currents and
 * temperature, and target voltages or currents become DAC settings. The constructor fixes the
 * reference voltages and resolutions and picks resistor values and limits from the module
 * description, and nothing later reassigns them. Every conversion reads the calibration in Offset
 * at call time, so assigning a new Offset changes all later results. Current-range methods treat
 * the amplifier gain as G = dac_Res / DAC_A_Value and use CalcOffset to interpolate offsets for
 * that gain.
 */
using System;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.MagHyst.MM
{
    public class CalcFunctionsHM
    {
        /// <summary>
        /// Full-scale count. Dividing it by a DAC_A count gives the current amplifier gain used
        /// throughout, e.g. 65536 / 16384 = 4.
        /// </summary>
        private uint dac_Res;
        /// <summary>
        /// CalcDAC_C_Value spreads dac_Res counts over this many volts, which gives 13107.2 counts
        /// per volt.
        /// </summary>
        private double vRef5;
        private double vRefp2_5;
        /// <summary>
        /// Hall sensitivity in volts per tesla. CalcADC_HallB divides by it, so 0.1 V gives 5 mT.
        /// </summary>
        private double hall_V_per_T = 20;
        /// <summary>
        /// CalcADC_HallH divides a flux density in tesla by this constant to get field strength in
        /// A/m.
        /// </summary>
        private const double hall_u0 = 1.2566370614359173E-06;
        private double r1_LE;
        private double r2_LE;
        private double r9_LE;
        private double r10_LE;
        private uint sizeSRAM;
        private uint adc_Res;
        private double i_max_RM1;
        private double i_max_RM1_2;
        private double u_max;
        private double rm1;
        private double rm2;
        private double r_src;

        /// <summary>
        /// Volts per ADC count: 5 / 65535 ≈ 76.3 µV. Used by CalcADC_Voltage and CalcCurrent.
        /// </summary>
        private double adc_V_per_Bit;
        /// <summary>
        /// Calibration factors and offsets read by every conversion method. It can be replaced
        /// through the Offset property.
        /// </summary>
        private OffsetHM offset = new OffsetHM();
        /// <summary>
        /// Supplies the localized messages for the exceptions thrown by CalcDAC_A_Value and
        /// CalcDAC_C_Value.
        /// </summary>
        private myString Localtext = new myString();
        /// <summary>
        /// Only ModuleDescription is read from version, and each branch compares it by exact,
        /// case-sensitive equality. A description that matches no branch leaves the resistor
        /// values, current limits and u_max at 0. The reference voltages, resolutions, SRAM size
        /// and r1/r2 set before the chain still apply in that case.
        /// </summary>
        public CalcFunctionsHM(ModuleParam version)
        {
            this.dac_Res = 65536;
            this.adc_Res = 65535;
            this.vRef5 = 5.0;
            this.vRefp2_5 = 2.5;
            this.sizeSRAM = 262144;     //SRAM 256 KiByte
            this.r1_LE = 5100;
            this.r2_LE = 5100;
            // Derived from the values just assigned, so it must stay after vRef5 and adc_Res are
            // set.
            this.adc_V_per_Bit = this.vRef5 / this.adc_Res;

            // The branches differ only in their constants. Each one sets the same eight fields:
            // r9_LE, r10_LE, rm1, rm2, r_src, i_max_RM1, i_max_RM1_2 and u_max.
            if (version.ModuleDescription == "U=24V, I=10A")
            {
                //Version 2.0.1.2
                //R1 5k1
                //R2 5k1
                //R9  = 10 k
                //R10 = 1 k
                //RM1 = 0.2 Ohm
                //RM2 = 1.8 Ohm
                //R_Src = 1.7 Ohm
                // Sicherungstyp MDA 1.25 Tia 6.3x32, 250V
                // Ströme über 1,25 A sind nicht möglich wegen zu hoher Leistung am Nebenwiderstand
                // Sicherungstyp SIBA 20 499 05.16 6.3x32 mm medium acting fuse type 10A, 500V
                //obwobl U_max >17 V noch einzuhalten ist, wurde erhöht, da mit 24V Spannungen größer 17 V erzeugt werden können
                // bei 1 T, ursprünglich u_max = 12; erhöht auf 22 bei Transformator R1c3d3cR1 1.31T
                //Formel:
                //Strom_rk1 = Factor * (5k1 * VRefp2_5 / 5k1 - Usek_physikalisch * (5k1+5k1)/5k1)/5k1
                //Strom_rk1 = Factor * (VRefp2_5 - Usek_physikalisch * 2) / 5k1
                //max.physikalisch Strom_rk1 = Factor * (VRefp2_5 - (-5)*2) / 5k1
                r9_LE = 10000;
                r10_LE = 1000;
                rm1 = 0.2;
                rm2 = 1.8;
                r_src = 1.7;
                i_max_RM1 = 10;
                i_max_RM1_2 = 1.2; // 1.2 is current while using only RM1
                u_max = 22; //24 soll erreicht werden können
            }
            else
                if (version.ModuleDescription == "U=5V, I=1A")
                {
                    //Version b
                    //R1 5k1
                    //R2 5k1
                    //R9  = 10 k
                    //R10 = 1 k
                    //RM1 = 0.2 Ohm
                    //RM2 = 1.8 Ohm
                    //R_Src = 1.7 Ohm
                    // Sicherungstyp MDA 1.25 Tia 6.3x32, 250V
                    // Ströme über 1,25 A sind nicht möglich wegen zu hoher Leistung am Nebenwiderstand
                    // Sicherungstyp SIBA 20 499 05.16 6.3x32 mm medium acting fuse type 10A, 500V
                    //obwobl U_max >17 V noch einzuhalten ist, wurde erhöht, da mit 24V Spannungen größer 17 V erzeugt werden können
                    // bei 1 T, ursprünglich u_max = 12; erhöht auf 22 bei Transformator R1c3d3cR1 1.31T
                    //Formel:
                    //Strom_rk1 = Factor * (5k1 * VRefp2_5 / 5k1 - Usek_physikalisch * (5k1+5k1)/5k1)/5k1
                    //Strom_rk1 = Factor * (VRefp2_5 - Usek_physikalisch * 2) / 5k1
                    //max.physikalisch Strom_rk1 = Factor * (VRefp2_5 - (-5)*2) / 5k1
                    r9_LE = 10000;
                    r10_LE = 1000;
                    rm1 = 0.2;
                    rm2 = 1.8;
                    r_src = 1.7;
                    i_max_RM1 = 1.44;
                    i_max_RM1_2 = 1.44;

                    u_max = 22; //24 soll erreicht werden können
                }
            else
                    if (version.ModuleDescription == "U=30V, I=0.1A")
                    {
                        //Version e
                        //RM1: 20 Ohm
                        //RM2: 20 Ohm
                        //r_src: 20 Ohm
                        //Imax: 0.1 A
                        r9_LE = 10000;
                        r10_LE = 1000;
                        rm1 = 20;
                        rm2 = 20;
                        r_src = 20;
                        i_max_RM1 = 0.12;
                        i_max_RM1_2 = 0.12;
                        u_max = 30;
                    }
            else
                        if (version.ModuleDescription == "U=100V, I=1A")
                        {
                            //Version f
                            r9_LE = 100000;
                            r10_LE = 3000;
                            rm1 = 2;
                            rm2 = 0;
                            r_src = 1.5;
                            i_max_RM1 = 1.0;
                            i_max_RM1_2 = 1.0;
                            u_max = 160;
                        }
            else
                            if (version.ModuleDescription == "U=150V, I=1A")
                            {
                                //Version g
                                r9_LE = 100000;
                                r10_LE = 3000;
                                rm1 = 0.2;
                                rm2 = 1.8;
                                r_src = 6.5;
                                i_max_RM1 = 1.0;
                                i_max_RM1_2 = 1.0;
                                u_max = 154;
                            }
            else
                                if (version.ModuleDescription == "U=80V, I=2A")
                                {
                                    //Version f
                                    //    entsprechend
                                    //    R1a = 2 Ohm
                                    //    R1b = 0
                                    //    r_src = 2.5
                                    r9_LE = 101000;
                                    r10_LE = 3000;
                                    rm1 = 0.2;
                                    rm2 = 1.8;
                                    r_src = 2.5;
                                    i_max_RM1 = 2.5;
                                    i_max_RM1_2 = 1.5;
                                    u_max = 80;
                                }
            else
                                    if (version.ModuleDescription == "U=48V, I=1.5A")
                                    {
                                        //Version f
                                        //R1a = 1.6 Ohm
                                        //R1b = 1
                                        //r_src = 2.0
                                        r9_LE = 100000;
                                        r10_LE = 3000;
                                        rm1 = 0.2;
                                        rm2 = 1.8;
                                        r_src = 2.0;
                                        i_max_RM1 = 1.6;
                                        i_max_RM1_2 = 1.0;
                                        u_max = 60;
                                    }
            else
                                        if (version.ModuleDescription == "U=12V, I=15A")
                                        {
                                            //Version U=12V I=15A
                                            //RM1: 0.05 Ohm
                                            //RM2: 0.05 Ohm
                                            //r_src: 1.3 Ohm
                                            //Imax: 25 A RM1; 20 A RM1|| RM2
                                            r9_LE = 10000;
                                            r10_LE = 1500;
                                            rm1 = 0.05;
                                            rm2 = 0.05;
                                            r_src = 1.3;
                                            i_max_RM1 = 25;
                                            i_max_RM1_2 = 19.9999;
                                            u_max = 28;
                                        }
            else
                                            if (version.ModuleDescription == "U=24V, I=15A")
                                            {
                                                //Version U=24V,I=+/-15A
                                                //RM1: 0.1 Ohm
                                                //RM2:1.8 Ohm
                                                //r_src: 1.7 Ohm
                                                //Imax: 15 A
                                                r9_LE = 10000;
                                                r10_LE = 1000;
                                                rm1 = 0.1;
                                                rm2 = 1.8;
                                                r_src = 1.7;
                                                i_max_RM1 = 15;
                                                i_max_RM1_2 = 1.2;
                                                u_max = 27.7;
                                            }
                                                else
                                                    if (version.ModuleDescription == "U=24V, I=1A")
                                                    {
                                                        /* U=24V, I=1A
                                                        r9 = 10 kOhm
                                                        r10 = 1 kOhm
                                                        rm1 = 2 Ohm
                                                        rm2 = 0 Ohm
                                                        r_src = 1.7 Ohm für rm1
                                                        r_src = 1.7 Ohm für RM1+RM2
                                                        Imax = 1 A
                                                         */

                                                        r9_LE = 10000;
                                                        r10_LE = 1000;
                                                        rm1 = 2;
                                                        rm2 = 0;
                                                        r_src = 1.7;

                                                        i_max_RM1 = 1;
                                                        i_max_RM1_2 = 1;

                                                        u_max = 22; //24 soll erreicht werden können
                                                    }
            else
                                                        if (version.ModuleDescription == "U=48V, I=3A")
                                                        {
                                                            //Version h
                                                            //R1a = 3.2 Ohm
                                                            //R1b = 1
                                                            //r_src = 2.0
                                                            r9_LE = 100000;
                                                            r10_LE = 3000;
                                                            rm1 = 0.2;
                                                            rm2 = 1.8;
                                                            r_src = 2.0;
                                                            i_max_RM1 = 3.2;
                                                            i_max_RM1_2 = 1.0;
                                                            u_max = 52;
                                                        }
        }

        public double VRefp2_5
        {
            get { return vRefp2_5; }
        }
        public uint DAC_Res
        {
            get { return dac_Res; }
        }
        public double VRef5
        {
            get { return vRef5; }
        }
        public double R1_LE
        {
            get { return r1_LE; }
        }
        public double R2_LE
        {
            get { return r2_LE; }
        }
        public double R9_LE
        {
            get { return r9_LE; }
        }
        public double R10_LE
        {
            get { return r10_LE; }
        }
        public uint SizeSRAM
        {
            get { return sizeSRAM; }
        }
        public uint ADC_Res
        {
            get { return adc_Res; }
        }
        public double I_max_RM1
        {
            get { return i_max_RM1; }
        }
        public double I_max_RM1_2
        {
            get { return i_max_RM1_2; }
        }
        public double U_max
        {
            get { return u_max; }
        }
        public double RM1
        {
            get { return rm1; }
        }
        public double RM2
        {
            get { return rm2; }
        }
        public double R_Src
        {
            get { return r_src; }
        }
        public double ADC_V_per_Bit
        {
            get { return adc_V_per_Bit; }
        }

        #region Offset
        /// <summary>
        /// Assigning a new value changes the calibration used by every later conversion on this
        /// instance.
        /// </summary>
        public OffsetHM Offset
        {
            get { return offset; }
            set { offset = value; }
        }
        #endregion

        #region ADC functions
        /// <summary>
        /// Removes the stored UOUT zero offset and scales by its factor. For example, offset 32768,
        /// factor 0.001 and reading 33768 give 1.0.
        /// </summary>
        public double CalcADC_UOUT(ushort ADC_Value)
        {
            return ((double)(ADC_Value - offset.Offset_ADC_UOUT) * offset.Factor_ADC_UOUT); // 65.11 V/65536
        }
        // for testing purposes we calculate results with custom value of ADC_UOUT (ADC_UOUT isn't mixed with other Values)
        public double CalcADC_UOUT(ushort ADC_Value, double offsetADC_UOUT)
        {
            return ((ADC_Value - offsetADC_UOUT) * offset.Factor_ADC_UOUT); // 65.11 V/65536
        }
        /// <summary>
        /// Secondary-voltage reading, converted like CalcADC_UOUT but with the USEK offset and
        /// factor.
        /// </summary>
        public double CalcADC_USEK(ushort ADC_Value)
        {
            return ((double)(ADC_Value - offset.Offset_ADC_USEK) * offset.Factor_ADC_USEK); // 10.24 V/32768
        }
        // for testing purposes we calculate results with custom value of ADC_USEK ( ADC_USEK isn't mixed with other Values)
        public double CalcADC_USEK(ushort ADC_Value, double customOffsetValue)
        {
            return ((ADC_Value - customOffsetValue) * offset.Factor_ADC_USEK); // 10.24 V/32768
        }
        /// <summary>
        /// The primary-voltage zero point depends on the bridge-balancing DAC setting. CalcOffset
        /// therefore interpolates it between the UPRIM V1 and V256 calibration points before
        /// scaling.
        /// </summary>
        public double CalcADC_UPRIM(ushort ADC_Value, ushort DAC_bridge_balancing)
        {
            return ((double)(ADC_Value - CalcOffset(Offset.Offset_ADC_UPRIM_V1, Offset.Offset_ADC_UPRIM_V256, DAC_bridge_balancing)) * Offset.Factor_ADC_UPRIM);
        }
        // for testing purposes we calculate results with custom value of ADC_UPRIM (ADC_UPRIM isn't mixed with other Values)
        public double CalcADC_UPRIM(ushort ADC_Value, double offsetUprim)
        {
            return ((ADC_Value - offsetUprim) * Offset.Factor_ADC_UPRIM); // 32.768 V/32768
        }
        /// <summary>
        /// Hall sensor voltage after removing the Hall offset. CalcADC_HallB and CalcADC_HallH
        /// build on this value.
        /// </summary>
        public double CalcADC_HallVoltage(ushort ADC_Value)
        {
            return ((double)(ADC_Value - offset.Offset_ADC_HALL) * offset.Factor_ADC_HALL); // 0.6 V/32768
        }
        public double CalcADC_HallB(ushort ADC_Value)
        {
            return (CalcADC_HallVoltage(ADC_Value) / hall_V_per_T); // 0.6 V/20 mV/T /32768 = 30mT/65536
        }

        /// <summary>
        /// Divides the flux density by hall_u0, so 5 mT gives about 3979 A/m.
        /// </summary>
        public double CalcADC_HallH(ushort ADC_Value)
        {
            return (CalcADC_HallB(ADC_Value) / hall_u0); //30 mT/1,2566e-6 = 23873 A/m
        }
        /// <summary>
        /// Counts are taken relative to offsetValue with the sign reversed, so readings above the
        /// offset give negative volts. For example, offset 40000 and reading 26893 give 13107 ×
        /// 76.3 µV ≈ 1.0 V.
        /// </summary>
        public double CalcADC_Voltage(ushort ADC_Value, double offsetValue)
        {
            return (offsetValue - ADC_Value) * this.adc_V_per_Bit;
        }
        /// <summary>
        /// Subtracts the gain-dependent offset from CalcOffset, scales by Factor_ADC_I and divides
        /// by G = dac_Res / DAC_A_Value. Example: DAC_A_Value 16384 gives G = 4; a reading 2000
        /// counts above the offset with factor 0.001 then gives 0.5.
        /// </summary>
        public double CalcADC_I(ushort DAC_A_Value, ushort ADC_Value)
        {
            return (offset.Factor_ADC_I * ((double)ADC_Value - CalcOffset(offset.Offset_ADC_I_V1, offset.Offset_ADC_I_V256, DAC_A_Value)) / (dac_Res / (double)DAC_A_Value));
        }
        /// <summary>
        /// Like CalcADC_I, but the caller's offset is applied unchanged at every gain instead of
        /// being interpolated.
        /// </summary>
        public double CalcADC_I(ushort DAC_A_Value, ushort ADC_Value, double offsetADC_I)
        {
            return (offset.Factor_ADC_I * (ADC_Value - offsetADC_I) / (dac_Res / (double)DAC_A_Value));
        }
        /// <summary>
        /// Inverse of CalcADC_I. It multiplies the current by G, divides by the factor, adds the
        /// interpolated offset, rounds to the nearest count and clamps to 0..65535. For example,
        /// 0.5 at G = 4 with factor 0.001 lands 2000 counts above the offset.
        /// </summary>
        public ushort CalcI_ADC(ushort DAC_A_Value, double Current)
        {
            long h = (long)System.Math.Round(Current * ((double)dac_Res / DAC_A_Value) / offset.Factor_ADC_I + CalcOffset(offset.Offset_ADC_I_V1, offset.Offset_ADC_I_V256, DAC_A_Value));

            // Holding the result in a long lets out-of-range values be clamped here; a direct cast
            // to ushort would wrap them.
            if (h > ushort.MaxValue)
                return ushort.MaxValue;
            else
                if (h < 0)
                return 0;

            return (ushort)h;
        }

        /// <summary>
        /// Converts imax to counts with Factor_ADC_I, enlarges that by 1/0.8 = 1.25 and adds only
        /// Offset_ADC_I_V1. The result is clamped to 0..65535 and truncated. Example: imax 1.6 with
        /// factor 0.001 gives 2000 counts above V1.
        /// </summary>
        public ushort test(double imax)
        {
            decimal max = (decimal)((imax / offset.Factor_ADC_I / 0.8) + offset.Offset_ADC_I_V1);
            if (max > ushort.MaxValue)
                return ushort.MaxValue;
            else
                if (max < 0)
                return 0;
            else
                return (ushort)max;
        }
        #endregion

        #region Temperature
        /// <summary>
        /// Solves U = 5 V × R / (R + 2700) for R, with U taken from the GND-offset voltage. For
        /// example, 1.35 V gives about 999 Ω. U = 5 V divides by zero and yields infinity, and U =
        /// 0 yields 0.
        /// </summary>
        public double CalcADC_TemperatureResistor(ushort ADC_Value)
        {
            double ADC_U_GND = CalcADC_Voltage(ADC_Value, offset.Offset_ADC_GND);
            return (2700 / ((vRef5 / (ADC_U_GND)) - 1));
        }
        /// <summary>
        /// Maps resistance linearly to temperature: 1000 Ω gives 25, and each further 7.9 Ω adds
        /// one degree, so 1079 Ω gives 35.
        /// </summary>
        public double CalcADC_Temperature(ushort ADC_Value)
        {
            return (((CalcADC_TemperatureResistor(ADC_Value) / 1000) - 1) / 0.0079 + 25);
        }
        #endregion


        //DAC functions
        public double CalcDAC_UOUT(ushort DAC_Value)
        {
            // Converts a DAC setting back to output voltage using the stored RK UOUT offset and
            // factor.
            return ((DAC_Value - offset.Offset_RK_UOUT) * offset.Factor_RK_UOUT);
        }
        /// <summary>
        /// Inverse of CalcDAC_UOUT. The result is clamped to 0..65535 and truncated toward zero
        /// rather than rounded, so 1234.9 becomes 1234.
        /// </summary>
        public ushort CalcUOUT_DAC(double uout_Value)
        {
            double max = uout_Value / offset.Factor_RK_UOUT + (double)offset.Offset_RK_UOUT;
            if (max > ushort.MaxValue)
                return ushort.MaxValue;
            else
                if (max < 0)
                return 0;
            else
                return (ushort)max;
        }
        public double CalcDAC_USEK(ushort DAC_Value)
        {
            // Converts a DAC setting to secondary voltage using the RK USEK offset and factor.
            return ((DAC_Value - offset.Offset_RK_USEK) * offset.Factor_RK_USEK);
        }
        /// <summary>
        /// Inverse of CalcDAC_USEK, clamped and truncated in the same way as CalcUOUT_DAC.
        /// </summary>
        public ushort CalcUSEK_DAC(double usek_Value)
        {
            double max = usek_Value / offset.Factor_RK_USEK + (double)offset.Offset_RK_USEK;
            if (max > ushort.MaxValue)
                return ushort.MaxValue;
            else
                if (max < 0)
                return 0;
            else
                return (ushort)max;
        }
        public double CalcDAC_I(ushort DAC_Value)
        {
            // Converts a DAC setting to current using the RK current offset and factor.
            return ((DAC_Value - offset.Offset_RK_I) * offset.Factor_RK_I);
        }
        /// <summary>
        /// Inverse of CalcDAC_I, clamped and truncated in the same way as CalcUOUT_DAC.
        /// </summary>
        public ushort CalcI_DAC(double i_Value)
        {
            double max = i_Value / offset.Factor_RK_I + (double)offset.Offset_RK_I;
            if (max > ushort.MaxValue)
                return ushort.MaxValue;
            else
                if (max < 0)
                return 0;
            else
                return (ushort)max;
        }
        /// <summary>
        /// Interpolates an offset linearly in the gain G = dac_Res / Value. The expression equals
        /// Offset_V1 + (Offset_V256 − Offset_V1)·(G − 1)/255, so G = 1 gives V1 and Value 256 (G =
        /// 256) gives V256. Example: V1 32768, V256 33023 and Value 1024 (G = 64) give 32768 +
        /// 255·63/255 = 32831. The ushort difference is computed as an int, so V256 above V1 works.
        /// The result is rounded and clamped to 0..65535.
        /// </summary>
        public ushort CalcOffset(ushort Offset_V1, ushort Offset_V256, ushort Value)
        {
            long ergebnis = (long)System.Math.Round(-((double)(Offset_V1 - Offset_V256) / 255 * dac_Res / Value) + ((double)(Offset_V1 - Offset_V256) * 256 / 255) + Offset_V256);

            if (ergebnis < 0)
                return 0;
            else
                if (ergebnis > ushort.MaxValue)
                return ushort.MaxValue;

            return (ushort)ergebnis;
        }
        /// <summary>
        /// Returns G = dac_Res / DAC_A_Value. The largest setting, 65535, gives the smallest gain,
        /// just above 1.
        /// </summary>
        public double CalcCurrentAmp(ushort DAC_A_Value)
        {
            return (dac_Res / (double)DAC_A_Value);
        }
        /// <summary>
        /// Converts the reading to volts with adc_V_per_Bit and divides by rm·G, i.e. Ohm's law
        /// across rm at gain G. The offset here is V1 + V256/256·(G − 1), not the CalcOffset
        /// interpolation. The sign is reversed, so readings below that offset give positive
        /// current. Example: G = 4 and rm 0.2 with a reading 6554 counts below the offset give 0.5
        /// V / 0.8 = 0.625.
        /// </summary>
        public double CalcCurrent(ushort DAC_A_Value, ushort ADC_Value, double rm)
        {
            return -(ADC_Value - offset.Offset_ADC_I_V1 - (offset.Offset_ADC_I_V256 / 256.0 * ((double)dac_Res / DAC_A_Value - 1))) * adc_V_per_Bit / (rm * dac_Res / DAC_A_Value);
        }
        /// <summary>
        /// Inverse of CalcCurrentAmp: it rounds dac_Res / CurrentAmp with decimal.Round, which
        /// rounds midpoints to even, so 4 gives 16384. A gain below the one reached at 65535 (about
        /// 1.0000153) throws, because 65536 or more would not fit. Very large gains round down to
        /// 0.
        /// </summary>
        public ushort CalcDAC_A_Value(double CurrentAmp)
        {
            if (CurrentAmp < CalcCurrentAmp(65535))
            {
                throw new System.Exception(Localtext.getLocalString("String1"));
            }

            return (ushort)decimal.Round((decimal)(dac_Res / CurrentAmp));

        }
        /// <summary>
        /// Solves CalcADC_I for the DAC setting that makes the reading equal Current, using only
        /// Offset_ADC_I_V1: 65536·Current / (Factor_ADC_I·(ADC_Value − V1)). Example: factor 0.001,
        /// a reading 2000 above V1 and Current 0.5 give 16384. The result is clamped to 0..65535
        /// and truncated.
        /// </summary>
        public ushort CalcDAC_A_Value(double Current, ushort ADC_Value)
        {
            double max = 1 / ((offset.Factor_ADC_I * ((double)ADC_Value - offset.Offset_ADC_I_V1)) / 65536 / Current);

            if (max > ushort.MaxValue)
                return ushort.MaxValue;
            else
                if (max < 0)
                return 0;
            else
                return (ushort)max;
        }
        /// <summary>
        /// calculates the DAC_C value for the given GK voltage
        /// </summary>
        public ushort CalcDAC_C_Value(double GK_Voltage, ushort offsetDAC_C)
        {
            // Passes GK_Voltage through the r1/r2 stage around vRefp2_5, scales it to 13107.2
            // counts per volt, adds offsetDAC_C and removes half scale. With r1 = r2 and offset
            // 32768, 0 V gives 32768 and the accepted range is above −1.25 V up to 1.25 V. With
            // offset 0 the range is above −2.5 V up to 0 V.
            double DAC_C_Value = (

                (this.dac_Res / vRef5) *
                (vRefp2_5 * r1_LE / r2_LE -
                GK_Voltage * (1 + r1_LE / r2_LE)) +
                offsetDAC_C - (dac_Res / 2.0)

                );

            // Settings outside 0..65535 throw with a localized message instead of being clamped as
            // in the other DAC conversions. The final cast truncates toward zero.
            if (DAC_C_Value < 0)
            {
                throw new System.Exception(Localtext.getLocalString("String2"));
            }
            else
                if (DAC_C_Value >= dac_Res)
                {

                    throw new System.Exception(Localtext.getLocalString("String3"));
                }

            return (ushort)DAC_C_Value;
        }
        /// <summary>
        /// Inverse of CalcDAC_C_Value, solved for the voltage. For example, 26214 with offset 0
        /// gives about −1.0 V. Because the forward direction truncates, a round trip can drift by
        /// up to one count, about 38 µV with r1 = r2.
        /// </summary>
        public double CalcGK_VoltageByDAC_C_Value(ushort DAC_C_Value, ushort offsetDAC_C)
        {
            return (((double)DAC_C_Value
                - (double)offsetDAC_C
                + (double)dac_Res / 2.0
                - (dac_Res / vRef5) *
                vRefp2_5 * r1_LE / r2_LE)
                / -((double)dac_Res / vRef5 *
                (1 + r1_LE / r2_LE)));
        }
    }
}
