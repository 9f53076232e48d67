using System;

namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Arguments of an error event.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(ErrorMessage error)
        {
            Error = error;
        }

        public ErrorMessage Error { get; private set; }
    }

    /// <summary>
    /// Arguments of a complete measuring pattern.
    /// </summary>
    public class OnCompleteMeasurementsEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of an event message.
    /// </summary>
    public class EventMessageEventArgs : EventArgs
    {
        public EventMessageEventArgs(EventMessage message)
        {
            Message = message;
        }

        public EventMessage Message { get; private set; }
    }

    /// <summary>
    /// An error of the hardware or the software. Typ holds the error code.
    /// </summary>
    public abstract class ErrorMessage
    {
        protected ErrorMessage(int typ, string generalText)
        {
            Typ = typ;
            GeneralText = generalText;
        }

        public int Typ { get; private set; }

        public string GeneralText { get; private set; }

        public string DebugText { get; set; }

        /// <summary>
        /// True when Typ is none of the codes of the error enum of this kind of error
        /// (e.g. a module specific code of a hardware module).
        /// </summary>
        public abstract bool IsOtherErrorTyp { get; }
    }

    /// <summary>
    /// An error reported by a hardware module.
    /// </summary>
    public class HardwareErrorMessage : ErrorMessage
    {
        public HardwareErrorMessage(int typ, uint serialNumber, string generalText)
            : base(typ, generalText)
        {
            SerialNumber = serialNumber;
        }

        public uint SerialNumber { get; private set; }

        public override bool IsOtherErrorTyp
        {
            get { return !Enum.IsDefined(typeof(HardwareErrorTyp), Typ); }
        }
    }

    /// <summary>
    /// An error found by the software.
    /// </summary>
    public class SoftwareErrorMessage : ErrorMessage
    {
        public SoftwareErrorMessage(SoftwareErrorTyp typ, string text)
            : base((int)typ, text)
        {
        }

        public SoftwareErrorMessage(SoftwareErrorTyp typ, string text, Exception ex)
            : this(typ, text)
        {
            DebugText = ex.Message;
        }

        public override bool IsOtherErrorTyp
        {
            get { return !Enum.IsDefined(typeof(SoftwareErrorTyp), Typ); }
        }
    }

    /// <summary>
    /// An event of a module. A ModuleTypNumber of -1 means that no module is meant.
    /// </summary>
    public class EventMessage
    {
        public EventMessage(EventTyp typ, int moduleTypNumber, uint serialNumber)
        {
            Typ = typ;
            ModuleTypNumber = moduleTypNumber;
            SerialNumber = serialNumber;
        }

        public EventTyp Typ { get; private set; }

        public int ModuleTypNumber { get; private set; }

        public uint SerialNumber { get; private set; }

        public string GeneralText { get; set; }
    }
}
