namespace SYTARA.Mechatronik.MagHyst.MM
{
    /// <summary>
    /// Modbus start addresses of the main module (HM, type number 2), read and written after the slave
    /// select. The device treats a start address as one object, so addresses are listed, not ranges.
    /// Fixed by the former literals of ParameterPanelTime: 107, 108, 113, 115-119, 200, 1001, 1005, 1006, 1008,
    /// 1020, 10000. The others are chosen here once; the device stand-in answers at the same values.
    /// </summary>
    public enum MemoryAddressHM : ushort
    {
        ADC_S5_U_HALL = 101,                    // R 1: averaged ADC reading (count written to 100)
        RELAIS = 102,                           // W 1: 1 = output relay closed, 0 = open
        MUX_GK = 103,                           // R/W 1: MuxGK_Value
        MUX_ADC = 104,                          // R/W 1: MuxADC_Value
        TRANSFER_CHANNEL = 107,                 // W 1: curve for the next STEP_NUMBER / data reads
        SEL_STEP_NUMBER = 108,                  // W 1: measuring mode, 1 = hysteresis
        MEASUREMENT_READY = 108,                // R 1: 1 = hysteresis data ready
        DAC_A_SetVoltage = 109,                 // R/W 1
        DAC_B_SetVoltage = 110,                 // R/W 1
        DAC_C_SetVoltage = 111,                 // R/W 1
        DAC_D_SetVoltage = 112,                 // R/W 1
        AVAILABLE_MEASURE_CHANNEL = 113,        // R 16
        MIN_DT = 115,                           // R 1, µs
        MIN_DT_PER_CHANNEL = 116,               // R 1, µs
        MAX_DT = 117,                           // R 1, µs
        ADC_I_MIN_STEP = 118,                   // W 1
        ADC_I_MAX_STEP = 119,                   // W 1
        OFF_ADC_S8 = 130,                       // R 1: starts a calibration, ends with E_OFFSET_ADC_READY
        OFF_ADC_S2 = 131,                       // R 1: ... E_OFFSET_ADC_S2_READY
        OFF_DAC_C = 132,                        // R 1: ... E_OFFSET_U_READY
        OFF_DAC_C_S2 = 133,                     // R 1: ... E_OFFSET_DAC_C_S2_READY
        OFF_DAC_A = 134,                        // R 1: ... E_OFFSET_I_READY
        READ_ADDRESS_LOW = 200,                 // R/W 2: uint32 sample pointer
        OFFSET_ADC_UOUT = 1001,                 // R/W 36: offset record, see OffsetAddressHM
        SET_TIMING_CH0 = 1005,                  // W 27: one curve parameter set
        STEP_NUMBER_LOW = 1006,                 // R 2: uint32 points of the selected curve
        CALIB_MAX = 1008,                       // W 1 starts bridge balancing, R 1 its result
        TIME_STEP_us = 1020,                    // W 1
        CALIB_DELAY = 1040,                     // W 2 (int)
        CALIB_FEEDBACKSWITCH = 1042,            // W 1
        CALIB_SAMPLES1 = 1043,                  // W 1
        CALIB_SAMPLES2 = 1044,                  // W 1
        MAX_MEASUREMENTPOINTSNUMBER = 1050,     // W 2 (uint32)
        MIN_MEASUREMENTPOINTS_CONST_RISE = 1052, // W 1
        ADC_DATA0 = 10000                       // R: sample window
    }

    /// <summary>
    /// Register index within the 36-register offset record at OFFSET_ADC_UOUT, in the order of WriteOffset:
    /// 14 single-register offsets, then 11 floats of two registers each.
    /// </summary>
    public enum OffsetAddressHM : ushort
    {
        ADC_UOut = 0, ADC_USek = 1, ADC_Uprim_V1 = 2, ADC_Uprim_V256 = 3, ADC_I_V1 = 4, ADC_I_V256 = 5,
        ADC_Hall = 6, ADC_U_IN1 = 7, ADC_U_GND = 8,
        RK_UOut = 9, RK_USek = 10, RK_Uprim_V1 = 11, RK_Uprim_V256 = 12, RK_I = 13,
        F_ADC_UOut = 14, F_ADC_USek = 16, F_ADC_Uprim = 18, F_ADC_I = 20, F_ADC_Hall = 22, F_ADC_U_IN1 = 24, F_ADC_U_GND = 26,
        F_RK_UOut = 28, F_RK_USek = 30, F_RK_Uprim = 32, F_RK_I = 34
    }
}
