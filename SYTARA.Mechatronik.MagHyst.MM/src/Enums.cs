namespace SYTARA.Mechatronik.MagHyst.MM
{
    /// <summary>
    /// Violated parameter limits; CheckParameters collects them with |.
    /// </summary>
    [System.Flags]
    public enum ParameterError
    {
        noError = 0,
        minH = 1 << 0,
        minDA = 1 << 1,
        minDI = 1 << 2,
        DI_larger_DA = 1 << 3,
        minA_FE = 1 << 4,
        minL_FE = 1 << 5,
        minWP = 1 << 6,
        minWS = 1 << 7,
        max_dPsi_dt = 1 << 8,
        min_dPsi_dt = 1 << 9,
        max_dt = 1 << 10,
        min_dt = 1 << 11,
        maxImax = 1 << 12,
        maxImin = 1 << 13,
        minImax = 1 << 14,
        minImin = 1 << 15,
        min_bridge = 1 << 16,
        max_bridge = 1 << 17
    }

    /// <summary>
    /// Characteristics to compute, in the chart order of Parameters.AddChartProperties.
    /// </summary>
    [System.Flags]
    public enum MessobjectGraph
    {
        Psi_I = 1,
        Phi_Theta = 2,
        B_H = 4,
        J_H = 8,
        P_Hprim = 16
    }

    /// <summary>
    /// Connection of the test object; stored as int (1 = magnet system, 2 = ring core, 3 = rod, 4 = sheet).
    /// </summary>
    public enum MessobjectConnection
    {
        Primary = 1,
        Secondary = 2,
        Adapter = 3,
        AdapterSheet = 4,
        Feedback2 = 5
    }

    public enum MessobjectTyp
    {
        Manuell,
        Magnet,
        Toroidal,
        Linear,
        Sheet
    }

    public enum MeasureResistorSelection
    {
        RM1,
        RM1_RM2
    }

    /// <summary>
    /// Control loop input (curve parameter word 1, MUX_GK).
    /// </summary>
    public enum MuxGK_Value : ushort
    {
        S1_U_GK = 0,
        S2_Sek_GK = 2,
        S3_Prim_GK = 3
    }

    public enum MuxADC_Value : ushort
    {
        S5_U_Hall = 5
    }

    /// <summary>
    /// Error codes of the main module (HardwareErrorMessage.Typ).
    /// </summary>
    public enum ErrorMessageHM
    {
        GE_CURRENT_CHECK = 1,
        GE_MAX_CURRENT_TO_HIGH = 2,
        GE_MIN_CURRENT_TO_HIGH = 3,
        GE_MEASUREMENT_TOO_LONG = 4,
        GE_OFFSET_U = 5,
        GE_SEK_VOLTAGE_TO_HIGH = 6,
        GE_WRITE_FLASH = 7,
        GE_MIN_CURRENT_NOT_REACHED = 8,
        GE_MAX_CURRENT_NOT_REACHED = 9,
        GE_TIMER = 10,
        GE_SRAM = 11,
        GE_TEMPERATURE_TOO_HIGH = 12,
        GE_POWER_LIMIT = 13,
        GE_ENERGY_LIMIT = 14
    }

    /// <summary>
    /// Event codes of the main module (EventMessage.Typ); apart from the EventTyp values.
    /// E_BRIDGE_BALANCING is 103, the hint ParameterPanel.OnHintEvent waits for.
    /// </summary>
    public enum EventMessageHM
    {
        E_OFFSET_ADC_READY = 101,
        E_OFFSET_ADC_S2_READY = 102,
        E_BRIDGE_BALANCING = 103,
        E_OFFSET_U_READY = 104,
        E_OFFSET_DAC_C_S2_READY = 105,
        E_OFFSET_I_READY = 106
    }

    /// <summary>
    /// Module type numbers of the module table (2 and 3), as MainModule and ParameterPanelTime ask for them.
    /// </summary>
    public enum ModuleTypeNumber : ushort
    {
        SYTARA_K_MagHyst_HM = 2,
        BM_IGSPS = 3
    }

    /// <summary>
    /// Display options kept in ChartProperties.Tag.
    /// </summary>
    public struct ChartOptions
    {
        public bool Average;
        public string ChartTyp;
        public bool GraphAdjust;
        public bool GraphAdjustNK;
        public bool Peak;
    }
}
