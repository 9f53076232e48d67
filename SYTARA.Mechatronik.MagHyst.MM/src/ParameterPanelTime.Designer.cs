namespace SYTARA.Mechatronik.MagHyst.MM
{
    partial class ParameterPanelTime
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components ;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose() ;
            }
            base.Dispose( disposing ) ;
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterPanelTime)) ;
            this.groupBox_t = new System.Windows.Forms.GroupBox() ;
            this.numericUpDownImax = new SYTARA.Mechatronik.Controls.NumericTextBox() ;
            this.labelImax = new System.Windows.Forms.Label() ;
            this.labelIAmp = new System.Windows.Forms.Label() ;
            this.label1 = new System.Windows.Forms.Label() ;
            this.label_dt = new System.Windows.Forms.Label() ;
            this.groupBoxIU = new System.Windows.Forms.GroupBox() ;
            this.minDtErrorText = new System.Windows.Forms.Label() ;
            this.numericUpDown_t2 = new SYTARA.Mechatronik.Controls.NumericTextBox() ;
            this.numericUpDown_t = new SYTARA.Mechatronik.Controls.NumericTextBox() ;
            this.numericUpDownUmax = new SYTARA.Mechatronik.Controls.NumericTextBox() ;
            this.label3 = new System.Windows.Forms.Label() ;
            this.numericUpDown_dt = new SYTARA.Mechatronik.Controls.NumericTextBox() ;
            this.labelImin = new System.Windows.Forms.Label() ;
            this.groupBoxMeasurementChannel = new System.Windows.Forms.GroupBox() ;
            this.checkBoxOffsetChannel1 = new System.Windows.Forms.CheckBox() ;
            this.checkBoxMeasureChannel4 = new System.Windows.Forms.CheckBox() ;
            this.checkBoxMeasureChannel1 = new System.Windows.Forms.CheckBox() ;
            this.diodenBox1 = new System.Windows.Forms.GroupBox() ;
            this.EmissionCoefficientNumericTextBox = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.EmissionCoefficientLabel = new System.Windows.Forms.Label();
            this.SaturationCurrentNumericTextBox = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.SaturationCurrentLabel = new System.Windows.Forms.Label();
            this.DiodenTemperaturNumericTextBox2 = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.DiodenListBox = new System.Windows.Forms.ListBox() ;
            this.DiodenSelectionLabel = new System.Windows.Forms.Label() ;
            this.DiodenTemperaturelabel = new System.Windows.Forms.Label() ;
            this.pictureBox1 = new System.Windows.Forms.PictureBox() ;
            this.diode_checked = new System.Windows.Forms.CheckBox() ;
            this.groupBox_Resistance = new System.Windows.Forms.GroupBox() ;
            this.numericTextBox_Resistance = new SYTARA.Mechatronik.Controls.NumericTextBox() ;
            this.label2 = new System.Windows.Forms.Label() ;
            this.MultiSRMGroupBox = new System.Windows.Forms.GroupBox() ;
            this.multiSRMCheckbox = new System.Windows.Forms.CheckBox() ;
            this.MultiSRMTextBox = new System.Windows.Forms.TextBox() ;
            this.propertiesGroupBox = new System.Windows.Forms.GroupBox() ;
            this.numericTextBox_CoilWindings = new SYTARA.Mechatronik.Controls.NumericTextBox() ;
            this.coilWindingsLabel = new System.Windows.Forms.Label() ;
            this.groupBox_t.SuspendLayout() ;
            this.groupBoxIU.SuspendLayout() ;
            this.groupBoxMeasurementChannel.SuspendLayout() ;
            this.diodenBox1.SuspendLayout() ;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit() ;
            this.groupBox_Resistance.SuspendLayout() ;
            this.MultiSRMGroupBox.SuspendLayout() ;
            this.propertiesGroupBox.SuspendLayout() ;
            this.SuspendLayout() ;
            // 
            // groupBox_t
            // 
            this.groupBox_t.Controls.Add( this.numericUpDownImax ) ;
            this.groupBox_t.Controls.Add( this.labelImax ) ;
            this.groupBox_t.Controls.Add( this.labelIAmp ) ;
            resources.ApplyResources( this.groupBox_t, "groupBox_t" ) ;
            this.groupBox_t.Name = "groupBox_t" ;
            this.groupBox_t.TabStop = false ;
            // 
            // numericUpDownImax
            // 
            this.numericUpDownImax.AllowEmptyText = true ;
            this.numericUpDownImax.AllowNegativeTextValue = true ;
            this.numericUpDownImax.AllowTextValueGreaterMaximum = true ;
            this.numericUpDownImax.AllowTextValueLessMinimum = true ;
            this.numericUpDownImax.AllowWrongChars = false ;
            this.numericUpDownImax.AllowWrongDigits = false ;
            this.numericUpDownImax.DecimalPlaces = 4 ;
            this.numericUpDownImax.DecimalPlacesShow = false ;
            this.numericUpDownImax.DefaultValue = new decimal( new int[] {
            1,
            0,
            0,
            0}) ;
            this.numericUpDownImax.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownImax.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownImax.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDownImax.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText ;
            resources.ApplyResources( this.numericUpDownImax, "numericUpDownImax" ) ;
            this.numericUpDownImax.ForeColor = System.Drawing.SystemColors.WindowText ;
            this.numericUpDownImax.Maximum = new decimal( new int[] {
            10,
            0,
            0,
            0}) ;
            this.numericUpDownImax.Minimum = new decimal( new int[] {
            10,
            0,
            0,
            -2147483648}) ;
            this.numericUpDownImax.Name = "numericUpDownImax" ;
            this.numericUpDownImax.Value = new decimal( new int[] {
            5,
            0,
            0,
            65536}) ;
            this.numericUpDownImax.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDownImax.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
            this.numericUpDownImax.TextChanged += new System.EventHandler( this.numericUpDownImax_ValueChanged ) ;
            // 
            // labelImax
            // 
            resources.ApplyResources( this.labelImax, "labelImax" ) ;
            this.labelImax.Name = "labelImax" ;
            // 
            // labelIAmp
            // 
            resources.ApplyResources( this.labelIAmp, "labelIAmp" ) ;
            this.labelIAmp.Name = "labelIAmp" ;
            // 
            // label1
            // 
            resources.ApplyResources( this.label1, "label1" ) ;
            this.label1.Name = "label1" ;
            // 
            // label_dt
            // 
            resources.ApplyResources( this.label_dt, "label_dt" ) ;
            this.label_dt.Name = "label_dt" ;
            // 
            // groupBoxIU
            // 
            this.groupBoxIU.Controls.Add( this.minDtErrorText ) ;
            this.groupBoxIU.Controls.Add( this.numericUpDown_t2 ) ;
            this.groupBoxIU.Controls.Add( this.numericUpDown_t ) ;
            this.groupBoxIU.Controls.Add( this.numericUpDownUmax ) ;
            this.groupBoxIU.Controls.Add( this.label3 ) ;
            this.groupBoxIU.Controls.Add( this.numericUpDown_dt ) ;
            this.groupBoxIU.Controls.Add( this.label1 ) ;
            this.groupBoxIU.Controls.Add( this.label_dt ) ;
            this.groupBoxIU.Controls.Add( this.labelImin ) ;
            resources.ApplyResources( this.groupBoxIU, "groupBoxIU" ) ;
            this.groupBoxIU.Name = "groupBoxIU" ;
            this.groupBoxIU.TabStop = false ;
            this.groupBoxIU.Enter += new System.EventHandler( this.GroupBoxIU_Enter ) ;
            // 
            // minDtErrorText
            // 
            resources.ApplyResources( this.minDtErrorText, "minDtErrorText" ) ;
            this.minDtErrorText.Name = "minDtErrorText" ;
            // 
            // numericUpDown_t2
            // 
            this.numericUpDown_t2.AllowEmptyText = true ;
            this.numericUpDown_t2.AllowNegativeTextValue = false ;
            this.numericUpDown_t2.AllowTextValueGreaterMaximum = false ;
            this.numericUpDown_t2.AllowTextValueLessMinimum = true ;
            this.numericUpDown_t2.AllowWrongChars = false ;
            this.numericUpDown_t2.AllowWrongDigits = false ;
            this.numericUpDown_t2.DecimalPlaces = 0 ;
            this.numericUpDown_t2.DecimalPlacesShow = false ;
            this.numericUpDown_t2.DefaultValue = new decimal( new int[] {
            1,
            0,
            0,
            0}) ;
            this.numericUpDown_t2.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDown_t2.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDown_t2.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDown_t2.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText ;
            resources.ApplyResources( this.numericUpDown_t2, "numericUpDown_t2" ) ;
            this.numericUpDown_t2.ForeColor = System.Drawing.SystemColors.WindowText ;
            this.numericUpDown_t2.Maximum = new decimal( new int[] {
            10000,
            0,
            0,
            0}) ;
            this.numericUpDown_t2.Minimum = new decimal( new int[] {
            0,
            0,
            0,
            0}) ;
            this.numericUpDown_t2.Name = "numericUpDown_t2" ;
            this.numericUpDown_t2.Value = new decimal( new int[] {
            50,
            0,
            0,
            0}) ;
            this.numericUpDown_t2.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDown_t2.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
            this.numericUpDown_t2.TextChanged += new System.EventHandler( this.NumericUpDown_dt_ValueChanged ) ;
            // 
            // numericUpDown_t
            // 
            this.numericUpDown_t.AllowEmptyText = true ;
            this.numericUpDown_t.AllowNegativeTextValue = false ;
            this.numericUpDown_t.AllowTextValueGreaterMaximum = false ;
            this.numericUpDown_t.AllowTextValueLessMinimum = true ;
            this.numericUpDown_t.AllowWrongChars = false ;
            this.numericUpDown_t.AllowWrongDigits = false ;
            this.numericUpDown_t.DecimalPlaces = 2 ;
            this.numericUpDown_t.DecimalPlacesShow = false ;
            this.numericUpDown_t.DefaultValue = new decimal( new int[] {
            1,
            0,
            0,
            0}) ;
            this.numericUpDown_t.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDown_t.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDown_t.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDown_t.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText ;
            resources.ApplyResources( this.numericUpDown_t, "numericUpDown_t" ) ;
            this.numericUpDown_t.ForeColor = System.Drawing.SystemColors.WindowText ;
            this.numericUpDown_t.Maximum = new decimal( new int[] {
            10000,
            0,
            0,
            0}) ;
            this.numericUpDown_t.Minimum = new decimal( new int[] {
            0,
            0,
            0,
            0}) ;
            this.numericUpDown_t.Name = "numericUpDown_t" ;
            this.numericUpDown_t.Value = new decimal( new int[] {
            50,
            0,
            0,
            0}) ;
            this.numericUpDown_t.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDown_t.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
            this.numericUpDown_t.TextChanged += new System.EventHandler( this.NumericUpDown_dt_ValueChanged ) ;
            // 
            // numericUpDownUmax
            // 
            this.numericUpDownUmax.AllowEmptyText = true ;
            this.numericUpDownUmax.AllowNegativeTextValue = true ;
            this.numericUpDownUmax.AllowTextValueGreaterMaximum = false ;
            this.numericUpDownUmax.AllowTextValueLessMinimum = true ;
            this.numericUpDownUmax.AllowWrongChars = false ;
            this.numericUpDownUmax.AllowWrongDigits = false ;
            this.numericUpDownUmax.DecimalPlaces = 3 ;
            this.numericUpDownUmax.DecimalPlacesShow = false ;
            this.numericUpDownUmax.DefaultValue = new decimal( new int[] {
            1,
            0,
            0,
            0}) ;
            this.numericUpDownUmax.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownUmax.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownUmax.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDownUmax.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText ;
            resources.ApplyResources( this.numericUpDownUmax, "numericUpDownUmax" ) ;
            this.numericUpDownUmax.ForeColor = System.Drawing.SystemColors.WindowText ;
            this.numericUpDownUmax.Maximum = new decimal( new int[] {
            150,
            0,
            0,
            0}) ;
            this.numericUpDownUmax.Minimum = new decimal( new int[] {
            150,
            0,
            0,
            -2147483648}) ;
            this.numericUpDownUmax.Name = "numericUpDownUmax" ;
            this.numericUpDownUmax.Value = new decimal( new int[] {
            16,
            0,
            0,
            0}) ;
            this.numericUpDownUmax.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDownUmax.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
            this.numericUpDownUmax.TextChanged += new System.EventHandler( this.NumericUpDownUmax_ValueChanged ) ;
            // 
            // label3
            // 
            resources.ApplyResources( this.label3, "label3" ) ;
            this.label3.Name = "label3" ;
            // 
            // numericUpDown_dt
            // 
            this.numericUpDown_dt.AllowEmptyText = true ;
            this.numericUpDown_dt.AllowNegativeTextValue = false ;
            this.numericUpDown_dt.AllowTextValueGreaterMaximum = false ;
            this.numericUpDown_dt.AllowTextValueLessMinimum = true ;
            this.numericUpDown_dt.AllowWrongChars = false ;
            this.numericUpDown_dt.AllowWrongDigits = false ;
            this.numericUpDown_dt.DecimalPlaces = 4 ;
            this.numericUpDown_dt.DecimalPlacesShow = false ;
            this.numericUpDown_dt.DefaultValue = new decimal( new int[] {
            1,
            0,
            0,
            0}) ;
            this.numericUpDown_dt.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDown_dt.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDown_dt.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDown_dt.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText ;
            resources.ApplyResources( this.numericUpDown_dt, "numericUpDown_dt" ) ;
            this.numericUpDown_dt.ForeColor = System.Drawing.SystemColors.WindowText ;
            this.numericUpDown_dt.Maximum = new decimal( new int[] {
            4,
            0,
            0,
            0}) ;
            this.numericUpDown_dt.Minimum = new decimal( new int[] {
            33,
            0,
            0,
            196608}) ;
            this.numericUpDown_dt.Name = "numericUpDown_dt" ;
            this.numericUpDown_dt.Value = new decimal( new int[] {
            33,
            0,
            0,
            196608}) ;
            this.numericUpDown_dt.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDown_dt.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
            this.numericUpDown_dt.TextChanged += new System.EventHandler( this.NumericUpDown_dt_ValueChanged ) ;
            // 
            // labelImin
            // 
            resources.ApplyResources( this.labelImin, "labelImin" ) ;
            this.labelImin.Name = "labelImin" ;
            // 
            // groupBoxMeasurementChannel
            // 
            this.groupBoxMeasurementChannel.Controls.Add( this.checkBoxOffsetChannel1 ) ;
            this.groupBoxMeasurementChannel.Controls.Add( this.checkBoxMeasureChannel4 ) ;
            this.groupBoxMeasurementChannel.Controls.Add( this.checkBoxMeasureChannel1 ) ;
            resources.ApplyResources( this.groupBoxMeasurementChannel, "groupBoxMeasurementChannel" ) ;
            this.groupBoxMeasurementChannel.Name = "groupBoxMeasurementChannel" ;
            this.groupBoxMeasurementChannel.TabStop = false ;
            // 
            // checkBoxOffsetChannel1
            // 
            resources.ApplyResources( this.checkBoxOffsetChannel1, "checkBoxOffsetChannel1" ) ;
            this.checkBoxOffsetChannel1.Name = "checkBoxOffsetChannel1" ;
            this.checkBoxOffsetChannel1.UseVisualStyleBackColor = true ;
            this.checkBoxOffsetChannel1.CheckedChanged += new System.EventHandler( this.CheckBoxOffsetChannel1_CheckedChanged ) ;
            // 
            // checkBoxMeasureChannel4
            // 
            resources.ApplyResources( this.checkBoxMeasureChannel4, "checkBoxMeasureChannel4" ) ;
            this.checkBoxMeasureChannel4.Name = "checkBoxMeasureChannel4" ;
            this.checkBoxMeasureChannel4.UseVisualStyleBackColor = true ;
            this.checkBoxMeasureChannel4.CheckedChanged += new System.EventHandler( this.CheckBoxMeasureChannel4_CheckedChanged ) ;
            // 
            // checkBoxMeasureChannel1
            // 
            resources.ApplyResources( this.checkBoxMeasureChannel1, "checkBoxMeasureChannel1" ) ;
            this.checkBoxMeasureChannel1.Name = "checkBoxMeasureChannel1" ;
            this.checkBoxMeasureChannel1.UseVisualStyleBackColor = true ;
            this.checkBoxMeasureChannel1.CheckedChanged += new System.EventHandler( this.CheckBoxMeasureChannel1_CheckedChanged ) ;
            // 
            // diodenBox1
            // 
            this.diodenBox1.Controls.Add( this.EmissionCoefficientNumericTextBox);
            this.diodenBox1.Controls.Add( this.EmissionCoefficientLabel);
            this.diodenBox1.Controls.Add( this.SaturationCurrentNumericTextBox);
            this.diodenBox1.Controls.Add( this.SaturationCurrentLabel);
            this.diodenBox1.Controls.Add( this.DiodenTemperaturNumericTextBox2) ;
            this.diodenBox1.Controls.Add( this.DiodenListBox) ;
            this.diodenBox1.Controls.Add( this.DiodenSelectionLabel) ;
            this.diodenBox1.Controls.Add( this.DiodenTemperaturelabel) ;
            this.diodenBox1.Controls.Add( this.pictureBox1) ;
            this.diodenBox1.Controls.Add( this.diode_checked) ;
            resources.ApplyResources( this.diodenBox1, "diodenBox1" ) ;
            this.diodenBox1.Name = "diodenBox1" ;
            this.diodenBox1.TabStop = false ;
            // 
            // EmissionCoefficientNumericTextBox
            // 
            this.EmissionCoefficientNumericTextBox.AllowEmptyText = true;
            this.EmissionCoefficientNumericTextBox.AllowNegativeTextValue = true;
            this.EmissionCoefficientNumericTextBox.AllowTextValueGreaterMaximum = true;
            this.EmissionCoefficientNumericTextBox.AllowTextValueLessMinimum = true;
            this.EmissionCoefficientNumericTextBox.AllowWrongChars = false;
            this.EmissionCoefficientNumericTextBox.AllowWrongDigits = false;
            this.EmissionCoefficientNumericTextBox.DecimalPlaces = 3;
            this.EmissionCoefficientNumericTextBox.DecimalPlacesShow = false;
            this.EmissionCoefficientNumericTextBox.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.EmissionCoefficientNumericTextBox.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.EmissionCoefficientNumericTextBox.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.EmissionCoefficientNumericTextBox.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.EmissionCoefficientNumericTextBox.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.EmissionCoefficientNumericTextBox, "EmissionCoefficientNumericTextBox");
            this.EmissionCoefficientNumericTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.EmissionCoefficientNumericTextBox.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.EmissionCoefficientNumericTextBox.Minimum = new decimal(new int[] {
            -1,
            -1,
            -1,
            -2147483648});
            this.EmissionCoefficientNumericTextBox.Name = "EmissionCoefficientNumericTextBox";
            this.EmissionCoefficientNumericTextBox.Value = new decimal(new int[] {
            1374,
            0,
            0,
            196608});
            this.EmissionCoefficientNumericTextBox.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.EmissionCoefficientNumericTextBox.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
            this.EmissionCoefficientNumericTextBox.TextChanged += new System.EventHandler(this.EmissionCoefficientNumericTextBox_ValueChanged);
            // 
            // EmissionCoefficientLabel
            // 
            resources.ApplyResources(this.EmissionCoefficientLabel, "EmissionCoefficientLabel");
            this.EmissionCoefficientLabel.Name = "EmissionCoefficientLabel";
            // 
            // SaturationCurrentNumericTextBox
            // 
            this.SaturationCurrentNumericTextBox.AllowEmptyText = true;
            this.SaturationCurrentNumericTextBox.AllowNegativeTextValue = true;
            this.SaturationCurrentNumericTextBox.AllowTextValueGreaterMaximum = true;
            this.SaturationCurrentNumericTextBox.AllowTextValueLessMinimum = true;
            this.SaturationCurrentNumericTextBox.AllowWrongChars = false;
            this.SaturationCurrentNumericTextBox.AllowWrongDigits = false;
            this.SaturationCurrentNumericTextBox.DecimalPlaces = 3;
            this.SaturationCurrentNumericTextBox.DecimalPlacesShow = false;
            this.SaturationCurrentNumericTextBox.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SaturationCurrentNumericTextBox.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.SaturationCurrentNumericTextBox.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.SaturationCurrentNumericTextBox.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.SaturationCurrentNumericTextBox.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.SaturationCurrentNumericTextBox, "SaturationCurrentNumericTextBox");
            this.SaturationCurrentNumericTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.SaturationCurrentNumericTextBox.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.SaturationCurrentNumericTextBox.Minimum = new decimal(new int[] {
            -1,
            -1,
            -1,
            -2147483648});
            this.SaturationCurrentNumericTextBox.Name = "SaturationCurrentNumericTextBox";
            this.SaturationCurrentNumericTextBox.Value = new decimal(new int[] {
            1796,
            0,
            0,
            196608});
            this.SaturationCurrentNumericTextBox.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.SaturationCurrentNumericTextBox.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
            this.SaturationCurrentNumericTextBox.TextChanged += new System.EventHandler(this.SaturationCurrentNumericTextBox_ValueChanged);
            // 
            // SaturationCurrentLabel
            // 
            resources.ApplyResources(this.SaturationCurrentLabel, "SaturationCurrentLabel");
            this.SaturationCurrentLabel.Name = "SaturationCurrentLabel";
            // 
            // DiodenTemperaturNumericTextBox2
            // 
            this.DiodenTemperaturNumericTextBox2.AllowEmptyText = true;
            this.DiodenTemperaturNumericTextBox2.AllowNegativeTextValue = true;
            this.DiodenTemperaturNumericTextBox2.AllowTextValueGreaterMaximum = true;
            this.DiodenTemperaturNumericTextBox2.AllowTextValueLessMinimum = true;
            this.DiodenTemperaturNumericTextBox2.AllowWrongChars = false;
            this.DiodenTemperaturNumericTextBox2.AllowWrongDigits = false;
            this.DiodenTemperaturNumericTextBox2.DecimalPlaces = 3;
            this.DiodenTemperaturNumericTextBox2.DecimalPlacesShow = false;
            this.DiodenTemperaturNumericTextBox2.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.DiodenTemperaturNumericTextBox2.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.DiodenTemperaturNumericTextBox2.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.DiodenTemperaturNumericTextBox2.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.DiodenTemperaturNumericTextBox2.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.DiodenTemperaturNumericTextBox2, "DiodenTemperaturNumericTextBox2");
            this.DiodenTemperaturNumericTextBox2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.DiodenTemperaturNumericTextBox2.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.DiodenTemperaturNumericTextBox2.Minimum = new decimal(new int[] {
            270,
            0,
            0,
            -2147483648});
            this.DiodenTemperaturNumericTextBox2.Name = "DiodenTemperaturNumericTextBox2";
            this.DiodenTemperaturNumericTextBox2.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.DiodenTemperaturNumericTextBox2.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.DiodenTemperaturNumericTextBox2.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
            this.DiodenTemperaturNumericTextBox2.TextChanged += new System.EventHandler(this.DiodenTemperaturNumericTextBox2_ValueChanged);
            // 
            // DiodenListBox
            // 
            this.DiodenListBox.AllowDrop = true ;
            resources.ApplyResources( this.DiodenListBox, "DiodenListBox" ) ;
            this.DiodenListBox.FormattingEnabled = true ;
            this.DiodenListBox.Items.AddRange( new object[] {
            resources.GetString( "DiodenListBox.Items" ),
            resources.GetString( "DiodenListBox.Items1" ),
            resources.GetString( "DiodenListBox.Items2" ),
            resources.GetString( "DiodenListBox.Items3" ),
            resources.GetString( "DiodenListBox.Items4" ),
            resources.GetString( "DiodenListBox.Items5" ),
            resources.GetString( "DiodenListBox.Items6" ),
            resources.GetString( "DiodenListBox.Items7" )} ) ;
            this.DiodenListBox.Name = "DiodenListBox" ;
            this.DiodenListBox.TabStop = false ;
            this.DiodenListBox.SelectedIndexChanged += new System.EventHandler( this.DiodenListBox_ValueChanged ) ;
            // 
            // DiodenSelectionLabel
            // 
            resources.ApplyResources( this.DiodenSelectionLabel, "DiodenSelectionLabel" ) ;
            this.DiodenSelectionLabel.Name = "DiodenSelectionLabel" ;
            // 
            // DiodenTemperaturelabel
            // 
            resources.ApplyResources( this.DiodenTemperaturelabel, "DiodenTemperaturelabel" ) ;
            this.DiodenTemperaturelabel.Name = "DiodenTemperaturelabel" ;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::SYTARA.Mechatronik.MagHyst.MM.Properties.Resources.diodenblock ;
            this.pictureBox1.InitialImage = global::SYTARA.Mechatronik.MagHyst.MM.Properties.Resources.diodenblock ;
            resources.ApplyResources( this.pictureBox1, "pictureBox1" ) ;
            this.pictureBox1.Name = "pictureBox1" ;
            this.pictureBox1.TabStop = false ;
            // 
            // diode_checked
            // 
            resources.ApplyResources( this.diode_checked, "diode_checked" ) ;
            this.diode_checked.Name = "diode_checked" ;
            this.diode_checked.UseVisualStyleBackColor = true ;
            this.diode_checked.CheckedChanged += new System.EventHandler( this.Diode_checked_CheckedChanged) ;
            // 
            // groupBox_Resistance
            // 
            this.groupBox_Resistance.Controls.Add( this.numericTextBox_Resistance ) ;
            this.groupBox_Resistance.Controls.Add( this.label2 ) ;
            resources.ApplyResources( this.groupBox_Resistance, "groupBox_Resistance" ) ;
            this.groupBox_Resistance.Name = "groupBox_Resistance" ;
            this.groupBox_Resistance.TabStop = false ;
            // 
            // numericTextBox_Resistance
            // 
            this.numericTextBox_Resistance.AllowEmptyText = false ;
            this.numericTextBox_Resistance.AllowNegativeTextValue = false ;
            this.numericTextBox_Resistance.AllowTextValueGreaterMaximum = false ;
            this.numericTextBox_Resistance.AllowTextValueLessMinimum = false ;
            this.numericTextBox_Resistance.AllowWrongChars = false ;
            this.numericTextBox_Resistance.AllowWrongDigits = false ;
            this.numericTextBox_Resistance.DecimalPlaces = 0 ;
            this.numericTextBox_Resistance.DecimalPlacesShow = false ;
            this.numericTextBox_Resistance.DefaultValue = new decimal( new int[] {
            100,
            0,
            0,
            0}) ;
            this.numericTextBox_Resistance.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericTextBox_Resistance.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericTextBox_Resistance.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericTextBox_Resistance.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText ;
            resources.ApplyResources( this.numericTextBox_Resistance, "numericTextBox_Resistance" ) ;
            this.numericTextBox_Resistance.ForeColor = System.Drawing.SystemColors.WindowText ;
            this.numericTextBox_Resistance.Maximum = new decimal( new int[] {
            50000,
            0,
            0,
            0}) ;
            this.numericTextBox_Resistance.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0}) ;
            this.numericTextBox_Resistance.Name = "numericTextBox_Resistance" ;
            this.numericTextBox_Resistance.Value = new decimal( new int[] {
            10,
            0,
            0,
            0}) ;
            this.numericTextBox_Resistance.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericTextBox_Resistance.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
            this.numericTextBox_Resistance.TextChanged += new System.EventHandler( this.NumericTextBox_Resistance_TextChanged ) ;
            // 
            // label2
            // 
            resources.ApplyResources( this.label2, "label2" ) ;
            this.label2.Name = "label2" ;
            // 
            // MultiSRMGroupBox
            // 
            this.MultiSRMGroupBox.Controls.Add( this.multiSRMCheckbox ) ;
            this.MultiSRMGroupBox.Controls.Add( this.MultiSRMTextBox ) ;
            resources.ApplyResources( this.MultiSRMGroupBox, "MultiSRMGroupBox" ) ;
            this.MultiSRMGroupBox.Name = "MultiSRMGroupBox" ;
            this.MultiSRMGroupBox.TabStop = false ;
            // 
            // multiSRMCheckbox
            // 
            resources.ApplyResources( this.multiSRMCheckbox, "multiSRMCheckbox" ) ;
            this.multiSRMCheckbox.Name = "multiSRMCheckbox" ;
            this.multiSRMCheckbox.UseVisualStyleBackColor = true ;
            this.multiSRMCheckbox.CheckedChanged += new System.EventHandler( this.MultiSRMCheckbox_CheckedChanged ) ;
            // 
            // MultiSRMTextBox
            // 
            this.MultiSRMTextBox.AcceptsReturn = true ;
            resources.ApplyResources( this.MultiSRMTextBox, "MultiSRMTextBox" ) ;
            this.MultiSRMTextBox.Name = "MultiSRMTextBox" ;
            this.MultiSRMTextBox.TextChanged += new System.EventHandler( this.MultiSRMTextBox_TextChanged ) ;
            // 
            // propertiesGroupBox
            // 
            this.propertiesGroupBox.Controls.Add( this.numericTextBox_CoilWindings ) ;
            this.propertiesGroupBox.Controls.Add( this.coilWindingsLabel ) ;
            resources.ApplyResources( this.propertiesGroupBox, "propertiesGroupBox" ) ;
            this.propertiesGroupBox.Name = "propertiesGroupBox" ;
            this.propertiesGroupBox.TabStop = false ;
            // 
            // numericTextBox_CoilWindings
            // 
            this.numericTextBox_CoilWindings.AllowEmptyText = false ;
            this.numericTextBox_CoilWindings.AllowNegativeTextValue = false ;
            this.numericTextBox_CoilWindings.AllowTextValueGreaterMaximum = false ;
            this.numericTextBox_CoilWindings.AllowTextValueLessMinimum = false ;
            this.numericTextBox_CoilWindings.AllowWrongChars = false ;
            this.numericTextBox_CoilWindings.AllowWrongDigits = false ;
            this.numericTextBox_CoilWindings.DecimalPlaces = 0 ;
            this.numericTextBox_CoilWindings.DecimalPlacesShow = false ;
            this.numericTextBox_CoilWindings.DefaultValue = new decimal( new int[] {
            100,
            0,
            0,
            0}) ;
            this.numericTextBox_CoilWindings.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericTextBox_CoilWindings.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericTextBox_CoilWindings.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericTextBox_CoilWindings.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText ;
            resources.ApplyResources( this.numericTextBox_CoilWindings, "numericTextBox_CoilWindings" ) ;
            this.numericTextBox_CoilWindings.ForeColor = System.Drawing.SystemColors.WindowText ;
            this.numericTextBox_CoilWindings.Maximum = new decimal( new int[] {
            50000000,
            0,
            0,
            0}) ;
            this.numericTextBox_CoilWindings.Minimum = new decimal( new int[] {
            0,
            0,
            0,
            0}) ;
            this.numericTextBox_CoilWindings.Name = "numericTextBox_CoilWindings" ;
            this.numericTextBox_CoilWindings.Value = new decimal( new int[] {
            0,
            0,
            0,
            0}) ;
            this.numericTextBox_CoilWindings.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericTextBox_CoilWindings.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
            this.numericTextBox_CoilWindings.TextChanged += new System.EventHandler( this.NumericTextBox_CoilWindings_TextChanged ) ;
            // 
            // coilWindingsLabel
            // 
            resources.ApplyResources( this.coilWindingsLabel, "coilWindingsLabel" ) ;
            this.coilWindingsLabel.Name = "coilWindingsLabel" ;
            // 
            // ParameterPanelTime
            // 
            resources.ApplyResources( this, "$this" ) ;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font ;
            this.Controls.Add( this.propertiesGroupBox ) ;
            this.Controls.Add( this.MultiSRMGroupBox ) ;
            this.Controls.Add( this.groupBox_Resistance ) ;
            this.Controls.Add( this.groupBoxIU ) ;
            this.Controls.Add( this.groupBox_t ) ;
            this.Controls.Add( this.groupBoxMeasurementChannel ) ;
            this.Controls.Add( this.diodenBox1 ) ;
            this.Name = "ParameterPanelTime" ;
            this.Load += new System.EventHandler( this.ParameterPanelTime_Load ) ;
            this.groupBox_t.ResumeLayout( false ) ;
            this.groupBox_t.PerformLayout() ;
            this.groupBoxIU.ResumeLayout( false ) ;
            this.groupBoxIU.PerformLayout() ;
            this.groupBoxMeasurementChannel.ResumeLayout( false ) ;
            this.groupBoxMeasurementChannel.PerformLayout() ;
            this.diodenBox1.ResumeLayout(false);
            this.diodenBox1.PerformLayout() ;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit() ;
            this.groupBox_Resistance.ResumeLayout( false ) ;
            this.groupBox_Resistance.PerformLayout() ;
            this.MultiSRMGroupBox.ResumeLayout( false ) ;
            this.MultiSRMGroupBox.PerformLayout() ;
            this.propertiesGroupBox.ResumeLayout( false ) ;
            this.propertiesGroupBox.PerformLayout() ;
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox_t;
        private System.Windows.Forms.Label label_dt;
        private System.Windows.Forms.GroupBox groupBoxIU;
        private System.Windows.Forms.Label labelIAmp;
        private System.Windows.Forms.Label labelImin;
        private System.Windows.Forms.Label labelImax;
        private System.Windows.Forms.Label label1;
        private Controls.NumericTextBox numericUpDownImax ;
        private Controls.NumericTextBox numericUpDownUmax;
        private Controls.NumericTextBox numericUpDown_t;
        private Controls.NumericTextBox numericUpDown_dt;
        private System.Windows.Forms.GroupBox groupBoxMeasurementChannel;
        private System.Windows.Forms.GroupBox diodenBox1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox diode_checked;
        private System.Windows.Forms.Label DiodenSelectionLabel;
        private System.Windows.Forms.ListBox DiodenListBox;
        private Controls.NumericTextBox DiodenTemperaturNumericTextBox2;
        private System.Windows.Forms.Label DiodenTemperaturelabel;
        private System.Windows.Forms.Label SaturationCurrentLabel;
        private Controls.NumericTextBox SaturationCurrentNumericTextBox;
        private Controls.NumericTextBox EmissionCoefficientNumericTextBox;
        private System.Windows.Forms.Label EmissionCoefficientLabel;
        private Controls.NumericTextBox numericTextBox_Resistance;
        private System.Windows.Forms.GroupBox groupBox_Resistance;
        private System.Windows.Forms.Label label2;
        private Controls.NumericTextBox numericUpDown_t2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox MultiSRMGroupBox;
        private System.Windows.Forms.TextBox MultiSRMTextBox;
        private System.Windows.Forms.CheckBox multiSRMCheckbox;
        private System.Windows.Forms.CheckBox checkBoxMeasureChannel4;
        private System.Windows.Forms.CheckBox checkBoxMeasureChannel1;
        private System.Windows.Forms.CheckBox checkBoxOffsetChannel1;
        private System.Windows.Forms.Label minDtErrorText;
        private System.Windows.Forms.GroupBox propertiesGroupBox;
        private Controls.NumericTextBox numericTextBox_CoilWindings;
        private System.Windows.Forms.Label coilWindingsLabel;
    }
}
