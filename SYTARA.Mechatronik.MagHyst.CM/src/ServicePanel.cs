/*
 * Service view of one communication module. The constructor subscribes to the module's events,
 * which add to the error and event lists with the newest entry first. The module list and the
 * field view are filled through refModuleTable: LoadModuleTable stores the table and lists its
 * rows, and a selection shows that row's fields. The Read and Send buttons go through km to reach
 * one register address of the module with the serial entered in the field. comboBoxTyp decides how
 * many registers are used and how their words are turned into a value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;



namespace SYTARA.Mechatronik.MagHyst.CM
{
    /// <summary>
    /// Servicepanel mit verschiedengroße Anwendung
    /// </summary>
    public partial class ServicePanel : UserControl
    {
       
        /// <summary>
        /// Source of the resource texts String17, String18 and String19. These are used for the
        /// column headers and for the suffix placed before the time of each list entry.
        /// </summary>
        private myString LocalText = new myString();
        /// <summary>
        /// Set by LoadModuleTable and indexed by listBoxModule's selected index, so the list box
        /// rows must stay in the same order as the table rows.
        /// </summary>
        private System.Collections.ArrayList refModuleTable;
        /// <summary>
        /// Used for every event subscription and for every read and write the buttons make.
        /// </summary>
        private CommunicationModule km;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox listBoxEvent;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox listBoxError;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBoxModule;
        private System.Windows.Forms.ListView listViewModule;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.NumericUpDown numericUpDownAddress;
        private System.Windows.Forms.Label labelSerial;
        private System.Windows.Forms.NumericUpDown numericUpDownSeriel;
        private System.Windows.Forms.Button buttonSend;
        private System.Windows.Forms.Label labelData;
        private System.Windows.Forms.NumericUpDown numericUpDownData;
        private System.Windows.Forms.Button buttonRead;
        private System.Windows.Forms.ListBox listBoxData;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxTyp;
        private System.Windows.Forms.CheckBox checkBoxHexAddress;
        private System.Windows.Forms.CheckBox checkBoxHexData;
        
        /// <summary>
        /// Konstruktor der Serviceoberfläche Parameter ist die Kommunikationsmodul-Adresse
        /// </summary>
        public ServicePanel(CommunicationModule KM)
        {
            // Runs before the subscriptions below, so the list boxes already exist when a handler
            // first fires.
            InitializeComponent();
            km = KM;
            // The communication module's ReadEventMessage raises OnHardwareEvent, and its
            // ReadErrorMessage raises OnHardwareError. Each raise delivers one buffered entry per
            // call.
            km.OnModuleChanged += new EventMessageEventHandler(OnModuleChanged);
            km.OnHardwareEvent += new EventMessageEventHandler(OnHardwareEvent);
            km.OnHardwareError += new ErrorEventHandler(OnHardwareErrorMessage);
            km.OnError += new ErrorEventHandler(OnErrorMessage);
            km.OnHint+=new EventMessageEventHandler(OnHint);
        }
        private void ServicePanel_Load(object sender, EventArgs e)
        {
            // The columns are added on Load, not in the designer, so defining them in the designer
            // as well would double them.
            listViewModule.Columns.Add(LocalText.getLocalString("String17"), 150, System.Windows.Forms.HorizontalAlignment.Left);
            listViewModule.Columns.Add(LocalText.getLocalString("String18"), 200, System.Windows.Forms.HorizontalAlignment.Left);
            listViewModule.GridLines = true;
        }
        private void OnModuleChanged(object sender, Functions.EventMessageEventArgs e)
        {
            // Only ModuleTypNumber -1 clears both module views. Other changes leave them as they
            // are.
            if (e.Message.ModuleTypNumber == -1)
            {
                listBoxModule.Items.Clear();
                listViewModule.Items.Clear();
            }            
        }
        /// <summary>
        /// When the error comes from ReadErrorMessage, GeneralText is the module name. DebugText is
        /// the HardwareErrorTyp name for the coupling module's own codes and the plain code number
        /// for any other module's codes.
        /// </summary>
        private void OnHardwareErrorMessage(object sender, ErrorEventArgs e)
        {
            // e.Error must be a HardwareErrorMessage, otherwise the as-cast yields null and this
            // throws. Inserting at 0 keeps the newest entry on top.
            listBoxError.Items.Insert(0, ((e.Error as HardwareErrorMessage).GeneralText + (e.Error as HardwareErrorMessage).DebugText + LocalText.getLocalString("String19") + DateTime.Now.ToString()));
        }
        private void OnErrorMessage(object sender, ErrorEventArgs e)
        {
            // Hardware errors that arrive through OnError go into the same list as those from
            // OnHardwareError. Errors of any other type are dropped.
            if (e.Error is HardwareErrorMessage)
            {
                // The new args wrap the same error object, so the entry looks exactly like one
                // that arrived through OnHardwareError.
                OnHardwareErrorMessage(sender, new ErrorEventArgs(e.Error));
            }
            else if (e.Error is SoftwareErrorMessage)
            {
                // Errors flagged as another type show their raw Typ. All others are cast to
                // SoftwareErrorTyp so the enum name is shown.
                if (e.Error.IsOtherErrorTyp == true)
                    listBoxError.Items.Insert(0, (e.Error.Typ.ToString() + e.Error.GeneralText + e.Error.DebugText + LocalText.getLocalString("String19") + DateTime.Now.ToString()));
                else
                    listBoxError.Items.Insert(0, ((SoftwareErrorTyp)e.Error.Typ).ToString() + e.Error.GeneralText + e.Error.DebugText + LocalText.getLocalString("String19") + DateTime.Now.ToString());
            }
        }
        /// <summary>
        /// Hints are subscribed to but not shown.
        /// </summary>
        private void OnHint(object sender, SYTARA.Mechatronik.Functions.EventMessageEventArgs e)
        {
        }
        private void OnHardwareEvent(object sender, Functions.EventMessageEventArgs e)
        {
            // From ReadEventMessage, GeneralText is the module name, a colon and the event code,
            // for example "name: 5". A null GeneralText concatenates as empty, so only the suffix
            // and the time are shown.
            listBoxEvent.Items.Insert(0, (e.Message.GeneralText + LocalText.getLocalString("String19") + DateTime.Now.ToString()));
        }
        /// <summary>
        /// Encodes the data field as the chosen type into D and writes D.Data to the address of the
        /// module with the entered serial.
        /// </summary>
        private void buttonSend_Click(object sender, EventArgs e)
        {
            ModbusDataConvert D = new ModbusDataConvert();
            // If the text matches no case, nothing is added to D before the write.
            switch (comboBoxTyp.Text)
            {
                case "UWord16":
                    // Math.Round on a decimal rounds halves to even, so 2.5 becomes 2 and 3.5
                    // becomes 4. The decimal cast is checked: a value outside the type's range,
                    // such as -1 for UWord16 or 70000 for SWord16, throws OverflowException and
                    // nothing is written.
                    D.Add((ushort)Math.Round(numericUpDownData.Value));
                    break;
                case "SWord16":
                    // SWord16 accepts -32768 to 32767, so a negative field value such as -5 is
                    // written as its signed 16-bit form.
                    D.Add((short)Math.Round(numericUpDownData.Value));
                    break;
                case "UWord32":
                    D.Add((uint)Math.Round(numericUpDownData.Value));
                    break;
                case "SWord32":
                    D.Add((int)Math.Round(numericUpDownData.Value));
                    break;
                case "Float":
                    // Float keeps the fraction, up to the five decimal places the field allows,
                    // instead of rounding.
                    D.Add((float)numericUpDownData.Value);
                    break;
            }
            // The serial chooses the target module, and the address is the first register written.
            // The address field allows 0 to 65534.
            km.WriteDataBlock((uint)numericUpDownSeriel.Value, (ushort)numericUpDownAddress.Value, D.Data);
        }

        /// <summary>
        /// Asks ReadDataBlock for as many words as the type needs and decodes the result from word
        /// 0.
        /// </summary>
        private void buttonRead_Click(object sender, EventArgs e)
        {
            ModbusDataConvert D = new ModbusDataConvert();
            // The cases compare the combo text with fixed names, so the resource strings that fill
            // comboBoxTyp must match them exactly. Text that matches no case reads nothing and
            // shows nothing.
            switch (comboBoxTyp.Text)
            {
                case "UWord16":
                    // 16-bit types read one register. 32-bit integers and Float read two registers
                    // starting at the address. Results are appended, so this list shows the oldest
                    // first, unlike the error and event lists.
                    D.Data = km.ReadDataBlock((uint)numericUpDownSeriel.Value, (ushort)numericUpDownAddress.Value, 1);
                    listBoxData.Items.Add(D.ToUInt16(0).ToString());
                    break;
                case "SWord16":
                    D.Data = km.ReadDataBlock((uint)numericUpDownSeriel.Value, (ushort)numericUpDownAddress.Value, 1);
                    listBoxData.Items.Add(D.ToInt16(0).ToString());
                    break;
                case "UWord32":
                    D.Data = km.ReadDataBlock((uint)numericUpDownSeriel.Value, (ushort)numericUpDownAddress.Value, 2);
                    listBoxData.Items.Add(D.ToUInt32(0).ToString());
                    break;
                case "SWord32":
                    D.Data = km.ReadDataBlock((uint)numericUpDownSeriel.Value, (ushort)numericUpDownAddress.Value, 2);
                    listBoxData.Items.Add(D.ToInt32(0).ToString());
                    break;
                case "Float":
                    D.Data = km.ReadDataBlock((uint)numericUpDownSeriel.Value, (ushort)numericUpDownAddress.Value, 2);
                    // float.ToString uses the current culture, so the decimal separator shown
                    // follows the user's settings.
                    listBoxData.Items.Add(D.ToSingle(0).ToString());
                    break;
            }
        }
        private void checkBoxHexData_CheckedChanged(object sender, EventArgs e)
        {
            // Hexadecimal changes only how the field shows and parses its value. The value the
            // buttons use does not change.
            numericUpDownData.Hexadecimal = checkBoxHexData.Checked;
        }

        private void checkBoxHexAddress_CheckedChanged(object sender, EventArgs e)
        {
            // As for the data field, only the address field's display and parsing switch to
            // hexadecimal.
            numericUpDownAddress.Hexadecimal = checkBoxHexAddress.Checked;
        }

        /// <summary>
        /// components is disposed only on an explicit Dispose, not from a finalizer. The base call
        /// then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, positions and sizes come from the resource file through ApplyResources. The five
        /// comboBoxTyp items are resource strings as well. The decimal arrays are lo, mid, hi and
        /// flags, and a flags value of -2147483648 sets the sign. So the data field runs from
        /// -10000000 to 10000000 with five decimal places. The address field runs from 0 to 65534.
        /// The serial field runs from 1 to 2 × 4294967296 + 1410065408 = 10000000000 and starts at
        /// 1.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServicePanel));
            this.label4 = new System.Windows.Forms.Label();
            this.listBoxEvent = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.listBoxError = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxModule = new System.Windows.Forms.ListBox();
            this.listViewModule = new System.Windows.Forms.ListView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxHexAddress = new System.Windows.Forms.CheckBox();
            this.checkBoxHexData = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxTyp = new System.Windows.Forms.ComboBox();
            this.listBoxData = new System.Windows.Forms.ListBox();
            this.buttonRead = new System.Windows.Forms.Button();
            this.buttonSend = new System.Windows.Forms.Button();
            this.labelData = new System.Windows.Forms.Label();
            this.numericUpDownData = new System.Windows.Forms.NumericUpDown();
            this.labelAddress = new System.Windows.Forms.Label();
            this.numericUpDownAddress = new System.Windows.Forms.NumericUpDown();
            this.labelSerial = new System.Windows.Forms.Label();
            this.numericUpDownSeriel = new System.Windows.Forms.NumericUpDown();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSeriel)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // listBoxEvent
            // 
            this.listBoxEvent.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxEvent, "listBoxEvent");
            this.listBoxEvent.Name = "listBoxEvent";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // listBoxError
            // 
            this.listBoxError.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxError, "listBoxError");
            this.listBoxError.Name = "listBoxError";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // listBoxModule
            // 
            this.listBoxModule.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxModule, "listBoxModule");
            this.listBoxModule.Name = "listBoxModule";
            this.listBoxModule.SelectedIndexChanged += new System.EventHandler(this.listBoxModule_SelectedIndexChanged);
            // 
            // listViewModule
            // 
            resources.ApplyResources(this.listViewModule, "listViewModule");
            this.listViewModule.Name = "listViewModule";
            this.listViewModule.UseCompatibleStateImageBehavior = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxHexAddress);
            this.groupBox1.Controls.Add(this.checkBoxHexData);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.comboBoxTyp);
            this.groupBox1.Controls.Add(this.listBoxData);
            this.groupBox1.Controls.Add(this.buttonRead);
            this.groupBox1.Controls.Add(this.buttonSend);
            this.groupBox1.Controls.Add(this.labelData);
            this.groupBox1.Controls.Add(this.numericUpDownData);
            this.groupBox1.Controls.Add(this.labelAddress);
            this.groupBox1.Controls.Add(this.numericUpDownAddress);
            this.groupBox1.Controls.Add(this.labelSerial);
            this.groupBox1.Controls.Add(this.numericUpDownSeriel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxHexAddress
            // 
            resources.ApplyResources(this.checkBoxHexAddress, "checkBoxHexAddress");
            this.checkBoxHexAddress.Name = "checkBoxHexAddress";
            this.checkBoxHexAddress.UseVisualStyleBackColor = true;
            this.checkBoxHexAddress.CheckedChanged += new System.EventHandler(this.checkBoxHexAddress_CheckedChanged);
            // 
            // checkBoxHexData
            // 
            resources.ApplyResources(this.checkBoxHexData, "checkBoxHexData");
            this.checkBoxHexData.Name = "checkBoxHexData";
            this.checkBoxHexData.UseVisualStyleBackColor = true;
            this.checkBoxHexData.CheckedChanged += new System.EventHandler(this.checkBoxHexData_CheckedChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // comboBoxTyp
            // 
            this.comboBoxTyp.FormattingEnabled = true;
            this.comboBoxTyp.Items.AddRange(new object[] {
            resources.GetString("comboBoxTyp.Items"),
            resources.GetString("comboBoxTyp.Items1"),
            resources.GetString("comboBoxTyp.Items2"),
            resources.GetString("comboBoxTyp.Items3"),
            resources.GetString("comboBoxTyp.Items4")});
            resources.ApplyResources(this.comboBoxTyp, "comboBoxTyp");
            this.comboBoxTyp.Name = "comboBoxTyp";
            // 
            // listBoxData
            // 
            this.listBoxData.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxData, "listBoxData");
            this.listBoxData.Name = "listBoxData";
            // 
            // buttonRead
            // 
            resources.ApplyResources(this.buttonRead, "buttonRead");
            this.buttonRead.Name = "buttonRead";
            this.buttonRead.UseVisualStyleBackColor = true;
            this.buttonRead.Click += new System.EventHandler(this.buttonRead_Click);
            // 
            // buttonSend
            // 
            resources.ApplyResources(this.buttonSend, "buttonSend");
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // labelData
            // 
            resources.ApplyResources(this.labelData, "labelData");
            this.labelData.Name = "labelData";
            // 
            // numericUpDownData
            // 
            this.numericUpDownData.DecimalPlaces = 5;
            resources.ApplyResources(this.numericUpDownData, "numericUpDownData");
            this.numericUpDownData.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.numericUpDownData.Minimum = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
            this.numericUpDownData.Name = "numericUpDownData";
            // 
            // labelAddress
            // 
            resources.ApplyResources(this.labelAddress, "labelAddress");
            this.labelAddress.Name = "labelAddress";
            // 
            // numericUpDownAddress
            // 
            resources.ApplyResources(this.numericUpDownAddress, "numericUpDownAddress");
            this.numericUpDownAddress.Maximum = new decimal(new int[] {
            65534,
            0,
            0,
            0});
            this.numericUpDownAddress.Name = "numericUpDownAddress";
            // 
            // labelSerial
            // 
            resources.ApplyResources(this.labelSerial, "labelSerial");
            this.labelSerial.Name = "labelSerial";
            // 
            // numericUpDownSeriel
            // 
            resources.ApplyResources(this.numericUpDownSeriel, "numericUpDownSeriel");
            this.numericUpDownSeriel.Maximum = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            this.numericUpDownSeriel.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownSeriel.Name = "numericUpDownSeriel";
            this.numericUpDownSeriel.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // ServicePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.listViewModule);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.listBoxEvent);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.listBoxError);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBoxModule);
            this.Name = "ServicePanel";
            this.Load += new System.EventHandler(this.ServicePanel_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSeriel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
