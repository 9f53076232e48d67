using System;
using System.Collections;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.MagHyst.CM
{
    /// <summary>
    /// Module table, error and event queues of the coupling module, and the IModule getters.
    /// </summary>
    public partial class CommunicationModule
    {
        /// <summary>
        /// Codes (low 9 bits of an event or error word) that end a measurement: the event
        /// E_MEASUREMENT_READY and a measuring module's error GE_MEASUREMENT_TOO_LONG.
        /// </summary>
        private const int EventMeasurementReady = 100;
        private const int ErrorMeasurementTooLong = 4;

        /// <summary>
        /// Parameters of all modules with this type number, or null if there is none.
        /// </summary>
        public ModuleParam[] GetModuleParam(ushort ModuleTypNumber)
        {
            ArrayList found = new ArrayList();
            foreach (ModuleParam module in moduleTable)
                if (module.ModuleTypeNumber == ModuleTypNumber)
                    found.Add(module);

            if (found.Count == 0)
                return null;
            return (ModuleParam[])found.ToArray(typeof(ModuleParam));
        }

        // The communication module manages one module, the coupling module itself (table row 0).
        public string GetVersionSoftwareDSP(byte ModulNumber)
        {
            ModuleParam[] km = GetModuleParam(PKM.ModulTypNumber);
            return km != null ? km[0].ModuleVersionSW : "";
        }

        public string GetVersionHardware(byte ModulNumber)
        {
            ModuleParam[] km = GetModuleParam(PKM.ModulTypNumber);
            return km != null ? km[0].ModuleVersionHW : "";
        }

        public string GetNameModule(byte ModulNumber)
        {
            ModuleParam[] km = GetModuleParam(PKM.ModulTypNumber);
            return km != null ? km[0].ModuleName : "";
        }

        public string GetDescriptionHardware(byte ModulNumber)
        {
            ModuleParam[] km = GetModuleParam(PKM.ModulTypNumber);
            return km != null ? km[0].ModuleDescription : "";
        }

        public uint GetHardwareSerial(byte ModulNumber)
        {
            ModuleParam[] km = GetModuleParam(PKM.ModulTypNumber);
            return km != null ? km[0].SerialNumber : 0;
        }

        /// <summary>
        /// Row index of the serial in the module table, -1 if it is not there.
        /// </summary>
        private int SearchSerialInModuleTable(uint serial)
        {
            for (int i = 0; i < moduleTable.Count; i++)
                if (((ModuleParam)moduleTable[i]).SerialNumber == serial)
                    return i;
            return -1;
        }

        /// <summary>
        /// Reads the module table of the coupling module: for each row its serial and CAN channel,
        /// then from the module itself (row 0 is the master) type number, name, versions and
        /// description. OnModuleChanged is raised when the table differs from the last one. A
        /// loaded table means the link works: connected is set and polling starts.
        /// </summary>
        private bool LoadModuleTable()
        {
            if (!SetMasterSelect())
                return false;
            ModbusDataConvert DataConvert = new ModbusDataConvert();
            DataConvert.Data = ModbusReadMultipleRegisters(AKM.ModuleCountAdr, AKM.ModuleCountLen);
            if (DataConvert.Data == null)
                return false;

            ArrayList table = new ArrayList();
            ushort rows = DataConvert.ToUInt16(0);
            for (ushort row = 0; row < rows; row++)
            {
                DataConvert = new ModbusDataConvert();
                DataConvert.Add(row);
                if (!SetMasterSelect() || !ModbusWriteMultipleRegisters(AKM.TablePosCANSlaveAdr, DataConvert.Data))
                    return false;
                DataConvert.Data = ModbusReadMultipleRegisters(AKM.TableRowAdr, AKM.TableRowLen);
                if (DataConvert.Data == null)
                    return false;

                ModuleParam module = new ModuleParam();
                module.SerialNumber = DataConvert.ToUInt32(0);
                module.CANChannelNumber = DataConvert.ToUInt16(2);
                if (!(row == PKM.KMTableRowInModuleTable ? SetMasterSelect() : SetSlaveSelectUnsafe(module.SerialNumber)))
                    return false;
                DataConvert.Data = ModbusReadMultipleRegisters(AMA.ModuleTypNumberAdr, AMA.ModuleTypNumberLen);
                if (DataConvert.Data == null)
                    return false;
                module.ModuleTypeNumber = DataConvert.ToUInt16(0);
                if ((module.ModuleName = ReadText(AMA.ModulNameAdr, AMA.ModulNameLen)) == null
                    || (module.ModuleVersionHW = ReadText(AMA.ModuleVersionHWAdr, AMA.ModuleVersionHWLen)) == null
                    || (module.ModuleVersionSW = ReadText(AMA.ModuleVersionSWAdr, AMA.ModuleVersionSWLen)) == null
                    || (module.ModuleDescription = ReadText(AMA.ModuleDescriptionAdr, AMA.ModuleDescriptionLen)) == null)
                    return false;
                table.Add(module);
            }

            bool changed = table.Count != moduleTable.Count;
            for (int i = 0; !changed && i < table.Count; i++)
                changed = !table[i].Equals(moduleTable[i]);
            moduleTable.Clear();
            moduleTable.AddRange(table);
            connected = true;
            timerModbus.Enabled = true;
            if (changed && onModuleChanged != null)
                onModuleChanged(this, new EventMessageEventArgs(new EventMessage(EventTyp.ModuleChanged, PKM.ModulTypNumber, GetHardwareSerial(0))));
            return true;
        }

        /// <summary>
        /// Reads a text field of the selected module, two characters per register, as many registers
        /// as the field's length (the power module descriptions the parameter panel knows are longer
        /// than the 15 characters of the AMA summary); null on failure.
        /// </summary>
        private string ReadText(ushort address, ushort length)
        {
            ModbusDataConvert DataConvert = new ModbusDataConvert();
            DataConvert.Data = ModbusReadMultipleRegisters(address, length);
            return DataConvert.Data == null ? null : DataConvert.ToString(0, 0);
        }

        /// <summary>
        /// The module table row of the CAN channel in the upper 7 bits of an error or event word.
        /// </summary>
        private ModuleParam ModuleOnChannel(ushort word)
        {
            foreach (ModuleParam module in moduleTable)
                if (module.CANChannelNumber == (word & PKM.MaskErrorEventChannelNumber) >> 9)
                    return module;
            return new ModuleParam();
        }

        /// <summary>
        /// Takes one error from the coupling module's error buffer, if any, and raises it as a
        /// HardwareErrorMessage of the module that reported it.
        /// </summary>
        private bool ReadErrorMessage()
        {
            if (!SetMasterSelect())
                return false;
            ModbusDataConvert DataConvert = new ModbusDataConvert();
            DataConvert.Data = ModbusReadMultipleRegisters(AKM.ErrorMessageCountAdr, AKM.ErrorMessageCountLen);
            if (DataConvert.Data == null)
                return false;
            if (DataConvert.ToUInt16(0) == 0)
                return true;
            DataConvert.Data = ModbusReadMultipleRegisters(AKM.ErrorMessageAdr, AKM.ErrorMessageLen);
            if (DataConvert.Data == null)
                return false;

            ModuleParam module = ModuleOnChannel(DataConvert.ToUInt16(0));
            int code = DataConvert.ToUInt16(0) & PKM.MaskErrorEventCode;
            HardwareErrorMessage error = new HardwareErrorMessage(code, module.SerialNumber, module.ModuleName);
            // The coupling module's own codes are HardwareErrorTyp; a module's codes are its own.
            error.DebugText = module.ModuleTypeNumber == PKM.ModulTypNumber ? ((HardwareErrorTyp)code).ToString() : code.ToString();
            errorList.Add(error);
            if (onHardwareError != null)
                onHardwareError(this, new ErrorEventArgs(error));
            if (module.ModuleTypeNumber != PKM.ModulTypNumber && code == ErrorMeasurementTooLong && onMeasurementComplete != null)
                onMeasurementComplete(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Takes one event from the coupling module's event buffer, if any. E_MEASUREMENT_READY
        /// raises OnMeasurementComplete, every other event OnHardwareEvent.
        /// </summary>
        private bool ReadEventMessage()
        {
            if (!SetMasterSelect())
                return false;
            ModbusDataConvert DataConvert = new ModbusDataConvert();
            DataConvert.Data = ModbusReadMultipleRegisters(AKM.EventMessageCountAdr, AKM.EventMessageCountLen);
            if (DataConvert.Data == null)
                return false;
            if (DataConvert.ToUInt16(0) == 0)
                return true;
            DataConvert.Data = ModbusReadMultipleRegisters(AKM.EventMessageAdr, AKM.EventMessageLen);
            if (DataConvert.Data == null)
                return false;

            ModuleParam module = ModuleOnChannel(DataConvert.ToUInt16(0));
            int code = DataConvert.ToUInt16(0) & PKM.MaskErrorEventCode;
            if (code == EventMeasurementReady)
            {
                if (onMeasurementComplete != null)
                    onMeasurementComplete(this, EventArgs.Empty);
                return true;
            }
            EventMessage message = new EventMessage((EventTyp)code, module.ModuleTypeNumber, module.SerialNumber);
            message.GeneralText = module.ModuleName + ": " + code;
            eventList.Add(message);
            if (onHardwareEvent != null)
                onHardwareEvent(this, new EventMessageEventArgs(message));
            return true;
        }
    }
}
