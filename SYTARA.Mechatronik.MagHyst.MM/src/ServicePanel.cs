/*
 * Builds the main module's service controls at fixed positions and forwards each button press
 * straight to a MainModule call: offset calibrations, writing the offset record, DAC set values,
 * multiplexer choices, the output relay and an ADC read. The panel holds no device state of its
 * own; the relay checkbox is refreshed from the module whenever visibility changes. Hints raised
 * by the module are shown in the bottom label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst.MM
{
    /// <summary>
    /// Service panel of the main module (shown by MainModule.ShowServiceDialog): starts the offset
    /// calibrations, writes the offset record back, sets the DACs, multiplexers and output relay, reads
    /// the ADC, and shows the hints of the main module. Captions are the register names.
    /// </summary>
    public class ServicePanel : UserControl
    {
        private MainModule hm;
        private Label labelHint = new Label();
        private Label labelADC = new Label();
        private CheckBox checkBoxRelais = new CheckBox();
        private ComboBox comboBoxMuxGK = new ComboBox();
        /// <summary>
        /// One spinner per DAC, indexed 0..3 as A..D to match SetDAC.
        /// </summary>
        private NumericUpDown[] numericDAC = new NumericUpDown[4];

        public ServicePanel(ICommunicationModule KM, MainModule HM, Parameters parameter)
        {
            hm = HM;
            Size = new Size(420, 250);

            AddButton("OFF_ADC_S8", 10, 10, delegate { hm.OffsetCalcADC_S8(); });
            AddButton("OFF_ADC_S2", 10, 40, delegate { hm.OffsetCalcADC_S2(); });
            AddButton("OFF_DAC_C", 10, 70, delegate { hm.OffsetCalcDAC_C(); });
            AddButton("OFF_DAC_C_S2", 10, 100, delegate { hm.OffsetCalcDAC_C_S2(); });
            AddButton("OFF_DAC_A", 10, 130, delegate { hm.OffsetCalcIAmp(); });
            AddButton("WriteOffset", 10, 160, delegate { hm.WriteOffset(); });

            string[] dacNames = { "DAC A", "DAC B", "DAC C", "DAC D" };
            for (int i = 0; i < 4; i++)
            {
                // The for variable is shared by all iterations, so delegates capturing i would all
                // see 4 after the loop; this copy gives each button its own index.
                int dac = i;
                // A maximum of 65535 with the default minimum 0 keeps the value within ushort
                // range for the cast in the button handler.
                numericDAC[i] = new NumericUpDown { Maximum = ushort.MaxValue, Location = new Point(220, 10 + 30 * i), Width = 80 };
                Controls.Add(numericDAC[i]);
                AddButton(dacNames[i], 310, 10 + 30 * i, delegate { SetDAC(dac, (ushort)numericDAC[dac].Value); });
            }

            comboBoxMuxGK.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are the enum values themselves, so SelectedItem casts straight back to
            // MuxGK_Value.
            comboBoxMuxGK.Items.AddRange(new object[] { MuxGK_Value.S1_U_GK, MuxGK_Value.S2_Sek_GK, MuxGK_Value.S3_Prim_GK });
            // A preselected item keeps SelectedItem from being null when the MUX GK button is
            // pressed.
            comboBoxMuxGK.SelectedIndex = 0;
            comboBoxMuxGK.SetBounds(220, 130, 80, 21);
            Controls.Add(comboBoxMuxGK);
            AddButton("MUX GK", 310, 130, delegate { hm.MuxGK = (MuxGK_Value)comboBoxMuxGK.SelectedItem; });
            AddButton("MUX ADC", 310, 160, delegate { hm.MuxADC = MuxADC_Value.S5_U_Hall; });

            checkBoxRelais.Text = "RELAIS";
            checkBoxRelais.SetBounds(130, 10, 80, 24);
            // Click fires only on user toggles, so setting Checked in the VisibleChanged handler
            // does not send a relay command.
            checkBoxRelais.Click += delegate { if (checkBoxRelais.Checked) hm.ConnectOutput(); else hm.DisconnectOutput(); };
            Controls.Add(checkBoxRelais);

            AddButton("ADC", 130, 40, delegate { labelADC.Text = hm.ReadADC(1).ToString(); });
            labelADC.SetBounds(130, 70, 80, 20);
            Controls.Add(labelADC);

            labelHint.SetBounds(10, 200, 400, 40);
            // Hints from the module replace the label text, so only the latest one is shown.
            Controls.Add(labelHint);
            ((IModule)hm).OnHint += delegate (object sender, EventMessageEventArgs e) { labelHint.Text = e.Message.GeneralText; };
            VisibleChanged += delegate { checkBoxRelais.Checked = hm.Relais_closed; };
        }

        private void AddButton(string text, int x, int y, EventHandler click)
        {
            Button button = new Button { Text = text, Location = new Point(x, y), Width = 100 };
            button.Click += click;
            Controls.Add(button);
        }

        /// <summary>
        /// Index 0, 1 and 2 select DAC A, B and C; every other value, including 3, goes to DAC D.
        /// </summary>
        private void SetDAC(int dac, ushort value)
        {
            switch (dac)
            {
                case 0: hm.DAC_A_SetVoltage = value; break;
                case 1: hm.DAC_B_SetVoltage = value; break;
                case 2: hm.DAC_C_SetVoltage = value; break;
                default: hm.DAC_D_SetVoltage = value; break;
            }
        }
    }
}
