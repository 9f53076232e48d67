/*
 * Presents the power supply module to the host through IModule, answering identity queries by
 * asking the communication module for the parameters of module type 1 and reading the first entry.
 * Each query refreshes the cached paramNM array, which GetManagedModuleCount later reads, so the
 * count depends on a query having run first. Enabling is not supported, and the ready and enabled
 * states are fixed.
 */
namespace SYTARA.Mechatronik.MagHyst.PM
{
    using SYTARA.Mechatronik.Interfaces;
    using SYTARA.Mechatronik.Functions;
    using System;

    public  class PowerModule: IModule
    {
        /// <summary>
        /// Every lookup passes this type number; the ModulNumber arguments are not used.
        /// </summary>
        const UInt16 moduleTypNumber = 1;
        ICommunicationModule KM;                                                      //Komminukationsmodul Objekt

        /// <summary>
        /// Static, so handlers added through any instance are shared by all PowerModule instances.
        /// </summary>
        static EventMessageEventHandler onHint;
        static ErrorEventHandler onError;
        static OnCompleteMeasurementsEventHandler onCompleteMeasurement;
        myString LocalText = new myString();
        /// <summary>
        /// Result of the latest GetModuleParam call; null before the first query and after any
        /// query that returns null.
        /// </summary>
        ModuleParam[] paramNM;

        public PowerModule(ICommunicationModule CommunicationModuleRef)
        {
            KM = CommunicationModuleRef;
        }

        #region Event Handler
        event OnCompleteMeasurementsEventHandler IModule.OnCompleteMeasurement
        {
            add
            {
                onCompleteMeasurement += value;
            }
            remove
            {
                onCompleteMeasurement -= value;
            }
        }

        event ErrorEventHandler IModule.OnError
        {
            add
            {
                onError += value;
            }
            remove
            {
                onError -= value;
            }
        }

        event EventMessageEventHandler IModule.OnHint
        {
            add
            {
                onHint += value;
            }
            remove
            {
                onHint -= value;
            }
        }
        #endregion Event Handler
        #region IModule Member
        bool IModule.CanDisable(Byte ModulNumber)
        {
            return false;
        }

        void IModule.Enable(Byte ModulNumber, bool Value)
        {
            // Throws on every call, whatever Value is; the message is the resource text for key
            // String1.
            throw (new Exception(LocalText.getLocalString("String1")));
        }

        bool IModule.IsEnable(Byte ModulNumber)
        {
            return true;
        }

        string IModule.GetVersionSoftwareDLL()
        {
            return PNM.SoftwareVersionDLL;
        }

        string IModule.GetVersionSoftwareDSP(byte ModulNumber)
        {
            string s;

            paramNM = KM.GetModuleParam(moduleTypNumber);
            // A null array yields an empty string; an empty non-null array makes the [0] index
            // throw IndexOutOfRangeException.
            if (paramNM != null) s = paramNM[0].ModuleVersionSW; else s = "";

            return s;
        }

        string IModule.GetVersionHardware(byte ModulNumber)
        {
            string s;

            paramNM = KM.GetModuleParam(moduleTypNumber);
            if (paramNM != null) s = paramNM[0].ModuleVersionHW; else s = "";

            return s;
        }

        string IModule.GetNameModule(byte ModulNumber)
        {
            string s;

            paramNM = KM.GetModuleParam(moduleTypNumber);
            if (paramNM != null) s = paramNM[0].ModuleName; else s = "";

            return s;
        }

        string IModule.GetDescriptionHardware(byte ModulNumber)
        {
            string s;

            paramNM = KM.GetModuleParam(moduleTypNumber);
            if (paramNM != null) s = paramNM[0].ModuleDescription; else s = "";

            return s;
        }

        string IModule.GetDescriptionSoftware()
        {
            return PNM.DLLSoftwareDescription;
        }

        uint IModule.GetHardwareSerial(byte ModulNumber)
        {
            uint s;

            paramNM = KM.GetModuleParam(moduleTypNumber);
            // With no parameters the serial is reported as 0.
            if (paramNM != null) s = paramNM[0].SerialNumber; else s = 0;

            return s;
        }

        /// <summary>
        /// Reports ready without contacting the communication module.
        /// </summary>
        bool IModule.GetReadyStatus(byte ModulNumber)
        {
            return true;
        }
        
        int IModule.GetManagedModuleCount()
        {
            // Returns 1 only when the latest parameter query gave an array; before any query it
            // returns 0.
            if(paramNM != null)
                return 1;
            else
                return 0;
        }

        #endregion IModule Member
    }
}
