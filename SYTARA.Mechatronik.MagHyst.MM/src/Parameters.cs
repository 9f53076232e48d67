/*
 * Keeps the settings of one magnetic hysteresis measurement and converts them to and from DAC/ADC
 * codes through calcFunctions. It checks those settings as a set of bit flags and turns raw
 * sampled data into time charts and hysteresis curves, then derives characteristic values from the
 * B-H curve. The constructor calls Initialize, which sets the defaults and builds the parameter
 * panel and the form that hosts it; the GUI then writes the properties, and CheckParameters
 * reports what is out of range. chartData is shared by every stage, and its order is fixed by
 * AddChartProperties: hysteresis charts come first, then one time chart per enabled channel. The
 * ChartDataIndexFor* helpers and AddMeasureDataStream depend on that same order. A measurement
 * must run AddChartProperties first, then AddMeasureDataStream once per segment in segment order,
 * then CalcHysteresisCharacteristic.
 */
#region Using directives

using System;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.Controls;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace SYTARA.Mechatronik.MagHyst.MM
{
	/// <summary>
	/// Serializable parameter object exposed through IParameters and IParametersUserControl; both
	/// explicit GUID members throw instead of returning a value.
	/// </summary>
	[Serializable]
	public class Parameters : IParameters, IParametersUserControl
	{
		#region initialisations

		/// <summary>
		/// Resolves the localized texts for window titles and chart labels by key.
		/// </summary>
		private myString LocalText = new myString();
		/// <summary>
		/// Persistent user settings; CalcRiByDAC_bridge_balancing and CalcDAC_bridge_balancingByRi
		/// reload it on each call and read the "InternalResistance" entry from it.
		/// </summary>
		public UserSettingsStorage userSettings;

		/// <summary>
		/// The two module references must be stored before Initialize runs, because Initialize
		/// builds calcFunctions from hm.ParamHM and hands both references to the parameter panel.
		/// </summary>
		public Parameters(MainModule HM, ICommunicationModule KM)
		{
			userSettings = new UserSettingsStorage("ELBERO", "MagHyst modular", "maghyst.user.settings");
			hm = HM;
			km = KM;
			Initialize();
		}

		private void Initialize()
		{
			// calcFunctions must exist before any conversion, offset access or
			// MeasureResistorSelection assignment, since all of them dereference it.
			calcFunctions = new CalcFunctionsHM(hm.ParamHM);
			moConnection = MessobjectConnection.Primary;
			moGraph = MessobjectGraph.Psi_I | MessobjectGraph.Phi_Theta | MessobjectGraph.B_H;
			moTyp = MessobjectTyp.Magnet;
			// Default bridge code 65533 lies inside the 256..65534 band that CheckBridgeValue
			// accepts, so a fresh object with a primary connection reports no bridge error.
			dac_bridge_balancing = 65533;

			parameterDialog = new ParameterPanel(this, hm, km);
			// CheckResistance runs while parameterForm is still null, so nothing it reaches on
			// this object may rely on the form.
			parameterDialog.CheckResistance();

			parameterForm = new Form();
			parameterForm.Text = LocalText.getLocalString("String135");
			parameterForm.AutoScroll = true;
			// The form is sized from the panel plus a fixed margin of 10 and 35 pixels; AutoScroll
			// covers a panel that later grows.
			parameterForm.Width = parameterDialog.Width + 10;
			parameterForm.Height = parameterDialog.Height + 35;
			parameterForm.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_FormClosing);
		}
		/// <summary>
		/// Handles the form closing so that the same form and panel can be shown again by
		/// ShowParameters.
		/// </summary>
		private void Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only a close started by the user is cancelled and turned into Hide; other close
			// reasons, such as application exit, let the form close for good.
			if(e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				((Form)sender).Hide();
			}
		}
		#endregion //initialisations

		#region Konvertierungen
		/// <summary>
		/// Converts the set dPsi_dt into the DAC code of the regulator set point. With a primary
		/// connection the value is first scaled by the divider R10_LE/(R10_LE+R9_LE) and offset by
		/// a value CalcOffset derives from the two UPRIM offsets and the current bridge code; for
		/// example, equal R9_LE and R10_LE halve it. Otherwise, hardware version "V1.0" converts
		/// dPsi_dt directly, and any other version multiplies it by uind2_amp_gain (default 1)
		/// first. negativeVoltage only flips the sign before conversion.
		/// </summary>
		public ushort CalcDAC_C_ValueAs_dPsi_dt(Boolean negativeVoltage)
		{
			if(MOConnection == MessobjectConnection.Primary)
			{
				if(negativeVoltage)
				{
					return calcFunctions.CalcDAC_C_Value((-dPsi_dt * calcFunctions.R10_LE) / (calcFunctions.R10_LE + calcFunctions.R9_LE), calcFunctions.CalcOffset(calcFunctions.Offset.Offset_RK_UPRIM_V1, calcFunctions.Offset.Offset_RK_UPRIM_V256, dac_bridge_balancing));
				}
				else
				{
					return calcFunctions.CalcDAC_C_Value((dPsi_dt * calcFunctions.R10_LE) / (calcFunctions.R10_LE + calcFunctions.R9_LE), calcFunctions.CalcOffset(calcFunctions.Offset.Offset_RK_UPRIM_V1, calcFunctions.Offset.Offset_RK_UPRIM_V256, dac_bridge_balancing));
				}
			}
			// The hardware version string of module 0 selects whether the secondary amplifier gain
			// takes part in the conversion.
			if(((IModule)hm).GetVersionHardware(0) == "V1.0")
			{
				if(negativeVoltage)
				{
					return calcFunctions.CalcUSEK_DAC(-dPsi_dt);
				}
				else
				{
					return calcFunctions.CalcUSEK_DAC(dPsi_dt);
				}
			}
			else
			{
				if(negativeVoltage)
				{
					return calcFunctions.CalcUSEK_DAC(-dPsi_dt * uind2_amp_gain);
				}
				else
				{
					return calcFunctions.CalcUSEK_DAC(dPsi_dt * uind2_amp_gain);
				}
			}
		}
		/// <summary>
		/// Inverse of the primary branch above: the voltage recovered from the code is divided by
		/// R10_LE and multiplied by R10_LE+R9_LE, which undoes the divider. Any other connection
		/// returns the voltage as converted with the USEK offset.
		/// </summary>
		public double Calc_dPsi_dtbyDAC_C_Value(ushort dac_c_Value)
		{
			if(MOConnection == MessobjectConnection.Primary)
			{
				return calcFunctions.CalcGK_VoltageByDAC_C_Value(dac_c_Value, calcFunctions.CalcOffset(calcFunctions.Offset.Offset_RK_UPRIM_V1, calcFunctions.Offset.Offset_RK_UPRIM_V256, dac_bridge_balancing)) / calcFunctions.R10_LE * (calcFunctions.R10_LE + calcFunctions.R9_LE);
			}
			else
			{
				return calcFunctions.CalcGK_VoltageByDAC_C_Value(dac_c_Value, calcFunctions.Offset.Offset_RK_USEK);
			}
		}
		/// <summary>
		/// Derives the resistance from a bridge code as rm·R9_LE/R10_LE·DAC_Res/code − rm −
		/// InternalResistance/1000. This inverts CalcDAC_bridge_balancingByRi; for example rm=1,
		/// R9_LE=R10_LE and DAC_Res=65536 at code 32768 give 2−1 = 1 minus the internal term. Code
		/// 0 divides a double by zero and yields infinity rather than an exception. A missing or
		/// unparsable setting is caught: the error and the code are posted to the message service
		/// when one exists, and -1 is returned.
		/// </summary>
		public float CalcRiByDAC_bridge_balancing(ushort dac_b_Value)
		{
			userSettings.LoadData();
			try
			{
				return (float)(((rm * calcFunctions.R9_LE) / calcFunctions.R10_LE * calcFunctions.DAC_Res / (double)dac_b_Value) - rm - (Convert.ToDouble(userSettings["InternalResistance"].ToString()) / 1000));
			}
			catch(Exception e)
			{
				IMessageService Msg = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				if(Msg != null)
				{
					Msg.Add(enumMessageTypes.Error, e.Message, "", "");
					Msg.Add(enumMessageTypes.Info, "Current DAC-Value: " + dac_b_Value.ToString(), "", "");
				}
				return -1;
			}
		}
		/// <summary>
		/// Forward form of the bridge relation: code =
		/// rm/(rm+ri+InternalResistance/1000)·R9_LE/R10_LE·DAC_Res, clamped into the ushort range.
		/// For example rm=1, ri=1, internal 0, equal resistors and DAC_Res 65536 give 0.5·65536 =
		/// 32768. A missing or unparsable setting is not caught here and propagates to the caller.
		/// </summary>
		public ushort CalcDAC_bridge_balancingByRi(double ri)
		{
			userSettings.LoadData();
			double result = ((rm / (rm + ri + (Convert.ToDouble(userSettings["InternalResistance"].ToString()) / 1000))) * calcFunctions.R9_LE / calcFunctions.R10_LE) * calcFunctions.DAC_Res;
			if(result < 0)
			{
				return 0;
			}
			if(result > UInt16.MaxValue)
			{
				return UInt16.MaxValue;
			}
			return (ushort)result;
		}
		/// <summary>
		/// Number of points is the smaller of timeout/dt and 262144 shared among the enabled
		/// channels; for example a 10 s timeout at dt=1e-4 gives 100000, while 4 channels allow
		/// 65536, so 65536 is returned. With no enabled channel the integer division throws.
		/// </summary>
		public uint CalcMaxMeasurementPointsNumber(decimal TimeoutValue)
		{
			return Math.Min((uint)((double)TimeoutValue / dt), 262144u / MeasureChannelsCount);
		}
		/// <summary>
		/// Points needed to cover 5 seconds at the current sampling time, truncated; dt=0.001 gives
		/// 5000.
		/// </summary>
		public ushort CalcMinMesuremetPointIConstRise()
		{
			return (ushort)(5.0 / dt);
		}
		#endregion Konvertierungen

		#region calculations
		/// <summary>
		/// Recomputes the magnetic length and area from the entered dimensions; Manuell and Magnet
		/// keep whatever l_FE and A_FE already hold. Toroidal uses the mean circumference
		/// π·(da+di)/2 and the radial width times h; da=0.04, di=0.02, h=0.01 give l_FE≈0.0942 and
		/// A_FE=1e-4. Linear uses h as the length and the annulus π/4·(da²−di²) as the area. Sheet
		/// uses h as the length and da·di as a rectangle area.
		/// </summary>
		private void Calc_l_FE_A_FE()
		{
			if(moTyp == MessobjectTyp.Manuell)
			{
				return;
			}
			switch(moTyp)
			{
				case MessobjectTyp.Toroidal:
					l_FE = (da - (da - di) / 2) * Math.PI;
					A_FE = ((da - di) / 2) * h;
					break;
				case MessobjectTyp.Linear:
					l_FE = h;
					A_FE = ((Math.PI / 4.0) * Math.Pow(da, 2.0)) - ((Math.PI / 4.0) * Math.Pow(di, 2.0));
					break;
				case MessobjectTyp.Sheet:
					l_FE = h;
					A_FE = da * di;
					break;
				case MessobjectTyp.Magnet:
					break;
			}
		}

		/// <summary>
		/// Snaps the current limits to values the hardware can represent. It picks the current
		/// amplifier DAC code for the larger of |i_min| and |i_max| and caps the resulting gain at
		/// 256, storing it in i_amp_gain. Each limit is then turned into an ADC code and back, so
		/// i_min and i_max become quantized values. If a quantized limit exceeds the limit of the
		/// selected measuring resistor, the code is moved one step and converted again. Only the
		/// double fields change; the decimal *_value fields keep the values typed in the GUI.
		/// </summary>
		public void CalcExactValues()
		{
			ushort ADC_Value;
			double currentMax = Math.Max(Math.Abs(i_max), Math.Abs(i_min));
			ushort dac_aValue = calcFunctions.CalcDAC_A_Value(currentMax, 58981);
			// When the gain chosen for the requested current would exceed 256, the DAC code for
			// gain 256 is used instead.
			if(calcFunctions.CalcCurrentAmp(dac_aValue) > 256)
			{
				dac_aValue = calcFunctions.CalcDAC_A_Value(256.0);
			}
			i_amp_gain = calcFunctions.CalcCurrentAmp(dac_aValue);

			ADC_Value = calcFunctions.CalcI_ADC(dac_aValue, i_min);
			i_min = calcFunctions.CalcADC_I(dac_aValue, ADC_Value);
			// Each resistor selection has its own limit, and the one-step correction is applied
			// only when the quantized value passes that limit.
			if(rmSelection == MeasureResistorSelection.RM1 && i_min < -calcFunctions.I_max_RM1)
			{
				ADC_Value = --ADC_Value;
				i_min = calcFunctions.CalcADC_I(dac_aValue, ADC_Value);
			}
			if(rmSelection == MeasureResistorSelection.RM1_RM2 && i_min < -calcFunctions.I_max_RM1_2)
			{
				ADC_Value = --ADC_Value;
				i_min = calcFunctions.CalcADC_I(dac_aValue, ADC_Value);
			}
			ADC_Value = calcFunctions.CalcI_ADC(dac_aValue, i_max);
			i_max = calcFunctions.CalcADC_I(dac_aValue, ADC_Value);
			if(rmSelection == MeasureResistorSelection.RM1 && i_max > calcFunctions.I_max_RM1)
			{
				ADC_Value = ++ADC_Value;
				i_max = calcFunctions.CalcADC_I(dac_aValue, ADC_Value);
			}
			if(rmSelection == MeasureResistorSelection.RM1_RM2 && i_max > calcFunctions.I_max_RM1_2)
			{
				ADC_Value = ++ADC_Value;
				i_max = calcFunctions.CalcADC_I(dac_aValue, ADC_Value);
			}
		}
		/// <summary>
		/// Proposes a rate of change and stores it in dPsi_dt. A primary connection always gets 1
		/// and returns without requantizing the currents. With B-H enabled the formula reduces to
		/// 0.0125·ws·√A_FE; A_FE=1e-4 and ws=100 give 0.0125. The result is clamped to at most
		/// GetMax_dPsi_dt and at least 0.01, in that order, so 0.01 wins if the maximum is lower.
		/// With neither case, -1 is returned and dPsi_dt is left unchanged.
		/// </summary>
		public double CalcAuto_dPsi_dt()
		{
			if(moConnection == MessobjectConnection.Primary)
			{
				return dPsi_dt = 1;
			}
			if((moGraph & MessobjectGraph.B_H) != 0)
			{
				dPsi_dt = 2.5 * A_FE * ws / Math.Sqrt(A_FE) * 0.01 / 2;
				if(dPsi_dt > GetMax_dPsi_dt())
				{
					dPsi_dt = GetMax_dPsi_dt();
				}
				if(dPsi_dt < 0.01)
				{
					dPsi_dt = 0.01;
				}
				CalcExactValues();
				return dPsi_dt;
			}
			return -1;
		}
		/// <summary>
		/// Accepts a corrected rate and requantizes the current limits, as the automatic path does.
		/// </summary>
		public void Correction_dPsi_dt(double _dPsi_dt)
		{
			dPsi_dt = _dPsi_dt;
			CalcExactValues();
		}
		/// <summary>
		/// Largest rate reachable in both directions: the smaller magnitude of the voltages at DAC
		/// codes 0 and 65535. Secondary uses the USEK offset, and every other connection uses
		/// Offset_RK_UPRIM_V1 alone, without the bridge code.
		/// </summary>
		public double GetMax_dPsi_dt()
		{
			if(moConnection == MessobjectConnection.Secondary)
			{
				return Math.Min(Math.Abs(calcFunctions.CalcGK_VoltageByDAC_C_Value(0, calcFunctions.Offset.Offset_RK_USEK)), Math.Abs(calcFunctions.CalcGK_VoltageByDAC_C_Value(UInt16.MaxValue, calcFunctions.Offset.Offset_RK_USEK)));
			}
			else
			{
				return Math.Min(Math.Abs(calcFunctions.CalcGK_VoltageByDAC_C_Value(0, calcFunctions.Offset.Offset_RK_UPRIM_V1)), Math.Abs(calcFunctions.CalcGK_VoltageByDAC_C_Value(UInt16.MaxValue, calcFunctions.Offset.Offset_RK_UPRIM_V1)));
			}
		}
		/// <summary>
		/// Smallest usable rate: the voltages two codes above and below the offset, taking the
		/// larger magnitude of the two.
		/// </summary>
		public double GetMin_dPsi_dt()
		{
			if(moConnection == MessobjectConnection.Secondary)
			{
				return Math.Max(Math.Abs(calcFunctions.CalcGK_VoltageByDAC_C_Value((ushort)(calcFunctions.Offset.Offset_RK_USEK + 2), calcFunctions.Offset.Offset_RK_USEK)), Math.Abs(calcFunctions.CalcGK_VoltageByDAC_C_Value((ushort)(calcFunctions.Offset.Offset_RK_USEK - 2), calcFunctions.Offset.Offset_RK_USEK)));
			}
			else
			{
				return Math.Max(Math.Abs(calcFunctions.CalcGK_VoltageByDAC_C_Value((ushort)(calcFunctions.Offset.Offset_RK_UPRIM_V1 + 2), calcFunctions.Offset.Offset_RK_UPRIM_V1)), Math.Abs(calcFunctions.CalcGK_VoltageByDAC_C_Value((ushort)(calcFunctions.Offset.Offset_RK_UPRIM_V1 - 2), calcFunctions.Offset.Offset_RK_UPRIM_V1)));
			}
		}

		/// <summary>
		/// Checks the bridge code alone; only a primary connection is checked, and codes below 256
		/// or above 65534 set the matching flag, so 255 gives min_bridge and 65535 gives
		/// max_bridge.
		/// </summary>
		public ParameterError CheckBridgeValue()
		{
			ParameterError error = ParameterError.noError;
			if(MOConnection == MessobjectConnection.Primary)
			{
				if(dac_bridge_balancing < 256)
				{
					error |= ParameterError.min_bridge;
				}
				else if(dac_bridge_balancing > 65534)
				{
					error |= ParameterError.max_bridge;
				}
			}
			return error;
		}

		/// <summary>
		/// Collects every problem as OR-ed ParameterError flags instead of stopping at the first.
		/// Besides checking, it recomputes l_FE and A_FE when the geometry checks pass, and it
		/// reads the process command line on every call. Because the current, rate and timing
		/// checks run on the fields as they stand, call CalcExactValues or set dPsi_dt before
		/// checking if those values should be validated.
		/// </summary>
		public ParameterError CheckParameters()
		{
			ParameterError error = ParameterError.noError;
			// Winding counts matter only when a flux-based chart (Phi-Theta or B-H) is requested.
			if(((int)MOGraph & (int)MessobjectGraph.Phi_Theta) != 0 || ((int)MOGraph & (int)MessobjectGraph.B_H) != 0)
			{
				if(WindingPrimary == 0)
				{
					error |= ParameterError.minWP;
				}
				// A secondary winding count is required for every connection except Primary.
				if(WindingSecondary == 0 && MOConnection != MessobjectConnection.Primary)
				{
					error |= ParameterError.minWS;
				}
				if((MOGraph & MessobjectGraph.B_H) != 0)
				{
					// Every type other than Manuell, including Magnet, is checked on da, di and h
					// here, even though Calc_l_FE_A_FE leaves Magnet's values unchanged.
					if(moTyp != MessobjectTyp.Manuell)
					{
						if(da <= 0)
						{
							error |= ParameterError.minDA;
						}
						if(di < 0)
						{
							error |= ParameterError.minDI;
						}
						if(h <= 0)
						{
							error |= ParameterError.minH;
						}

						// For Sheet, da and di are two sides of a rectangle, so di must be
						// positive and no ordering applies. For the other types da must exceed di,
						// so da=di=0.02 sets DI_larger_DA.
						if(moTyp != MessobjectTyp.Sheet)
						{
							if(da <= di)
							{
								error |= ParameterError.DI_larger_DA;
							}
						}
						else if(di <= 0)
						{
							error |= ParameterError.minDI;
						}
						// error includes the earlier winding flags, so a missing winding count
						// also blocks the recomputation.
						if(error == ParameterError.noError)
						{
							Calc_l_FE_A_FE();
						}
					}
					else
					{
						// In manual mode the entered length and area are used as they are and must
						// be positive.
						if(moTyp != MessobjectTyp.Magnet && l_FE <= 0)
						{
							error |= ParameterError.minL_FE;
						}
						if(A_FE <= 0)
						{
							error |= ParameterError.minA_FE;
						}
					}
				}
			}
			// The current range must be ordered, i_max must not be negative, and both limits may
			// exceed the selected resistor limit by at most 1%; with a limit of 10, up to 10.1
			// passes.
			if(i_min >= i_max)
			{
				error |= ParameterError.minImin;
			}
			if(i_max < 0)
			{
				error |= ParameterError.minImax;
			}
			if(rmSelection == MeasureResistorSelection.RM1 && i_min < -calcFunctions.I_max_RM1 * 1.01)
			{
				error |= ParameterError.maxImin;
			}
			if(rmSelection == MeasureResistorSelection.RM1_RM2 && i_min < -calcFunctions.I_max_RM1_2 * 1.01)
			{
				error |= ParameterError.maxImin;
			}
			if(i_max <= i_min)
			{
				error |= ParameterError.minImax;
			}
			if(rmSelection == MeasureResistorSelection.RM1 && i_max > calcFunctions.I_max_RM1 * 1.01)
			{
				error |= ParameterError.maxImax;
			}
			if(rmSelection == MeasureResistorSelection.RM1_RM2 && i_max > calcFunctions.I_max_RM1_2 * 1.01)
			{
				error |= ParameterError.maxImax;
			}
			if(moConnection == MessobjectConnection.Primary)
			{
				this.Calc_dPsi_dtbyDAC_C_Value((ushort)(-2 + calcFunctions.CalcOffset(Offset.Offset_RK_UPRIM_V1, Offset.Offset_RK_UPRIM_V256, this.dac_bridge_balancing)));
				// The lower rate bound is the voltage two DAC codes below the bridge-dependent
				// offset, rounded to 5 decimals before comparing.
				if(dPsi_dt < Math.Round(Calc_dPsi_dtbyDAC_C_Value((ushort)(-2 + calcFunctions.CalcOffset(Offset.Offset_RK_UPRIM_V1, Offset.Offset_RK_UPRIM_V256, this.dac_bridge_balancing))), 5))
				{
					error |= ParameterError.min_dPsi_dt;
				}
			}
			if(moConnection == MessobjectConnection.Secondary)
			{
				// Secondary uses the fixed USEK offset instead of the bridge-dependent one.
				if(dPsi_dt < Math.Round(Calc_dPsi_dtbyDAC_C_Value((ushort)(-2 + calcFunctions.Offset.Offset_RK_USEK)), 5))
				{
					error |= ParameterError.min_dPsi_dt;
				}
			}
			// The upper rate bound is the smaller magnitude of the two DAC end codes; it is
			// enforced only when that bound is positive.
			double max = Calc_dPsi_dtbyDAC_C_Value(UInt16.MaxValue);
			double min = Calc_dPsi_dtbyDAC_C_Value(0);
			min = Math.Min(Math.Abs(max), Math.Abs(min));
			if(min > 0 && dPsi_dt > min)
			{
				error |= ParameterError.max_dPsi_dt;
			}

			// Sampling time limits in seconds: at most max_dt_us (default 4000 µs = 0.004 s), and
			// at least min_dt_us plus min_dt_perChannel_us per enabled channel. With the defaults
			// and 4 channels that is 34 µs, rounded to 8 decimals as 3.4e-5.
			if(dt > (max_dt_us / 1e+6))
			{
				error |= ParameterError.max_dt;
			}
			if(dt < Math.Round((min_dt_us / 1e+6) + ((min_dt_perChannel_us / 1e+6) * MeasureChannelsCount), 8))
			{
				error |= ParameterError.min_dt;
			}
			// A "--reslimit=N" argument replaces the lower bridge bound of 1024; the last
			// occurrence wins, and a non-numeric N makes Convert throw out of CheckParameters.
			string[] sCmdLine = System.Environment.GetCommandLineArgs();
			int iResLimit = 1024;
			foreach(string sArg in sCmdLine)
			{
				if(sArg.Length >= 11 && sArg.Substring(0, 11) == "--reslimit=")
				{
					iResLimit = Convert.ToInt32(sArg.Substring(11));
				}
			}
			// Same band as CheckBridgeValue, except that the lower bound here is the configurable
			// limit instead of 256.
			if(MOConnection == MessobjectConnection.Primary)
			{
				if(dac_bridge_balancing < iResLimit)
				{
					error |= ParameterError.min_bridge;
				}
				else if(dac_bridge_balancing > 65534)
				{
					error |= ParameterError.max_bridge;
				}
			}
			return error;
		}

		/// <summary>
		/// Makes the branches monotone in X by carrying the previous X forward wherever a point
		/// would step back. nk and gku are forced non-decreasing and gko non-increasing; for
		/// example nk X values 1,3,2,4 become 1,3,3,4. The arrays are changed in place.
		/// </summary>
		void CalcGraphConstRiseFall(ref PointF[] nk, ref PointF[] gko, ref PointF[] gku)
		{
			for(int i = 0; i < nk.Length - 1; i++)
			{
				if(nk[i + 1].X < nk[i].X)
				{
					nk[i + 1].X = nk[i].X;
				}
			}
			for(int i = 0; i < gko.Length - 1; i++)
			{
				if(gko[i + 1].X > gko[i].X)
				{
					gko[i + 1].X = gko[i].X;
				}
			}
			for(int i = 0; i < gku.Length - 1; i++)
			{
				if(gku[i + 1].X < gku[i].X)
				{
					gku[i + 1].X = gku[i].X;
				}
			}
		}
		/// <summary>
		/// Centered moving average of the X values with half width br, computed from an untouched
		/// copy so that earlier results do not feed later ones. The window shrinks symmetrically
		/// near both ends: with br=2, point 0 averages only itself and point 1 averages points
		/// 0..2. Y values are copied unchanged, and br is capped at Length−1.
		/// </summary>
		void CalcGraphAverage(ref System.Drawing.PointF[] graph, int br)
		{
			System.Drawing.PointF[] original = (System.Drawing.PointF[])graph.Clone();
			if((graph.Length - 1) < br)
			{
				br = graph.Length - 1;
			}
			int tmp_br;
			double tmp;
			for(int n = 0; n < graph.Length; n++)
			{
				graph[n].Y = original[n].Y;
				tmp_br = br;
				if((n - br) < 0)
				{
					// Messpunktanzahl zu gering
					tmp_br = n;
				}
				if((n + br) > (graph.Length - 1))
				{
					tmp_br = graph.Length - 1 - n;
				}
				tmp = 0;
				for(int i = (n - tmp_br); i <= (n + tmp_br); i++)
				{
					tmp += (double)original[i].X;
					graph[n].X = (float)(tmp / (double)((tmp_br * 2) + 1));
				}
			}


		}
		/// <summary>
		/// Position of the current time chart in chartData, following the order of
		/// AddChartProperties: one slot for each enabled hysteresis chart, then one for each
		/// enabled channel 0..2. Psi-I and B-H enabled, with channels 0 and 3 on, give 2+1 = 3. It
		/// returns -1 when channel 3 is off.
		/// </summary>
		private int ChartDataIndexForCurrent()
		{
			if(measureChannels[3] == 0)
			{
				return -1;
			}
			int dataIndex = 0;
			if((moGraph & MessobjectGraph.B_H) == MessobjectGraph.B_H)
			{
				dataIndex++;
			}
			if((moGraph & MessobjectGraph.Phi_Theta) == MessobjectGraph.Phi_Theta)
			{
				dataIndex++;
			}
			if((moGraph & MessobjectGraph.Psi_I) == MessobjectGraph.Psi_I)
			{
				dataIndex++;
			}
			for(int i = 0; i < 3; i++)
			{
				if(measureChannels[i] > 0)
				{
					dataIndex++;
				}
			}
			return dataIndex;
		}
		/// <summary>
		/// Same counting for the Hall chart, with channels 0..3 ahead of it; -1 when channel 4 is
		/// off.
		/// </summary>
		private int ChartDataIndexForHall()
		{
			if(measureChannels[4] == 0)
			{
				return -1;
			}
			int dataIndex = 0;
			if((moGraph & MessobjectGraph.B_H) == MessobjectGraph.B_H)
			{
				dataIndex++;
			}
			if((moGraph & MessobjectGraph.Phi_Theta) == MessobjectGraph.Phi_Theta)
			{
				dataIndex++;
			}
			if((moGraph & MessobjectGraph.Psi_I) == MessobjectGraph.Psi_I)
			{
				dataIndex++;
			}
			for(int i = 0; i < 4; i++)
			{
				if(measureChannels[i] > 0)
				{
					dataIndex++;
				}
			}
			return dataIndex;
		}
		/// <summary>
		/// Position of the voltage chart that is integrated into flux. Primary uses the channel 2
		/// chart, behind channels 0 and 1; Secondary, Adapter and AdapterSheet use the channel 1
		/// chart, behind channel 0. For those connections -1 means the needed channel is off, and
		/// any other connection gets the count of hysteresis charts.
		/// </summary>
		private int ChartDataIndexFor_dPsi_dt()
		{
			int dataIndex = 0;
			if((moGraph & MessobjectGraph.B_H) == MessobjectGraph.B_H)
			{
				dataIndex++;
			}
			if((moGraph & MessobjectGraph.Phi_Theta) == MessobjectGraph.Phi_Theta)
			{
				dataIndex++;
			}
			if((moGraph & MessobjectGraph.Psi_I) == MessobjectGraph.Psi_I)
			{
				dataIndex++;
			}
			if(MOConnection == MessobjectConnection.Primary)
			{
				if(measureChannels[2] == 0)
				{
					return -1;
				}
				for(int i = 0; i < 2; i++)
				{
					if(measureChannels[i] > 0)
					{
						dataIndex++;
					}
				}
			}
			if(MOConnection == MessobjectConnection.Secondary || MOConnection == MessobjectConnection.Adapter || MOConnection == MessobjectConnection.AdapterSheet)
			{
				if(measureChannels[1] == 0)
				{
					return -1;
				}
				for(int i = 0; i < 1; i++)
				{
					if(measureChannels[i] > 0)
					{
						dataIndex++;
					}
				}
			}
			return dataIndex;
		}
		/// <summary>
		/// The B-H chart follows Psi-I and Phi-Theta when they are enabled, so all three enabled
		/// give index 2.
		/// </summary>
		private int ChartDataIndexForB_H()
		{
			int dataIndex = 0;
			if((moGraph & MessobjectGraph.Psi_I) == MessobjectGraph.Psi_I)
			{
				dataIndex++;
			}
			if((moGraph & MessobjectGraph.Phi_Theta) == MessobjectGraph.Phi_Theta)
			{
				dataIndex++;
			}
			return dataIndex;
		}
		/// <summary>
		/// Builds the three branches nk, gko and gku from segments 0, 1 and 2 of the current chart,
		/// or of the Hall chart in Hall mode. X is factorX times the sample minus the Hall offset.
		/// Y is the running sum of voltage·dt from the flux voltage chart, times factorY, minus
		/// factorYcorrect·X. The sum is not reset between branches, so the three branches form one
		/// continuous integrated curve. If either source chart is missing or too short, three empty
		/// arrays come back.
		/// </summary>
		void CalcGraph_I_t_To_X_I(out System.Drawing.PointF[] nk, out System.Drawing.PointF[] gko, out System.Drawing.PointF[] gku, double factorX, double factorY, float factorYcorrect, bool hallCurve, float hallTimeDelay)
		{
			int dataIndex_I = 0;
			int hallPoints = 0;
			float hallValueY = 0;
			if(hallCurve)
			{	// calc X without Hall-offset !
				double hValue = 0;
				double hU = 0;
				double hL = 0;
				dataIndex_I = ChartDataIndexForHall();
				// If no Hall chart exists, the index is -1, the offset stays 0, and the length
				// check below returns empty branches.
				if(dataIndex_I > 0)
				{
					for(int n = 0; n < (chartData[dataIndex_I].Data[1] as System.Drawing.PointF[]).Length; n++)
					{
						hValue += (chartData[dataIndex_I].Data[1] as System.Drawing.PointF[])[n].Y;
					}
					hU = hValue / (chartData[dataIndex_I].Data[1] as System.Drawing.PointF[]).Length;
					hValue = 0;
					for(int n = 0; n < (chartData[dataIndex_I].Data[2] as System.Drawing.PointF[]).Length; n++)
					{
						hValue += (chartData[dataIndex_I].Data[2] as System.Drawing.PointF[])[n].Y;
					}
					hL = hValue / (chartData[dataIndex_I].Data[2] as System.Drawing.PointF[]).Length;
					hallValueY = (float)(hU + hL) / 2;
					// The delay becomes a whole number of samples to skip on the X source; 0.0012
					// s at dt=1e-4 skips 12.
					hallPoints = (int)(hallTimeDelay / (float)dt);
				}
			}
			else
			{
				dataIndex_I = ChartDataIndexForCurrent();
			}
			int dataIndex_dPsi_dt = ChartDataIndexFor_dPsi_dt();
			if(dataIndex_dPsi_dt >= 0 && dataIndex_I >= 0 && (chartData[dataIndex_I].Data[0] as System.Drawing.PointF[]).Length > hallPoints && (chartData[dataIndex_I].Data[1] as System.Drawing.PointF[]).Length > hallPoints && (chartData[dataIndex_I].Data[2] as System.Drawing.PointF[]).Length > hallPoints)
			{
				double Tmp = 0;
				// Each branch is shortened by the skipped samples, so the X index i+hallPoints and
				// the Y index i stay in range.
				nk = new System.Drawing.PointF[(chartData[dataIndex_I].Data[0] as System.Drawing.PointF[]).Length - hallPoints];
				if(chartData[dataIndex_I].Data.Count > 1)
				{
					gko = new System.Drawing.PointF[(chartData[dataIndex_I].Data[1] as System.Drawing.PointF[]).Length - hallPoints];
				}
				else
				{
					gko = new System.Drawing.PointF[0];
				}
				if(chartData[dataIndex_I].Data.Count > 2)
				{
					gku = new System.Drawing.PointF[(chartData[dataIndex_I].Data[2] as System.Drawing.PointF[]).Length - hallPoints];
				}
				else
				{
					gku = new System.Drawing.PointF[0];
				}
				for(int i = 0; i < nk.Length; i++)
				{
					nk[i].X = (float)(factorX * ((chartData[dataIndex_I].Data[0] as System.Drawing.PointF[])[i + hallPoints].Y - hallValueY));
					// Rectangle-rule integration: voltage samples 1,1,1 at dt=0.001 give running
					// values 0.001, 0.002, 0.003, paired with the X sample hallPoints later.
					Tmp += (chartData[dataIndex_dPsi_dt].Data[0] as System.Drawing.PointF[])[i].Y * dt;
					nk[i].Y = (float)(Tmp * factorY) - nk[i].X * factorYcorrect;
				}
				for(int i = 0; i < gko.Length; i++)
				{
					gko[i].X = (float)(factorX * ((chartData[dataIndex_I].Data[1] as System.Drawing.PointF[])[i + hallPoints].Y - hallValueY));
					Tmp += (chartData[dataIndex_dPsi_dt].Data[1] as System.Drawing.PointF[])[i].Y * dt;
					gko[i].Y = (float)(Tmp * factorY) - gko[i].X * factorYcorrect;
				}
				for(int i = 0; i < gku.Length; i++)
				{
					gku[i].X = (float)(factorX * ((chartData[dataIndex_I].Data[2] as System.Drawing.PointF[])[i + hallPoints].Y - hallValueY));
					Tmp += (chartData[dataIndex_dPsi_dt].Data[2] as System.Drawing.PointF[])[i].Y * dt;
					gku[i].Y = (float)(Tmp * factorY) - gku[i].X * factorYcorrect;
				}
			}
			else
			{
				nk = new System.Drawing.PointF[0];
				gko = new System.Drawing.PointF[0];
				gku = new System.Drawing.PointF[0];
			}
		}
		/// <summary>
		/// Derives the summary values from copies of the three B-H branches, changing the copies in
		/// place. It first adds a linear ramp in Y along the joined curve, with slope (last nk Y −
		/// last gku Y)/(gko+gku sample count), then shifts all Y so the curve sits around zero. It
		/// then shifts all X by the average X near the zero-Y points of gko and gku, and lifts gku
		/// so it ends where nk ends. Remanence, coercivity, maximum permeability and the peak
		/// values are read from the aligned branches. With any branch empty, every result is 0.
		/// </summary>
		private void CalcBrHcBmaxHmax(System.Drawing.PointF[] nk, System.Drawing.PointF[] gko, System.Drawing.PointF[] gku)
		{
			double fluxDensityValueGKo, fluxDensityValueGKu, fieldStrengthValueGKo, fieldStrengthValueGKu;
			double minValueGKo = 1e+10, minValueGKu = 1e+10;
			double minValueGKo2 = 1e+9, minValueGKu2 = 1e+9;
			int indexValueGKo = 0, index2ValueGKo = 0;
			int indexValueGKu = 0, index2ValueGKu = 0;
			double deltaFieldStrength;

			if(nk.Length != 0 && gku.Length != 0 && gko.Length != 0)
			{
				// The ramp slope is derived from the gap between the end of nk and the end of gku,
				// spread over the gko and gku samples.
				deltaFieldStrength = (nk[nk.Length - 1].Y - gku[gku.Length - 1].Y) / (double)(gko.Length + gku.Length);
			}
			else
			{
				deltaFieldStrength = 0;
			}
			if(nk.Length != 0 && gku.Length != 0 && gko.Length != 0)
			{
				for(int i = 0; i < nk.Length; i++)
				{
					nk[i].Y = nk[i].Y + (float)(deltaFieldStrength * i);
				}
				for(int i = 0; i < gko.Length; i++)
				{
					gko[i].Y = gko[i].Y + (float)(deltaFieldStrength * (i + nk.Length));
				}
				for(int i = 0; i < gku.Length; i++)
				{
					gku[i].Y = gku[i].Y + (float)(deltaFieldStrength * (i + nk.Length + gko.Length));
				}

				double yOffsetTop = 0, yOffsetBottom = 0;
				if(nk.Length != 0 && gko.Length != 0)
				{
					yOffsetTop = (nk[nk.Length - 1].Y - gko[gko.Length - 1].Y) / 2f;
				}
				if(gko.Length != 0 && gku.Length != 0)
				{
					yOffsetBottom = (gko[gko.Length - 1].Y - gku[gku.Length - 1].Y) / 2f;
				}
				// The vertical shift uses the last nk point corrected by half the difference
				// between the top gap and the bottom gap.
				double yOffsetDiff = (yOffsetTop - yOffsetBottom) / 2f;
				double deltaValue = nk.Length != 0 ? nk[nk.Length - 1].Y - yOffsetDiff : 0;
				for(int i = 0; i < gko.Length; i++)
				{
					gko[i].Y = (float)(gko[i].Y - deltaValue);
				}
				for(int i = 0; i < nk.Length; i++)
				{
					nk[i].Y = (float)(nk[i].Y - deltaValue);
				}
				for(int i = 0; i < gku.Length; i++)
				{
					gku[i].Y = (float)(gku[i].Y - deltaValue);
				}

				for(int i = 0; i < gko.Length; i++)
				{
					if(Math.Abs(gko[i].Y) < minValueGKo)
					{
						minValueGKo = Math.Abs(gko[i].Y);
						indexValueGKo = i;
					}
				}
				for(int i = 0; i < gku.Length; i++)
				{
					if(Math.Abs(gku[i].Y) < minValueGKu)
					{
						minValueGKu = Math.Abs(gku[i].Y);
						indexValueGKu = i;
					}
				}

				double mid, midL, midU;
				int l_mid = 0, m_mid = 0;
				midL = 0;
				midU = 0;
				l_mid = 0;
				m_mid = 0;
				// Averages X over up to 10 points around the point of smallest |Y|; that point is
				// always inside the array, so the divisor is at least 1.
				for(int i = indexValueGKo - 5; i < indexValueGKo + 5; i++)
				{
					if(i >= 0 && i < gko.Length)
					{
						midL += (double)gko[i].X;
						l_mid++;
					}
				}
				midL = midL / l_mid;
				for(int i = indexValueGKu - 5; i < indexValueGKu + 5; i++)
				{
					if(i >= 0 && i < gku.Length)
					{
						midU += (double)gku[i].X;
						m_mid++;
					}
				}
				midU = midU / m_mid;


				// The mean of both branch centers becomes the horizontal zero, which centers the
				// loop in X.
				mid = (midL + midU) / 2;
				for(int i = 0; i < gko.Length; i++)
				{
					gko[i].X = (float)(gko[i].X - mid);
				}
				for(int i = 0; i < nk.Length; i++)
				{
					nk[i].X = (float)(nk[i].X - mid);
				}
				for(int i = 0; i < gku.Length; i++)
				{
					gku[i].X = (float)(gku[i].X - mid);
				}
				float yOffset2;
				if(nk.Length != 0)
				{
					yOffset2 = nk[nk.Length - 1].Y;
					if(gku.Length != 0)
					{
						yOffset2 -= gku[gku.Length - 1].Y;
					}
				}
				else
				{
					yOffset2 = 0;
				}
				for(int i = 0; i < gku.Length; i++)
				{
					gku[i].Y += yOffset2;
				}
				// Finds, for each branch, the point nearest X=0 (used for remanence) and the point
				// nearest Y=0 (used for coercivity).
				for(int i = 0; i < gko.Length; i++)
				{
					if(Math.Abs(gko[i].X) < minValueGKo2)
					{
						minValueGKo2 = Math.Abs(gko[i].X);
						index2ValueGKo = i;
					}
					if(Math.Abs(gko[i].Y) < minValueGKo)
					{
						minValueGKo = Math.Abs(gko[i].Y);
						indexValueGKo = i;
					}
				}
				for(int i = 0; i < gku.Length; i++)
				{
					if(Math.Abs(gku[i].X) < minValueGKu2)
					{
						minValueGKu2 = Math.Abs(gku[i].X);
						index2ValueGKu = i;
					}
					if(Math.Abs(gku[i].Y) < minValueGKu)
					{
						minValueGKu = Math.Abs(gku[i].Y);
						indexValueGKu = i;
					}
				}

				// Fits 10 points centered on each X≈0 point; remanence is half the difference of
				// the two Y intercepts. A window that runs past either end throws
				// IndexOutOfRangeException, which sets remanence to 0.
				int lenghtOfRegression = 10;
				double[] xVals = new double[lenghtOfRegression];
				double[] yVals = new double[lenghtOfRegression];
				try
				{
					// linear regression of the branch of negative field-strengths
					for(int i = 0; i < lenghtOfRegression; i++)
					{
						xVals[i] = gko[index2ValueGKo - (lenghtOfRegression / 2) + i].X;
						yVals[i] = gko[index2ValueGKo - (lenghtOfRegression / 2) + i].Y;
					}
					double rsq, yint, slope;
					LinearRegression(xVals, yVals, out rsq, out yint, out slope);

					// linear regression of the branch of positive field-strengths
					for(int i = 0; i < lenghtOfRegression; i++)
					{
						xVals[i] = gku[index2ValueGKu - (lenghtOfRegression / 2) + i].X;
						yVals[i] = gku[index2ValueGKu - (lenghtOfRegression / 2) + i].Y;
					}
					double rsq2, yint2, slope2;
					LinearRegression(xVals, yVals, out rsq2, out yint2, out slope2);

					RemanenceFluxDensity = (yint - yint2) / 2;
				}
				catch(System.IndexOutOfRangeException)
				{
					RemanenceFluxDensity = 0;
				}
				MaxRelativePermeability = 0;
				FieldStrengthMyMax = 0;
				// Scans gko points with both X and Y negative for the largest Y/X ratio scaled by
				// 795774.715; the point's |X| becomes FieldStrengthMyMax.
				for(int i = 0; i < gko.Length; i++)
				{
					if(gko[i].X < 0 && gko[i].Y < 0 && (gko[i].Y / gko[i].X * 795774.715) > MaxRelativePermeability)
					{
						MaxRelativePermeability = (gko[i].Y / gko[i].X * 795774.715);
						FieldStrengthMyMax = -gko[i].X;
					}
				}
				// linear regression of the branch of negative flux-densities
				lenghtOfRegression = 16;
				xVals = new double[lenghtOfRegression];
				yVals = new double[lenghtOfRegression];
				try
				{
					for(int i = 0; i < lenghtOfRegression; i++)
					{
						if(indexValueGKo - lenghtOfRegression / 2 + i >= 0)
						{
							xVals[i] = gko[indexValueGKo - (lenghtOfRegression / 2) + i].X;
							yVals[i] = gko[indexValueGKo - (lenghtOfRegression / 2) + i].Y;
						}
					}
					double rsq, yint, slope;
					LinearRegression(xVals, yVals, out rsq, out yint, out slope);
					// linear regression of the branch of positive flux-densities
					for(int i = 0; i < lenghtOfRegression; i++)
					{
						if(indexValueGKu - (lenghtOfRegression / 2) + i >= 0)
						{
							xVals[i] = gku[indexValueGKu - (lenghtOfRegression / 2) + i].X;
							yVals[i] = gku[indexValueGKu - (lenghtOfRegression / 2) + i].Y;
						}
					}
					double rsq2, yint2, slope2;
					LinearRegression(xVals, yVals, out rsq2, out yint2, out slope2);

					CoerciveFieldStrength = (((-yint / slope) + (yint2 / slope2)) / 2);
				}
				catch(System.IndexOutOfRangeException)
				{
					CoerciveFieldStrength = 0;
				}

				if(gko.Length != 0)
				{
					if(nk.Length != 0)
					{
						// The upper peak averages the first gko point with the last nk point;
						// MaxFluxDensity and MaxFieldStrength are half the distance from there to
						// the first gku point.
						fluxDensityValueGKo = (gko[0].Y + nk[nk.Length - 1].Y) / 2f;
						fieldStrengthValueGKo = (gko[0].X + nk[nk.Length - 1].X) / 2f;
					}
					else
					{
						fluxDensityValueGKo = gko[0].Y;
						fieldStrengthValueGKo = gko[0].X;
					}
				}
				else
				{
					fluxDensityValueGKo = 0;
					fieldStrengthValueGKo = 0;
				}
				if(gku.Length != 0)
				{
					fluxDensityValueGKu = gku[0].Y;
					fieldStrengthValueGKu = gku[0].X;
				}
				else
				{
					fluxDensityValueGKu = 0;
					fieldStrengthValueGKu = 0;
				}
				MaxFluxDensity = (fluxDensityValueGKo - fluxDensityValueGKu) / 2;
				MaxFieldStrength = (fieldStrengthValueGKo - fieldStrengthValueGKu) / 2;
				// Polarisation is the flux density minus H·4π·1e-7.
				MaxMagneticPolarisation = MaxFluxDensity - MaxFieldStrength * 4 * Math.PI * 1e-7;
			}
			else
			{
				MaxFluxDensity = 0;
				MaxFieldStrength = 0;
				MaxMagneticPolarisation = 0;
				CoerciveFieldStrength = 0;
				FieldStrengthMyMax = 0;
				MaxRelativePermeability = 0;
				RemanenceFluxDensity = 0;
			}
			if(gku.Length == 0)
			{
				CoerciveFieldStrength = 0;
				RemanenceFluxDensity = 0;
			}
			else
			{
				// Remanence and coercivity are discarded when gku is not nearly symmetric in X.
				// The test is |first X + last X| > 5% of the last X: X from -100 to 102 gives 2 ≤
				// 5.1 and keeps them, while -90 to 102 gives 12 and zeroes them.
				if(Math.Abs(gku[0].X + gku[gku.Length - 1].X) > 0.05 * ((double)gku[gku.Length - 1].X))
				{
					CoerciveFieldStrength = 0;
					RemanenceFluxDensity = 0;
				}
			}
		}

		/// <summary>
		/// Turns each double[] in data into a PointF[] with Y=value·factorY and X=count·dt·factorX.
		/// count runs on across arrays and starts at 1, so two 3-point arrays at dt=0.001 with
		/// factorX 1000 get X 1..3 and 4..6. Entries that are not double[] are skipped.
		/// </summary>
		public ArrayList CalcGraph_X_t(ArrayList data, double factorX, double factorY)
		{
			ArrayList graphs = new ArrayList();
			int count = 0;
			for(int i = 0; i < data.Count; i++)
			{
				if(data[i] is double[])
				{
					PointF[] graph = new PointF[(data[i] as double[]).Length];
					for(int j = 0; j < (data[i] as double[]).Length; j++)
					{
						graph[j].Y = (float)((data[i] as double[])[j] * factorY);
						graph[j].X = (float)((++count) * dt * factorX);
					}
					graphs.Add(graph);
				}
			}
			return graphs;
		}

		/// <summary>
		/// Stores the number of the chart chosen for display.
		/// </summary>
		private void SetChartNumber(ushort chartNumber)
		{
			selectedChartNumber = chartNumber;
			// Convert Chart number to Parameter Data Index
			ushort nr = 0;

			if((moGraph & MessobjectGraph.Phi_Theta) == MessobjectGraph.Phi_Theta)
			{
				nr += 1;
			}

		}
		/// <summary>
		/// ChartOptions is filled field by field without new, so every field must be assigned here
		/// before the return; a new field in ChartOptions has to be added to both initializers.
		/// </summary>
		private ChartOptions InitChartOptionsHysteresis()
		{
			ChartOptions op;
			op.Average = false;
			op.ChartTyp = "Hysteresis";
			op.GraphAdjust = false;
			op.GraphAdjustNK = false;
			op.Peak = false;
			return op;
		}
		/// <summary>
		/// Same options as the hysteresis set except for the chart type string.
		/// </summary>
		private ChartOptions InitChartOptionsTime()
		{
			ChartOptions op;
			op.Average = false;
			op.ChartTyp = "TimeHysteresis";
			op.GraphAdjust = false;
			op.GraphAdjustNK = false;
			op.Peak = false;
			return op;
		}

		#endregion //calculations

		#region Eigenschaften

		private MainModule hm;
		private ICommunicationModule km;

		/// <summary>
		/// Plain accessors for GUI selection state, averaging settings and the customer text.
		/// </summary>
		public string selectedNodeText
		{
			get { return this.selectednodetext; }
			set { this.selectednodetext = value; }
		}
		public int selectedNodeLevel
		{
			get { return this.selectednodelevel; }
			set { this.selectednodelevel = value; }
		}
		public int co_Average_Points
		{
			get { return this.co_average_points; }
			set { this.co_average_points = value; }
		}
		public bool co_Average_Enable
		{
			get { return this.co_average_enable; }
			set { this.co_average_enable = value; }
		}
		public string customerNumberText
		{
			get { return this.customernumbertext; }
			set { this.customernumbertext = value; }
		}
		/// <summary>
		/// Replaces the offset table inside calcFunctions, which every DAC/ADC conversion in this
		/// class reads.
		/// </summary>
		public OffsetHM Offset
		{
			get { return this.calcFunctions.Offset; }
			set { this.calcFunctions.Offset = value; }
		}
		public Byte[] MeasureChannels
		{
			get { return measureChannels; }
			set { measureChannels = value; }
		}
		public Byte[] AvailableMeasureChannels
		{
			get { return availableMeasureChannels; }
			set { availableMeasureChannels = value; }
		}
		/// <summary>
		/// Any assignment recomputes rm as 2·VRefp2_5/(Factor_ADC_I·ADC_Res) and reloads the source
		/// resistance, whatever value is chosen, so set Offset before this if it changes
		/// Factor_ADC_I.
		/// </summary>
		public MeasureResistorSelection MeasureResistorSelection
		{
			get { return rmSelection; }
			set
			{
				rmSelection = value;
				rm = (2 * calcFunctions.VRefp2_5) / (calcFunctions.Offset.Factor_ADC_I * (float)calcFunctions.ADC_Res);
				r_source = calcFunctions.R_Src;
			}
		}
		/// <summary>
		/// Overrides rm directly; the next MeasureResistorSelection assignment replaces it again.
		/// </summary>
		public Double MeasureResistor
		{
			get { return rm; }
			set { rm = value; }
		}
		public Double SourceResistance
		{
			get { return r_source; }
		}
		public MessobjectConnection MOConnection
		{
			get { return moConnection; }
			set { moConnection = value; }
		}
		public MessobjectGraph MOGraph
		{
			get { return moGraph; }
			set { moGraph = value; }
		}
		/// <summary>
		/// The geometry is recomputed only when the whole CheckParameters result is clean, so a
		/// current or timing error also keeps the old l_FE and A_FE.
		/// </summary>
		public MessobjectTyp MOTyp
		{
			get { return moTyp; }
			set
			{
				moTyp = value;
				if(CheckParameters() == ParameterError.noError)
				{
					Calc_l_FE_A_FE();
				}
			}
		}
		public uint WindingPrimary
		{
			get { return wp; }
			set { wp = value; }
		}
		public uint WindingSecondary
		{
			get { return ws; }
			set { ws = value; }
		}
		public double MagneticLength
		{
			get { return l_FE; }
			set { l_FE = value; }
		}
		public double MagneticArea
		{
			get { return A_FE; }
			set { A_FE = value; }
		}
		/// <summary>
		/// Gated like MOTyp, while ExternalDiameter and Height recompute unconditionally; a later
		/// da or h assignment therefore also applies a new di.
		/// </summary>
		public double InternalDiameter
		{
			get { return di; }
			set
			{
				di = value;
				if(CheckParameters() == ParameterError.noError)
				{
					Calc_l_FE_A_FE();
				}
			}
		}
		/// <summary>
		/// Each *Value property keeps the decimal from the GUI and forwards a double to the working
		/// property, so the working setter's side effects run too.
		/// </summary>
		public decimal InternalDiameterValue
		{
			get { return di_value; }
			set
			{
				di_value = value;
				InternalDiameter = (double)value;
			}
		}
		public double ExternalDiameter
		{
			get { return da; }
			set
			{
				da = value;
				Calc_l_FE_A_FE();
			}
		}
		public decimal ExternalDiameterValue
		{
			get { return da_value; }
			set
			{
				da_value = value;
				ExternalDiameter = (double)value;
			}
		}
		public double NominalVoltage
		{
			get { return nominalVoltage; }
			set { nominalVoltage = value; }
		}
		public decimal NominalVoltageValue
		{
			get { return nominalVoltage_value; }
			set
			{
				nominalVoltage_value = value;
				NominalVoltage = (double)value;
			}
		}
		public uint CoilWindings
		{
			get { return coilWindings; }
			set { coilWindings = value; }
		}
		public string PostMeasurementParameterChange
		{
			get { return postMeasurementParameterChange; }
			set { postMeasurementParameterChange = value; }
		}
		public int AdditionalMeasurementChannels
		{
			get { return additionalMeasurementChannels; }
			set { additionalMeasurementChannels = value; }
		}
		public double Height
		{
			get { return h; }
			set
			{
				h = value;
				Calc_l_FE_A_FE();
			}
		}
		public decimal HeightValue
		{
			get { return h_value; }
			set
			{
				h_value = value;
				Height = (double)value;
			}
		}
		public double HallCoefficient
		{
			get { return hallCoefficient; }
			set { hallCoefficient = value; }
		}
		public decimal HallCoefficientValue
		{
			get { return hallCoefficient_value; }
			set
			{
				hallCoefficient_value = value;
				HallCoefficient = (double)value;
			}
		}
		public double StrayFieldCoefficient
		{
			get { return strayFieldCoefficient; }
			set { strayFieldCoefficient = value; }
		}
		public decimal StrayFieldCoefficientValue
		{
			get { return strayFieldCoefficient_value; }
			set
			{
				strayFieldCoefficient_value = value;
				StrayFieldCoefficient = (double)value;
			}
		}
		public double CurrentMinimum
		{
			get { return i_min; }
			set { i_min = value; }
		}
		/// <summary>
		/// CalcExactValues later overwrites i_min but not i_min_value, so the two may differ after
		/// quantization; the same holds for the maximum.
		/// </summary>
		public decimal CurrentMinimumValue
		{
			get { return i_min_value; }
			set {
				i_min_value = value;
				CurrentMinimum = (double)value;
			}
		}
		public double CurrentMaximum
		{
			get { return i_max; }
			set { i_max = value; }
		}
		public decimal CurrentMaximumValue
		{
			get { return i_max_value; }
			set {
				i_max_value = value;
				CurrentMaximum = (double)value;
			}
		}
		public double Magnetic_dPsi_dt
		{
			get { return dPsi_dt; }
			set { dPsi_dt = value; }
		}
		public decimal Magnetic_dPsi_dtValue
		{
			get { return dPsi_dt_value; }
			set
			{
				dPsi_dt_value = value;
				Magnetic_dPsi_dt = (double)value;
			}
		}
		public double SamplingTime
		{
			get { return dt; }
			set { dt = value; }
		}
		public decimal SamplingTimeValue
		{
			get { return dt_value; }
			set
			{
				dt_value = value;
				SamplingTime = (double)value;
			}
		}
		public double CurrentAmplify
		{
			get { return i_amp_gain; }
			set { i_amp_gain = value; }
		}
		public double SecondaryAmplify
		{
			get { return uind2_amp_gain; }
			set { uind2_amp_gain = value; }
		}
		public bool CompleteMeasurement
		{
			get { return complete_Measurement; }
			set { complete_Measurement = value; }
		}

		public ushort BridgeBalancing
		{
			get { return dac_bridge_balancing; }
			set { dac_bridge_balancing = value; }
		}
		#endregion eigenschaften

		#region Eigenschaften
		/// <summary>
		/// Counts the nonzero slots among all 16; divisions in CalcMaxMeasurementPointsNumber and
		/// AddMeasureDataStream assume at least one.
		/// </summary>
		public ushort MeasureChannelsCount
		{
			get
			{
				ushort count = 0;
				for(int i = 0; i < 16; i++)
				{
					if(measureChannels[i] > 0)
					{
						count++;
					}
				}
				return count;
			}
		}
		/// <summary>
		/// Timing limits in microseconds read by CheckParameters.
		/// </summary>
		public ushort Min_dt_us
		{
			get { return min_dt_us; }
			set { min_dt_us = value; }
		}
		public ushort Min_dt_perChannel_us
		{
			get { return min_dt_perChannel_us; }
			set { min_dt_perChannel_us = value; }
		}
		public ushort Max_dt_us
		{
			get { return max_dt_us; }
			set { max_dt_us = value; }
		}
		#region Regler-Einstellungen
		/// <summary>
		/// Selects the regulator input from the connection; Secondary and both adapter types share
		/// S2_Sek_GK, and any other value falls back to S1_U_GK.
		/// </summary>
		public MuxGK_Value Mux_GK_RegulatorTyp
		{
			get
			{
				switch(MOConnection)
				{
					case MessobjectConnection.Primary:
						return MuxGK_Value.S3_Prim_GK;
					case MessobjectConnection.Secondary:
						return MuxGK_Value.S2_Sek_GK;
					case MessobjectConnection.Adapter:
						return MuxGK_Value.S2_Sek_GK;
					case MessobjectConnection.AdapterSheet:
						return MuxGK_Value.S2_Sek_GK;
					default:
						return MuxGK_Value.S1_U_GK;
				}
			}
		}
		#endregion regler einstellungen

		#region DAC/ADC Bits
		/// <summary>
		/// Relies on i_amp_gain already set by CalcExactValues, because the DAC code is derived
		/// back from that gain.
		/// </summary>
		public ushort GetIminValueADC
		{
			get { return calcFunctions.CalcI_ADC(calcFunctions.CalcDAC_A_Value(i_amp_gain), i_min); }
		}
		public ushort GetImaxValueADC
		{
			get { return calcFunctions.CalcI_ADC(calcFunctions.CalcDAC_A_Value(i_amp_gain), i_max); }
		}
		/// <summary>
		/// Any conversion failure returns ushort.MaxValue, which callers cannot tell apart from a
		/// real maximum code.
		/// </summary>
		public ushort CalcDAC_A_CurrentAmp
		{
			get
			{
				try
				{
					return calcFunctions.CalcDAC_A_Value(i_amp_gain);
				}
				catch(Exception)
				{
					return ushort.MaxValue;
				}
			}
		}
		#endregion //DAC/ADC Bits
		#endregion //Eigenschaften

		#region Messwerte speichern
		/// <summary>
		/// Appends segment graphNumber to every chart, the hysteresis charts included, from a
		/// stream of interleaved samples. The interleave order is channel 0, 1, 2, 3, 4, then
		/// 8..14. Segments must arrive as 0,1,2 after AddChartProperties, because the start time is
		/// summed from the segments already stored in chart 0. For segment 0, row 0 of each channel
		/// is synthesized from that channel's offset and reads no stream value, so stream reading
		/// starts one row later.
		/// </summary>
		public void AddMeasureDataStream(List<ushort> dataStream, int graphNumber)
		{
			// Samples per channel come from integer division, so leftover values are ignored; 30
			// values on 3 channels give 10 rows.
			int dataBlockSize = dataStream.Count / MeasureChannelsCount;
			for(int i = 0; i < GetChartCount(); i++)
			{
				chartData[i].Data.Add(new PointF[dataBlockSize]);
			}

			// calc time offset of current measuring reihe
			double time_previous = 0;
			// The time axis continues across segments; a first segment of 1000 points at dt=1e-4
			// starts the second at 0.1 s.
			for(int i = 0; i < graphNumber; i++)
			{
				time_previous += (chartData[0].Data[i] as System.Drawing.PointF[]).Length * dt;
			}

			int index = 0;
			for(int i = 0; i < dataBlockSize; i++)
			{
				// Each row starts at the first time chart, past the hysteresis charts, and steps
				// forward for each enabled channel in the chart order.
				int dataIndex = 0;
				if((moGraph & MessobjectGraph.B_H) == MessobjectGraph.B_H)
				{
					dataIndex++;
				}
				if((moGraph & MessobjectGraph.Phi_Theta) == MessobjectGraph.Phi_Theta)
				{
					dataIndex++;
				}
				if((moGraph & MessobjectGraph.Psi_I) == MessobjectGraph.Psi_I)
				{
					dataIndex++;
				}
				if(MeasureChannels[0] > 0)
				{
					(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].X = (float)(time_previous + i * dt);
					if(i == 0 && graphNumber == 0)
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_UOUT((ushort)offsetUout, offsetUout));
						dataIndex++;
					}
					else
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_UOUT(dataStream[index], offsetUout));
						index++;
						dataIndex++;
					}
				}
				if(MeasureChannels[1] > 0)
				{
					(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].X = (float)(time_previous + i * dt);
					if(i == 0 && graphNumber == 0)
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_Voltage((ushort)offsetUsek, offsetUsek)) * 1015.6f / 1000;
						dataIndex++;
					}
					else
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_USEK(dataStream[index], offsetUsek));
						index++;
						dataIndex++;
					}
				}
				if(MeasureChannels[2] > 0)
				{
					(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].X = (float)(time_previous + i * dt);
					if(i == 0 && graphNumber == 0)
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_UPRIM((ushort)offsetUprim, offsetUprim));
						dataIndex++;
					}
					else
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_UPRIM(dataStream[index], offsetUprim));
						index++;
						dataIndex++;
					}
				}
				if(MeasureChannels[3] > 0)
				{
					(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].X = (float)(time_previous + i * dt);
					if(i == 0 && graphNumber == 0)
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_I(CalcDAC_A_CurrentAmp, (ushort)offsetI, offsetI));
						dataIndex++;
					}
					else
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_I(CalcDAC_A_CurrentAmp, dataStream[index], offsetI));
						index++;
						dataIndex++;
					}
				}
				if(MeasureChannels[4] > 0)
				{
					(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].X = (float)(time_previous + i * dt);
					// Linear and Sheet turn Hall readings into field values with hallCoefficient;
					// other types store the Hall voltage, which matches the chart title chosen in
					// AddChartProperties.
					if(MOTyp == MessobjectTyp.Linear || MOTyp == MessobjectTyp.Sheet)
					{
						if(i == 0 && graphNumber == 0)
						{
							(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_HallH(Offset.Offset_ADC_HALL) * hallCoefficient);
							dataIndex++;
						}
						else
						{
							(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_HallH(dataStream[index]) * hallCoefficient);
							index++;
							dataIndex++;
						}
					}
					else
					{
						if(i == 0 && graphNumber == 0)
						{
							(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_HallVoltage(Offset.Offset_ADC_HALL));
							dataIndex++;
						}
						else
						{
							(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_HallVoltage(dataStream[index]));
							index++;
							dataIndex++;
						}
					}
				}
				// Extra channel slots 8 to 14 are read as voltages relative to the ground offset.
				for(int j = 8; j < (8 + 7); j++)
				{
					if(MeasureChannels[j] > 0)
					{
						(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].X = (float)(time_previous + i * dt);
						if(i == 0 && graphNumber == 0)
						{
							(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_Voltage(calcFunctions.Offset.Offset_ADC_GND, calcFunctions.Offset.Offset_ADC_GND));
							dataIndex++;
						}
						else
						{
							(chartData[dataIndex].Data[graphNumber] as System.Drawing.PointF[])[i].Y = (float)(calcFunctions.CalcADC_Voltage(dataStream[index], calcFunctions.Offset.Offset_ADC_GND));
							index++;
							dataIndex++;
						}
					}
				}
			}
		}
		#endregion //Messwerte speichern
		#region Auswertung der Messdaten

		/// <summary>
		/// Replaces the raw segments held by the hysteresis charts with integrated branches. Psi-I
		/// uses unscaled values; Phi-Theta scales X by wp and Y by 1/ws. B-H scales Y by
		/// 1/(ws·A_FE) and picks its X source by connection: Adapter and AdapterSheet use the Hall
		/// chart, and the others use current·wp/l_FE. Each run with J-H enabled appends one more
		/// J-H chart.
		/// </summary>
		public void CalcHysteresisCharacteristic()
		{
			if((moGraph & MessobjectGraph.Psi_I) == MessobjectGraph.Psi_I)
			{
				PointF[] nk, gko, gku;
				CalcGraph_I_t_To_X_I(out nk, out gko, out gku, 1, 1, 0, false, 0);

				ArrayList data = new ArrayList(3);
				data.Add(nk);
				data.Add(gko);
				data.Add(gku);
				this.chartData[0].Data = data;
			}
			if((moGraph & MessobjectGraph.Phi_Theta) == MessobjectGraph.Phi_Theta)
			{
				PointF[] nk, gko, gku;
				CalcGraph_I_t_To_X_I(out nk, out gko, out gku, wp, 1d / ws, 0, false, 0);
				ArrayList data = new ArrayList(3);
				data.Add(nk);
				data.Add(gko);
				data.Add(gku);
				// Phi-Theta sits at index 1 when Psi-I occupies index 0.
				this.chartData[(moGraph & MessobjectGraph.Psi_I) == MessobjectGraph.Psi_I ? 1 : 0].Data = data;
			}
			if((moGraph & MessobjectGraph.B_H) == MessobjectGraph.B_H)
			{
				PointF[] nk, gko, gku;
				switch(moConnection)
				{
					case MessobjectConnection.Adapter:
						CalcGraph_I_t_To_X_I(out nk, out gko, out gku, 1, 1d / ws / A_FE, 0, true, 0.0f);
						break;
					case MessobjectConnection.AdapterSheet:
						// For AdapterSheet with da up to 0.005, a fixed correction divided by di
						// and a 0.0012 s delay are used. Above that, the correction is
						// ((strayFieldCoefficient/1e6)/(da·di) − 1)·4π·1e-7, with a 0.0002 s
						// delay.
						if(da <= 0.005)
						{
							CalcGraph_I_t_To_X_I(out nk, out gko, out gku, 1, 1d / ws / A_FE, (float)(2.8661748530112163e-08 / di), true, 0.0012f);
						}
						else
						{
							CalcGraph_I_t_To_X_I(out nk, out gko, out gku, 1, 1d / ws / A_FE, (float)((((strayFieldCoefficient / 1.0e6) / (da * di)) - 1) * Math.PI * 4 * 1e-7), true, 0.0002f);
						}
						break;
					default:
						CalcGraph_I_t_To_X_I(out nk, out gko, out gku, wp / l_FE, 1d / ws / A_FE, 0f, false, 0);
						break;
				}

				ArrayList data = new ArrayList(3);
				data.Add(nk);
				data.Add(gko);
				data.Add(gku);
				this.chartData[ChartDataIndexForB_H()].Data = data;
				// Clones are passed because the characteristic calculation shifts points in place
				// and must not alter the plotted curve.
				CalcBrHcBmaxHmax((PointF[])nk.Clone(), (PointF[])gko.Clone(), (PointF[])gku.Clone());
				if((moGraph & MessobjectGraph.J_H) == MessobjectGraph.J_H)
				{
					J_H();
				}
			}
		}
		/// <summary>
		/// Appends a chart of local slope against X built from chart 0, which must already hold the
		/// Psi-I branches. Each branch is cut into consecutive 30-point windows, and each window
		/// gives one point: X at the window middle and the regression slope as Y. The remaining
		/// entries repeat the last point. A 95-point branch gives 3 windows, and entries 3..93 of
		/// its 94-element output repeat the third result. Branches under 31 points produce all-zero
		/// points.
		/// </summary>
		public void L_I()
		{
			if((moGraph & MessobjectGraph.Psi_I) != MessobjectGraph.Psi_I)
			{
				return;
			}
			chartData.Add(new ChartProperties());
			int chartNumber = chartData.Count - 1;
			int canvasCount = chartData[0].Data.Count;
			chartData[chartNumber].Data = new ArrayList(canvasCount);
			chartData[chartNumber].ChartTitle = LocalText.getLocalString("String97");
			chartData[chartNumber].NameUnitMathX = new string[] { LocalText.getLocalString("String79"), LocalText.getLocalString("String79"), LocalText.getLocalString("String79") };
			chartData[chartNumber].NameUnitMathY = new string[] { LocalText.getLocalString("String90"), LocalText.getLocalString("String90"), LocalText.getLocalString("String90") };
			chartData[chartNumber].NameUnitX = new string[] { LocalText.getLocalString("String80"), LocalText.getLocalString("String80"), LocalText.getLocalString("String80") };
			chartData[chartNumber].NameUnitY = new string[] { LocalText.getLocalString("String98"), LocalText.getLocalString("String98"), LocalText.getLocalString("String98") };
			chartData[chartNumber].NameX = new string[] { LocalText.getLocalString("String81"), LocalText.getLocalString("String81"), LocalText.getLocalString("String81") };
			chartData[chartNumber].NameY = new string[] { LocalText.getLocalString("String99"), LocalText.getLocalString("String99"), LocalText.getLocalString("String99") };
			chartData[chartNumber].NameXMath = new string[] { LocalText.getLocalString("String82"), LocalText.getLocalString("String82"), LocalText.getLocalString("String82") };
			chartData[chartNumber].NameYMath = new string[] { LocalText.getLocalString("String100"), LocalText.getLocalString("String100"), LocalText.getLocalString("String100") };
			chartData[chartNumber].SeriesNameMath = new string[] { LocalText.getLocalString("String97"), LocalText.getLocalString("String97"), LocalText.getLocalString("String97") };
			chartData[chartNumber].SeriesName = new string[] { LocalText.getLocalString("String77"), LocalText.getLocalString("String137"), LocalText.getLocalString("String138") };
			chartData[chartNumber].Tag = InitChartOptionsHysteresis();
			chartData[chartNumber].ChartType = "Hysteresis";
			int steps = 30;
			for(int i = 0; i < canvasCount; i++)
			{
				int length = (chartData[0].Data[i] as System.Drawing.PointF[]).Length - 1;
				if(length > 0)
				{
					chartData[chartNumber].Data.Add(new PointF[length]);
					float LIndex = 0;
					float LX = 0;
					int index = 0;
					for(int j = 0; j < (length / steps); j++)
					{
						double m, yinter, rsqr;
						{
							double[] xVal = new double[steps];
							double[] yVal = new double[steps];
							for(int n = 0; n < steps; n++)
							{
								xVal[n] = ((chartData[0].Data[i] as System.Drawing.PointF[])[j * steps + n]).X;
								yVal[n] = ((chartData[0].Data[i] as System.Drawing.PointF[])[j * steps + n]).Y;
							}
							LinearRegression(xVal, yVal, out rsqr, out yinter, out m);
						}
						LIndex = (chartData[0].Data[i] as System.Drawing.PointF[])[j * steps + steps / 2].X;
						LX = (float)(m);
						(chartData[chartNumber].Data[i] as System.Drawing.PointF[])[j].X = LIndex;
						(chartData[chartNumber].Data[i] as System.Drawing.PointF[])[j].Y = LX;
						index++;
					}
					try
					{

						for(int j = index; j < (chartData[chartNumber].Data[i] as System.Drawing.PointF[]).Length; j++)
						{
							(chartData[chartNumber].Data[i] as System.Drawing.PointF[])[j].X = LIndex;
							(chartData[chartNumber].Data[i] as System.Drawing.PointF[])[j].Y = LX;
						}
					}
					catch(System.ArgumentOutOfRangeException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Least-squares line: slope = Sxy/Sxx and intercept = mean(y) − slope·mean(x); rsquared is
		/// the squared Pearson coefficient. Points (0,1),(1,3),(2,5) give slope 2, intercept 1 and
		/// rsquared 1. All-equal X values give NaN or infinity instead of an exception, and the
		/// loop runs over xVals.Length.
		/// </summary>
		public static void LinearRegression(double[] xVals, double[] yVals, out double rsquared, out double yintercept, out double slope)
		{
			double sumOfX = 0;
			double sumOfY = 0;
			double sumOfXSq = 0;
			double sumOfYSq = 0;
			double sslx = 0;
			double sumCodeviates = 0;
			double ssCodeviates = 0;
			double count = xVals.Length;
			double p, xAverage, yAverage, r2;
			for(int ctr = 0; ctr < count; ctr++)
			{
				double x = xVals[ctr];
				double y = yVals[ctr];
				sumCodeviates += x * y;
				sumOfX += x;
				sumOfY += y;
				sumOfXSq += x * x;
				sumOfYSq += y * y;
			}
			sslx = sumOfXSq - ((sumOfX * sumOfX) / count);

			double RNumerator = (count * sumCodeviates) - (sumOfX * sumOfY);
			p = ((count * sumOfXSq) - (sumOfX * sumOfX)) * ((count * sumOfYSq) - (sumOfY * sumOfY));
			ssCodeviates = sumCodeviates - (sumOfX * sumOfY) / count;
			xAverage = sumOfX / count;
			yAverage = sumOfY / count;

			r2 = RNumerator / Math.Sqrt(p);
			rsquared = r2 * r2;

			yintercept = yAverage - ssCodeviates / sslx * xAverage;
			slope = ssCodeviates / sslx;
		}

		/// <summary>
		/// Adds a J-H chart from the B-H chart using J = B - mu0 * H. The last point of each branch is
		/// not copied.
		/// </summary>
		public void J_H()
		{
			if((moGraph & MessobjectGraph.B_H) != MessobjectGraph.B_H)
			{
				return;
			}
			chartData.Add(new ChartProperties());
			int chartNumber = chartData.Count - 1;
			// Reads the B-H chart, so it must run after CalcHysteresisCharacteristic has replaced
			// the raw segments there.
			int bhIndex = ChartDataIndexForB_H();
			int canvasCount = chartData[bhIndex].Data.Count;
			chartData[chartNumber].Data = new ArrayList(canvasCount);
			chartData[chartNumber].ChartTitle = LocalText.getLocalString("String139");
			chartData[chartNumber].NameUnitMathX = new string[] { LocalText.getLocalString("String87"), LocalText.getLocalString("String87"), LocalText.getLocalString("String87") };
			chartData[chartNumber].NameUnitMathY = new string[] { LocalText.getLocalString("String140"), LocalText.getLocalString("String140"), LocalText.getLocalString("String140") };
			chartData[chartNumber].NameUnitX = new string[] { LocalText.getLocalString("String88"), LocalText.getLocalString("String88"), LocalText.getLocalString("String88") };
			chartData[chartNumber].NameUnitY = new string[] { LocalText.getLocalString("String141"), LocalText.getLocalString("String141"), LocalText.getLocalString("String141") };
			chartData[chartNumber].NameX = new string[] { LocalText.getLocalString("String89"), LocalText.getLocalString("String89"), LocalText.getLocalString("String89") };
			chartData[chartNumber].NameY = new string[] { LocalText.getLocalString("String142"), LocalText.getLocalString("String142"), LocalText.getLocalString("String142") };
			chartData[chartNumber].NameXMath = new string[] { LocalText.getLocalString("String90"), LocalText.getLocalString("String90"), LocalText.getLocalString("String90") };
			chartData[chartNumber].NameYMath = new string[] { LocalText.getLocalString("String143"), LocalText.getLocalString("String143"), LocalText.getLocalString("String143") };
			chartData[chartNumber].SeriesNameMath = new string[] { LocalText.getLocalString("String144"), LocalText.getLocalString("String144"), LocalText.getLocalString("String144") };
			chartData[chartNumber].SeriesName = new string[] { LocalText.getLocalString("String77"), LocalText.getLocalString("String137"), LocalText.getLocalString("String138") };
			chartData[chartNumber].Tag = InitChartOptionsHysteresis();
			chartData[chartNumber].ChartType = "Hysteresis";
			for(int i = 0; i < canvasCount; i++)
			{
				// Math.Max keeps the length at zero for an empty branch.
				int length = Math.Max(0, (chartData[bhIndex].Data[i] as System.Drawing.PointF[]).Length - 1);
				chartData[chartNumber].Data.Add(new PointF[length]);
				for(int j = 0; j < length; j++)
				{
					(chartData[chartNumber].Data[i] as System.Drawing.PointF[])[j].X = (chartData[bhIndex].Data[i] as System.Drawing.PointF[])[j].X;
					(chartData[chartNumber].Data[i] as System.Drawing.PointF[])[j].Y = (chartData[bhIndex].Data[i] as System.Drawing.PointF[])[j].Y - (float)(Math.PI * 4 * 1e-7) * (chartData[bhIndex].Data[i] as System.Drawing.PointF[])[j].X;
				}
			}
		}
		#endregion //Auswertung der Messdaten
		#region GUI

		/// <summary>
		/// Rebuilds chartData from scratch in a fixed order: Psi-I, Phi-Theta, B-H, then time
		/// charts for channels 0, 1, 2, 3, 4 and slots 8..15. The ChartDataIndexFor* helpers and
		/// AddMeasureDataStream count positions in this same order, so any change here must be
		/// mirrored there. Each chart starts with an empty data list sized for three segments.
		/// </summary>
		public void AddChartProperties()
		{
			chartData.Clear();

			if((moGraph & MessobjectGraph.Psi_I) == MessobjectGraph.Psi_I)
			{
				ChartProperties newPropertie = new ChartProperties();
				newPropertie.ChartTitle = LocalText.getLocalString("String91");
				newPropertie.NameUnitMathX = new string[] { LocalText.getLocalString("String79"), LocalText.getLocalString("String79"), LocalText.getLocalString("String79") };
				newPropertie.NameUnitMathY = new string[] { LocalText.getLocalString("String92"), LocalText.getLocalString("String92"), LocalText.getLocalString("String92") };
				newPropertie.NameUnitX = new string[] { LocalText.getLocalString("String80"), LocalText.getLocalString("String80"), LocalText.getLocalString("String80") };
				newPropertie.NameUnitY = new string[] { LocalText.getLocalString("String93"), LocalText.getLocalString("String93"), LocalText.getLocalString("String93") };
				newPropertie.NameX = new string[] { LocalText.getLocalString("String81"), LocalText.getLocalString("String81"), LocalText.getLocalString("String81") };
				newPropertie.NameY = new string[] { LocalText.getLocalString("String94"), LocalText.getLocalString("String94"), LocalText.getLocalString("String94") };
				newPropertie.NameXMath = new string[] { LocalText.getLocalString("String95"), LocalText.getLocalString("String95"), LocalText.getLocalString("String95") };
				newPropertie.NameYMath = new string[] { LocalText.getLocalString("String96"), LocalText.getLocalString("String96"), LocalText.getLocalString("String96") };
				newPropertie.SeriesNameMath = new string[] { LocalText.getLocalString("String91"), LocalText.getLocalString("String91"), LocalText.getLocalString("String91") };
				newPropertie.SeriesName = new string[] { LocalText.getLocalString("String77"), LocalText.getLocalString("String137"), LocalText.getLocalString("String138") };
				newPropertie.Tag = InitChartOptionsHysteresis();
				newPropertie.ChartType = "Hysteresis";
				newPropertie.Data = new ArrayList(3);
				chartData.Add(newPropertie);
			}
			if((moGraph & MessobjectGraph.Phi_Theta) == MessobjectGraph.Phi_Theta)
			{
				ChartProperties newPropertie = new ChartProperties();
				newPropertie.ChartTitle = LocalText.getLocalString("String145");
				newPropertie.NameUnitMathX = new string[] { LocalText.getLocalString("String79"), LocalText.getLocalString("String79"), LocalText.getLocalString("String79") };
				newPropertie.NameUnitMathY = new string[] { LocalText.getLocalString("String92"), LocalText.getLocalString("String92"), LocalText.getLocalString("String92") };
				newPropertie.NameUnitX = new string[] { LocalText.getLocalString("String80"), LocalText.getLocalString("String80"), LocalText.getLocalString("String80") };
				newPropertie.NameUnitY = new string[] { LocalText.getLocalString("String93"), LocalText.getLocalString("String93"), LocalText.getLocalString("String93") };
				newPropertie.NameX = new string[] { LocalText.getLocalString("String146"), LocalText.getLocalString("String146"), LocalText.getLocalString("String146") };
				newPropertie.NameY = new string[] { LocalText.getLocalString("String147"), LocalText.getLocalString("String147"), LocalText.getLocalString("String147") };
				newPropertie.NameXMath = new string[] { LocalText.getLocalString("String96"), LocalText.getLocalString("String96"), LocalText.getLocalString("String96") };
				newPropertie.NameYMath = new string[] { LocalText.getLocalString("String148"), LocalText.getLocalString("String148"), LocalText.getLocalString("String148") };
				newPropertie.SeriesNameMath = new string[] { LocalText.getLocalString("String149"), LocalText.getLocalString("String149"), LocalText.getLocalString("String149") };
				newPropertie.SeriesName = new string[] { LocalText.getLocalString("String77"), LocalText.getLocalString("String137"), LocalText.getLocalString("String138") };
				newPropertie.Tag = InitChartOptionsHysteresis();
				newPropertie.ChartType = "Hysteresis";
				newPropertie.Data = new ArrayList(3);
				chartData.Add(newPropertie);
			}
			if((moGraph & MessobjectGraph.B_H) == MessobjectGraph.B_H)
			{
				ChartProperties newPropertie = new ChartProperties();
				newPropertie.ChartTitle = LocalText.getLocalString("String150");
				newPropertie.NameUnitMathX = new string[] { LocalText.getLocalString("String87"), LocalText.getLocalString("String87"), LocalText.getLocalString("String87") };
				newPropertie.NameUnitMathY = new string[] { LocalText.getLocalString("String151"), LocalText.getLocalString("String151"), LocalText.getLocalString("String151") };
				newPropertie.NameUnitX = new string[] { LocalText.getLocalString("String88"), LocalText.getLocalString("String88"), LocalText.getLocalString("String88") };
				newPropertie.NameUnitY = new string[] { LocalText.getLocalString("String141"), LocalText.getLocalString("String141"), LocalText.getLocalString("String141") };
				newPropertie.NameX = new string[] { LocalText.getLocalString("String89"), LocalText.getLocalString("String89"), LocalText.getLocalString("String89") };
				newPropertie.NameY = new string[] { LocalText.getLocalString("String152"), LocalText.getLocalString("String152"), LocalText.getLocalString("String152") };
				newPropertie.NameXMath = new string[] { LocalText.getLocalString("String90"), LocalText.getLocalString("String90"), LocalText.getLocalString("String90") };
				newPropertie.NameYMath = new string[] { LocalText.getLocalString("String153"), LocalText.getLocalString("String153"), LocalText.getLocalString("String153") };
				newPropertie.SeriesNameMath = new string[] { LocalText.getLocalString("String150"), LocalText.getLocalString("String150"), LocalText.getLocalString("String150") };
				newPropertie.SeriesName = new string[] { LocalText.getLocalString("String77"), LocalText.getLocalString("String137"), LocalText.getLocalString("String138") };
				newPropertie.Tag = InitChartOptionsHysteresis();
				newPropertie.ChartType = "Hysteresis";
				newPropertie.Data = new ArrayList(3);
				chartData.Add(newPropertie);
			}

			if(measureChannels[0] > 0)
			{
				ChartProperties newPropertie = new ChartProperties();
				newPropertie.ChartTitle = LocalText.getLocalString("String68");
				InitChartPropertiesVoltageName(newPropertie);
				newPropertie.ChartType = "Time3";
				newPropertie.Data = new ArrayList(3);
				chartData.Add(newPropertie);
			}
			if(measureChannels[1] > 0)
			{
				ChartProperties newPropertie = new ChartProperties();
				newPropertie.ChartTitle = LocalText.getLocalString("String83");
				InitChartPropertiesVoltageName(newPropertie);
				newPropertie.ChartType = "Time3";
				newPropertie.Data = new ArrayList(3);
				chartData.Add(newPropertie);
			}
			if(measureChannels[2] > 0)
			{
				ChartProperties newPropertie = new ChartProperties();
				newPropertie.ChartTitle = LocalText.getLocalString("String85");
				InitChartPropertiesVoltageName(newPropertie);
				newPropertie.ChartType = "Time3";
				newPropertie.Data = new ArrayList(3);
				chartData.Add(newPropertie);
			}
			if(measureChannels[3] > 0)
			{
				ChartProperties newPropertie = new ChartProperties();
				newPropertie.ChartTitle = LocalText.getLocalString("String78");
				newPropertie.NameUnitMathX = new string[] { LocalText.getLocalString("String69"), LocalText.getLocalString("String69"), LocalText.getLocalString("String69") };
				newPropertie.NameUnitMathY = new string[] { LocalText.getLocalString("String79"), LocalText.getLocalString("String79"), LocalText.getLocalString("String79") };
				newPropertie.NameUnitX = new string[] { LocalText.getLocalString("String71"), LocalText.getLocalString("String71"), LocalText.getLocalString("String71") };
				newPropertie.NameUnitY = new string[] { LocalText.getLocalString("String80"), LocalText.getLocalString("String80"), LocalText.getLocalString("String80") };
				newPropertie.NameX = new string[] { LocalText.getLocalString("String73"), LocalText.getLocalString("String73"), LocalText.getLocalString("String73") };
				newPropertie.NameY = new string[] { LocalText.getLocalString("String81"), LocalText.getLocalString("String81"), LocalText.getLocalString("String81") };
				newPropertie.NameXMath = new string[] { LocalText.getLocalString("String75"), LocalText.getLocalString("String75"), LocalText.getLocalString("String75") };
				newPropertie.NameYMath = new string[] { LocalText.getLocalString("String82"), LocalText.getLocalString("String82"), LocalText.getLocalString("String82") };
				newPropertie.SeriesNameMath = new string[] { LocalText.getLocalString("String78"), LocalText.getLocalString("String78"), LocalText.getLocalString("String78") };
				newPropertie.SeriesName = new string[] { LocalText.getLocalString("String77"), LocalText.getLocalString("String137"), LocalText.getLocalString("String138") };
				newPropertie.Tag = InitChartOptionsTime();
				newPropertie.ChartType = "Time3";
				newPropertie.Data = new ArrayList(3);
				chartData.Add(newPropertie);
			}
			if(measureChannels[4] > 0)
			{
				ChartProperties newPropertie = new ChartProperties();
				// Linear and Sheet get field-strength labels for the Hall chart, and the other
				// types get voltage labels, matching the scaling in AddMeasureDataStream.
				if(MOTyp == MessobjectTyp.Linear || MOTyp == MessobjectTyp.Sheet)
				{
					newPropertie.ChartTitle = LocalText.getLocalString("String86");
					newPropertie.NameUnitMathY = new string[] { LocalText.getLocalString("String87"), LocalText.getLocalString("String87"), LocalText.getLocalString("String87") };
					newPropertie.NameUnitY = new string[] { LocalText.getLocalString("String88"), LocalText.getLocalString("String88"), LocalText.getLocalString("String88") };
					newPropertie.NameY = new string[] { LocalText.getLocalString("String89"), LocalText.getLocalString("String89"), LocalText.getLocalString("String89") };
					newPropertie.NameYMath = new string[] { LocalText.getLocalString("String90"), LocalText.getLocalString("String90"), LocalText.getLocalString("String90") };
					newPropertie.SeriesNameMath = new string[] { LocalText.getLocalString("String86"), LocalText.getLocalString("String86"), LocalText.getLocalString("String86") };
				}
				else
				{
					newPropertie.ChartTitle = LocalText.getLocalString("String225");
					newPropertie.NameUnitMathY = new string[] { LocalText.getLocalString("String70"), LocalText.getLocalString("String70"), LocalText.getLocalString("String70") };
					newPropertie.NameUnitY = new string[] { LocalText.getLocalString("String72"), LocalText.getLocalString("String72"), LocalText.getLocalString("String72") };
					newPropertie.NameY = new string[] { LocalText.getLocalString("String74"), LocalText.getLocalString("String74"), LocalText.getLocalString("String74") };
					newPropertie.NameYMath = new string[] { LocalText.getLocalString("String76"), LocalText.getLocalString("String76"), LocalText.getLocalString("String76") };
					newPropertie.SeriesNameMath = new string[] { LocalText.getLocalString("String225"), LocalText.getLocalString("String225"), LocalText.getLocalString("String225") };
				}
				newPropertie.NameUnitMathX = new string[] { LocalText.getLocalString("String69"), LocalText.getLocalString("String69"), LocalText.getLocalString("String69") };
				newPropertie.NameUnitX = new string[] { LocalText.getLocalString("String71"), LocalText.getLocalString("String71"), LocalText.getLocalString("String71") };
				newPropertie.NameX = new string[] { LocalText.getLocalString("String73"), LocalText.getLocalString("String73"), LocalText.getLocalString("String73") };
				newPropertie.NameXMath = new string[] { LocalText.getLocalString("String75"), LocalText.getLocalString("String75"), LocalText.getLocalString("String75") };
				newPropertie.SeriesName = new string[] { LocalText.getLocalString("String77"), LocalText.getLocalString("String137"), LocalText.getLocalString("String138") };
				newPropertie.Tag = InitChartOptionsTime();
				newPropertie.ChartType = "Time3";
				newPropertie.Data = new ArrayList(3);
				chartData.Add(newPropertie);
			}
			// Extra channels are numbered from 1 in their titles: slot 8 is shown as 1.
			for(int i = (8); i < (8 + 8); i++)
			{
				if(measureChannels[i] > 0)
				{
					ChartProperties newPropertie = new ChartProperties();
					newPropertie.ChartTitle = LocalText.getLocalString("String84") + " " + (i - 7).ToString();
					InitChartPropertiesVoltageName(newPropertie);
					newPropertie.ChartType = "Time3";
					newPropertie.Data = new ArrayList(3);
					chartData.Add(newPropertie);
				}
			}
		}
		/// <summary>
		/// Common axis and series labels for every plain voltage time chart.
		/// </summary>
		private void InitChartPropertiesVoltageName(ChartProperties chartProperties)
		{
			chartProperties.NameUnitMathX = new string[] { LocalText.getLocalString("String69"), LocalText.getLocalString("String69"), LocalText.getLocalString("String69") };
			chartProperties.NameUnitMathY = new string[] { LocalText.getLocalString("String70"), LocalText.getLocalString("String70"), LocalText.getLocalString("String70") };
			chartProperties.NameUnitX = new string[] { LocalText.getLocalString("String71"), LocalText.getLocalString("String71"), LocalText.getLocalString("String71") };
			chartProperties.NameUnitY = new string[] { LocalText.getLocalString("String72"), LocalText.getLocalString("String72"), LocalText.getLocalString("String72") };
			chartProperties.NameX = new string[] { LocalText.getLocalString("String73"), LocalText.getLocalString("String73"), LocalText.getLocalString("String73") };
			chartProperties.NameY = new string[] { LocalText.getLocalString("String74"), LocalText.getLocalString("String74"), LocalText.getLocalString("String74") };
			chartProperties.NameXMath = new string[] { LocalText.getLocalString("String75"), LocalText.getLocalString("String75"), LocalText.getLocalString("String75") };
			chartProperties.NameYMath = new string[] { LocalText.getLocalString("String76"), LocalText.getLocalString("String76"), LocalText.getLocalString("String76") };
			chartProperties.SeriesNameMath = new string[] { LocalText.getLocalString("String68"), LocalText.getLocalString("String68"), LocalText.getLocalString("String68") };
			chartProperties.SeriesName = new string[] { LocalText.getLocalString("String77"), LocalText.getLocalString("String137"), LocalText.getLocalString("String138") };
			chartProperties.Tag = InitChartOptionsTime();
		}
		#endregion //GUI

		#region IParameters Members

		/// <summary>
		/// The panel is moved into the hosting form on each call and shown modelessly; since
		/// closing only hides, repeated calls reuse the same form.
		/// </summary>
		void IParameters.ShowParameters(bool ReadOnly)
		{
			parameterDialog.ReadOnly(ReadOnly);
			parameterDialog.Parent = parameterForm;
			parameterForm.Show();
		}
		object IParameters.GetParameters()
		{
			return this;
		}
		string IParameters.GUID()
		{
			// No identifier is provided; the call always throws with a localized message.
			throw new Exception(LocalText.getLocalString("String17"));
		}

		#endregion

		#region IParametersUserControl Members

		/// <summary>
		/// Returns the single panel instance, which the caller may host elsewhere; values are
		/// pushed into the GUI only when CheckHardwareMainModule reports true.
		/// </summary>
		UserControl IParametersUserControl.GetParametersDialog(bool ReadOnly)
		{
			parameterDialog.ReadOnly(ReadOnly);
			if(hm.CheckHardwareMainModule == true)
			{
				parameterDialog.SetParametersToGUI();
			}
			return parameterDialog;
		}

		string IParametersUserControl.GUID()
		{
			throw new Exception(LocalText.getLocalString("String17"));
		}

		#endregion

		#region GUI_access
		public ushort GetChartCount()
		{
			return (ushort)chartData.Count;
		}
		/// <summary>
		/// An out-of-range number returns null instead of throwing.
		/// </summary>
		public ChartProperties GetChart(ushort ChartNumber)
		{
			if(ChartNumber >= chartData.Count)
			{
				return null;
			}
			return chartData[ChartNumber];
		}
		#endregion
		public const String MeasureObjectVersion = "V0.5";
		private UInt32 wp;			//Windungszahl Primärwicklung
		private UInt32 ws;			//Windungszahl Sekundärwicklung
		private Double l_FE;		//Magnetische Länge des Messobjekts
		private Double A_FE;		//Fläche des Messobjekts
		private Double di;			//magnetischer Innendurchmesser des Zylindersegments
		private Double da;			//magnetischer Aussendurchmesser des Zylindersegments
		private Double h;			//Höhe (Länge) des Betrachteten Zylindersegments
		private decimal di_value;	//Wert im GUI für Di
		private decimal da_value;	//Wert im GUI für Da
		private decimal h_value;	//Wert im GUI für H
		double nominalVoltage;		//Nennspannung
		decimal nominalVoltage_value;//Wert im GUI für NominalVoltage
		UInt32 coilWindings;		//Spulenwindungen
		string postMeasurementParameterChange;	//Beschreibung der Änderung der Messparameter
		int additionalMeasurementChannels;
		MessobjectConnection moConnection;
		MessobjectTyp moTyp;
		MessobjectGraph moGraph;
		MeasureResistorSelection rmSelection;
		double hallCoefficient;
		decimal hallCoefficient_value;
		double strayFieldCoefficient;
		decimal strayFieldCoefficient_value;
		/// <summary>
		/// Results written by CalcBrHcBmaxHmax; they are zero when the branches are missing or the
		/// loop fails its checks.
		/// </summary>
		public Double RemanenceFluxDensity;
		public	Double CoerciveFieldStrength;
		public	Double MaxRelativePermeability;
		public Double FieldStrengthMyMax;
		public Double MaxFieldStrength;
		public Double MaxFluxDensity;
		public	Double MaxMagneticPolarisation;
		Double i_min;				//minimaler Messstrom
		decimal i_min_value;		//Wert im GUI für i_min
		Double i_max;				//maximaler Messstrom
		decimal i_max_value;		//Wert im GUI für i_max
		Double dPsi_dt;				//zeitliche Änderung des Flußes
		decimal dPsi_dt_value;		//Changerate im GUI
		double i_amp_gain;			//Verstärkung des Verstärkerausgangs des Strommessverstärkers
		double rm;					//Messwiderstand
		double r_source;			//ohmscher Widerstand der Quelle (der Spule)
		Double dt;					//Messzeit (Zeitabstand zweier Messpunkte)
		decimal dt_value;			//Wert im GUI
		Boolean complete_Measurement;//Umsaltung der OSZI zwischen Teil- und Volltaktmessung
		/// <summary>
		/// Default timing limits in microseconds used by CheckParameters.
		/// </summary>
		UInt16 min_dt_us = 30;
		UInt16 min_dt_perChannel_us = 1;	// Minimum in μs
		UInt16 max_dt_us = 4000;	// Maximum in μs

		#region Kanalparameter
		Boolean autoOffsetCh1;
		public Boolean AutoOffsetCh1
		{
			get { return this.autoOffsetCh1; }
			set { this.autoOffsetCh1 = value; }

		}
		Boolean autoOffsetCh4 = true;
		public Boolean AutoOffsetCh4
		{
			get { return this.autoOffsetCh4; }
			set { this.autoOffsetCh4 = value; }

		}
		public Boolean autoBridgeBalanceEnabled = true;	// automatische Messbrückenaussteuerung aktiviert
		public decimal customBridgeCurrentValue = 3;
		public bool customBridgeCurrentEnabled = false;
		/// <summary>
		/// Bridge code checked against the bands in CheckBridgeValue and CheckParameters and used
		/// in the primary-connection conversions.
		/// </summary>
		private	UInt16 dac_bridge_balancing; // Brückenabgleich
		public UInt16 bridgeBalancingFeedbackSwitch;
		/// <summary>
		/// Defaults to 1, so the gain-scaled conversion equals the unscaled one until a gain is
		/// set.
		/// </summary>
		double uind2_amp_gain = 1;				//Spannungsverstärkung am Verstärker
		public ushort bridgeBalancingDelay = 50;
		public ushort bridgeBalancingSamples1 = 3;
		public ushort bridgeBalancingSamples2 = 30;
		public decimal measurementTimeout = 10;	// Messung
		String serienname;		//Ordnername für die Rohergebnisse
		bool seriesnamechecked;	//Ordnernamen geprüft ?
		int selectednodecount;	//Anzahl der Selectierten Nodes
		string selectednodetext;	//der Selectierte Node im Namenraum
		int selectednodelevel;		//Baumtiefe im Namensraum
		int co_average_points = 0;	//Averaging
		bool co_average_enable = false;	//Averaging

		string customernumbertext;			// Kundenbezeichnung von der Benutzeroberfläche eines Kunden

		public CalcFunctionsHM calcFunctions;				//Funktionsmodul
		/// <summary>
		/// One byte per channel slot, where nonzero means enabled; the slot positions decide the
		/// chart order and the stream interleave.
		/// </summary>
		Byte[] measureChannels = new Byte[16];
		Byte[] availableMeasureChannels = new Byte[16];
		/// <summary>
		/// Chart list shared by chart setup, data storage, evaluation and the GUI accessors.
		/// </summary>
		List<ChartProperties> chartData = new List<ChartProperties>();
		private ushort selectedChartNumber;
		public ParameterPanel parameterDialog;
		private Form parameterForm;

		#region Konverter

		#region Offset-Calc

		/// <summary>
		/// Channel offsets used by AddMeasureDataStream for conversion and for the synthesized
		/// first sample; they must be set before data arrives.
		/// </summary>
		public double offsetUout;	
		public double offsetUprim;	
		public double offsetUsek;	
		public double offsetI;		

		#endregion
		#endregion
		#endregion
	}
}
