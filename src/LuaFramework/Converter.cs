/*
 * Converts integer and floating-point values between the host's byte order and big- or
 * little-endian order. Each public GetBigEndian or GetLittleEndian overload checks
 * BitConverter.IsLittleEndian and either returns the value unchanged or passes it to the matching
 * private swapByteOrder overload. Integer swaps use masks and shifts. Float and double swaps go
 * through a byte array that is reversed and read back. No state is kept, so every call is
 * independent.
 */
using System;

namespace LuaFramework {

    /// <summary>
    /// 大小端互相转换
    /// </summary>
    public class Converter {

        /// <summary>
        /// 大小端反转
        /// </summary>
        public static int GetBigEndian(int value) {
            // On a little-endian host the bytes are reversed so the int's in-memory layout becomes
            // big-endian; for example 0x12345678 becomes 0x78563412. On a big-endian host the
            // value already has that layout.
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static ushort GetBigEndian(ushort value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static uint GetBigEndian(uint value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static long GetBigEndian(long value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static double GetBigEndian(double value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static float GetBigEndian(float value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        /// <summary>
        /// These mirror GetBigEndian: little-endian hosts return the value as it is and only
        /// big-endian hosts swap, so GetBigEndian(GetLittleEndian(x)) swaps exactly once on either
        /// kind of host.
        /// </summary>
        public static int GetLittleEndian(int value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            } else {
                return swapByteOrder(value);
            }
        }

        public static uint GetLittleEndian(uint value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            } else {
                return swapByteOrder(value);
            }
        }

        public static ushort GetLittleEndian(ushort value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            } else {
                return swapByteOrder(value);
            }
        }

        public static double GetLittleEndian(double value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            } else {
                return swapByteOrder(value);
            }
        }


        private static int swapByteOrder(int value) {
            // Each byte is masked out and shifted to its mirrored position. The & 0xFF after the
            // arithmetic >> 24 drops the copied sign bits, so negative inputs swap correctly; for
            // example 0x80000001 gives 0x01000080.
            int num = (int)((((int)value & (int)0xFF)  << 24) | (((int)value >> 8 & (int)0x000000FF) << 16) | (((int)value >> 16 & (int)0x000000FF) << 8) | (((int)value >> 24) & 0xFF));
            return num;
        }

        private static long swapByteOrder(long value) {
            // On ulong, >> is a logical shift, so the sign bit of a negative long can't spread
            // into the result; the eight masked bytes are placed in reverse order and cast back.
            ulong num = (ulong)value;
            ulong nnum = (((ulong)num & (ulong)0xFF)  << 56) |
                                (((ulong)num >>  8 & (ulong)0x000000FF) << 48) |
                                (((ulong)num >> 16 & (ulong)0x000000FF) << 40) |
                                (((ulong)num >> 24 & (ulong)0x000000FF) << 32) |
                                (((ulong)num >> 32 & (ulong)0x000000FF) << 24) |
                                (((ulong)num >> 40 & (ulong)0x000000FF) << 16) |
                                (((ulong)num >> 48 & (ulong)0x000000FF) <<  8) |
                                (((ulong)num >> 56) & (ulong)0xFF);
            return (long)nnum;
        }

        private static ushort swapByteOrder(ushort value) {
            // For example 0x1234 gives data1 0x3400 and data2 0x12, which combine to 0x3412.
            var data1 = (value & 0xFF) << 8;
            var data2 = (value >> 8) & 0xFF;
            return (ushort)(data1 | data2);
        }

        private static uint swapByteOrder(uint value) {
            var result = (((uint)value & (uint)0xFF)  << 24) |
                         (((uint)value >> 8 & (uint)0x000000FF) << 16) |
                         (((uint)value >> 16 & (uint)0x000000FF) << 8) |
                         (((uint)value >> 24) & (uint)0xFF);
            return result;
        }

        private static float swapByteOrder(float value) {
            // The bytes are taken in host order, reversed and read back, so the result holds the
            // same bits in the opposite order.
            byte[] dataBytes = BitConverter.GetBytes(value);
            Array.Reverse(dataBytes, 0, dataBytes.Length);
            return BitConverter.ToSingle(dataBytes, 0);
        }

        private static double swapByteOrder(double value) {
            byte[] dataBytes = BitConverter.GetBytes(value);
            Array.Reverse(dataBytes, 0, dataBytes.Length);
            return BitConverter.ToDouble(dataBytes, 0);
        }
    }
}
