/*
 * Converts between .NET values and a byte-buffer layout, and between .NET ticks and seconds since
 * the Unix epoch. Each Write copies a value's BitConverter bytes into a caller buffer at position
 * and advances position by the value's width. The matching Read decodes at position and advances
 * by the same width, so values written in some order are read back by calling the matching reads
 * in that order. The IsPICollective overloads are runtime type tests on their argument.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Security.Principal;
using System.ServiceModel;
using System.Net.Sockets;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Provides static methods for converting values between data formats used by PI SDK and .NET.
    /// </summary>
    public class Modify
    {
        private static long _pageAllocationSize = 0;

        /// <summary>
        /// Each overload returns true only when the argument's runtime type is, or derives from,
        /// the type in its "as" test; a null argument returns false.
        /// </summary>
        public static bool IsPICollective(ConnectionBinding binding)
        {
            return binding as PINetBinding != null;
        }

        public static bool IsPICollective(ServiceEntity service)
        {
            return service as PIServerServiceEntity != null;
        }

        public static bool IsPICollective(ConnectionBehavior behavior)
        {
            return behavior as RetryBehavior != null;
        }

        public static bool IsPICollective(PINetBinding binding)
        {
            return binding as PICollectiveBinding != null;
        }

        public static bool IsPICollective(IAsyncResult result)
        {
            return result as NullHandle != null;
        }

        public static bool IsPICollective(ClientChannel channel)
        {
            // The cast to object makes this a plain runtime type check, whatever the declared
            // relation between ClientChannel and Connection.
            return (object)channel as Connection != null;
        }

        public static bool IsPICollective(RoleEntity roles)
        {
            return roles as PIServerRoleEntity != null;
        }

        public static bool IsPICollective(object statusResults)
        {
            return statusResults as PIStatus != null;
        }

        /// <summary>
        /// Converts UTC date/time value represented by 100 nanosecond intervals
        /// since 1/1/0001 to UTC time represented in seconds since 1/1/1970.
        /// </summary>
        /// <param name="ticks">
        /// Number of 100 nanosecond intervals since 1/1/0001.
        /// </param>
        public static double ToUTC(long ticks)
        {
            double utcSeconds;
            // 621355968000000000 is the tick count at the Unix epoch and 10,000,000 ticks make one
            // second, so a value 15,000,000 ticks past the epoch gives 1.5.
            utcSeconds = (ticks - 621355968000000000) / 10000000.0;
            return (utcSeconds);        // ticks between 1/1/0001 and 1/1/1970
        }

        /// <summary>
        /// Converts UTC date/time value represented in seconds since 1/1/1970
        /// to 100 nanoseconds intervals since 1/1/0001.
        /// </summary>
        /// <param name="utcSeconds">
        /// Number of seconds since 1/1/1970.
        /// </param>
        public static long FromUTC(double utcSeconds)
        {
            long ticks;
            // Subtracting the product with a negated factor adds utcSeconds × 10,000,000 to the
            // epoch tick count; the cast truncates toward zero, dropping anything finer than one
            // tick, e.g. 1.5 seconds adds 15,000,000 ticks.
            ticks = 621355968000000000 - (long)(utcSeconds * -10000000.0);

            return (ticks);     // ticks between 1/1/0001 and 1/1/1970
        }

        /// <summary>
        /// Converts specified object to PI data type.
        /// </summary>
        /// <typeparam name="T">Output type.</typeparam>
        /// <param name="object">Object to convert.</param>
        public static T ToType<T>(object @object)
        {
            // Convert.ChangeType needs the source to implement IConvertible and throws
            // InvalidCastException, FormatException or OverflowException when the conversion
            // cannot be made.
            return (T)Convert.ChangeType(@object, typeof(T));
        }

        public static void Write(long value, byte[] writeBuffer, ref int position)
        {
            // BitConverter gives bytes in the host's byte order, so the buffer layout follows the
            // machine's endianness; BlockCopy throws if fewer than 8 bytes remain after position,
            // and position then stays unchanged.
            byte[] buffer = BitConverter.GetBytes(value);
            System.Buffer.BlockCopy(buffer, 0, writeBuffer, position, 8);
            position += 8;
        }

        public static void Write(uint value, byte[] writeBuffer, ref int position)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            // The same four bytes can be decoded by either ReadInt32 or ReadUInt32, giving the
            // signed or unsigned reading of the bit pattern.
            System.Buffer.BlockCopy(buffer, 0, writeBuffer, position, 4);
            position += 4;
        }

        public static void Write(int value, byte[] writeBuffer, ref int position)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            System.Buffer.BlockCopy(buffer, 0, writeBuffer, position, 4);
            position += 4;
        }

        public static void Write(short value, byte[] writeBuffer, ref int position)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            System.Buffer.BlockCopy(buffer, 0, writeBuffer, position, 2);
            position += 2;
        }

        public static void Write(double value, byte[] writeBuffer, ref int position)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            System.Buffer.BlockCopy(buffer, 0, writeBuffer, position, 8);
            position += 8;
        }

        public static void Write(float value, byte[] writeBuffer, ref int position)
        {
            byte[] buffer = BitConverter.GetBytes(value);
            System.Buffer.BlockCopy(buffer, 0, writeBuffer, position, 4);
            position += 4;
        }

        public static float ReadSingle(byte[] readBuffer, ref int position)
        {
            // BitConverter throws if fewer bytes than the value's width remain after position;
            // position is advanced only after a successful decode.
            float result = BitConverter.ToSingle(readBuffer, position);
            position += 4;
            return result;
        }

        public static double ReadDouble(byte[] readBuffer, ref int position)
        {
            double result = BitConverter.ToDouble(readBuffer, position);
            position += 8;
            return result;
        }

        public static short ReadInt16(byte[] readBuffer, ref int position)
        {
            short result = BitConverter.ToInt16(readBuffer, position);
            position += 2;
            return result;
        }

        public static int ReadInt32(byte[] readBuffer, ref int position)
        {
            int result = BitConverter.ToInt32(readBuffer, position);
            position += 4;
            return result;
        }

        public static uint ReadUInt32(byte[] readBuffer, ref int position)
        {
            uint result = BitConverter.ToUInt32(readBuffer, position);
            position += 4;
            return result;
        }

        public static Int64 ReadInt64(byte[] readBuffer, ref int position)
        {
            Int64 result = BitConverter.ToInt64(readBuffer, position);
            position += 8;
            return result;
        }
    }

}
