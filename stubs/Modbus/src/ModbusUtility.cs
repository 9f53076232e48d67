// Stand-in for NModbus4's Modbus.Utility.ModbusUtility: the two register conversions 007 calls.
using System;

namespace Modbus.Utility
{
    public static class ModbusUtility
    {
        public static uint GetUInt32(ushort highOrderValue, ushort lowOrderValue)
        {
            return (uint)highOrderValue << 16 | lowOrderValue;
        }

        public static float GetSingle(ushort highOrderValue, ushort lowOrderValue)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(GetUInt32(highOrderValue, lowOrderValue)), 0);
        }
    }
}
