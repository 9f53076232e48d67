// Stand-in for the NModbus4 exception raised when the slave answers with a Modbus exception reply.
using System;

namespace Modbus
{
    public class SlaveException : Exception
    {
        public SlaveException(byte functionCode, byte slaveExceptionCode)
            : base(string.Format("Modbus slave exception {0} for function code {1}", slaveExceptionCode, functionCode))
        {
            FunctionCode = functionCode;
            SlaveExceptionCode = slaveExceptionCode;
        }

        public byte FunctionCode { get; }
        public byte SlaveExceptionCode { get; }
    }
}
