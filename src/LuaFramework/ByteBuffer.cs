/*
 * Each instance wraps one MemoryStream, either a growable one for writing or a read-only one over
 * received bytes. Read mirrors Write type by type, so a value written with Write(v, t) reads back
 * with Read(t) in the same field order. Both recurse through lists and nested classes. The field
 * lists they walk are worked out once per type and shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace LuaFramework
{
    /// <summary>
    /// The one body encoding of every message: numbers big-endian (bool/byte 1 byte, float/double
    /// IEEE), strings as u16 byte count + UTF-8, lists as u16 count + items, enums as their
    /// underlying number, other classes field by field. WriteFields/ReadFields walk the public
    /// instance fields, base class first, in declaration order; properties are not on the wire.
    /// </summary>
    public class ByteBuffer
    {
        private MemoryStream m_stream;
        /// <summary>
        /// Keyed by type and filled on first use. FieldsOf locks it because instances on different
        /// threads share it.
        /// </summary>
        private static Dictionary<Type, FieldInfo[]> m_fields = new Dictionary<Type, FieldInfo[]>();

        public ByteBuffer() { m_stream = new MemoryStream(); }

        /// <summary>
        /// A stream over a caller's array with writable set to false, so only reads work on this
        /// instance.
        /// </summary>
        public ByteBuffer(byte[] data) { m_stream = new MemoryStream(data, false); }

        /// <summary>
        /// The offset skips a prefix; SocketBuffer passes 2 to step over the msgid.
        /// </summary>
        public ByteBuffer(byte[] data, int offset) { m_stream = new MemoryStream(data, false); m_stream.Position = offset; }

        /// <summary>A copy of the whole content, whatever has been read.</summary>
        public byte[] ToBytes() { return m_stream.ToArray(); }

        public void WriteByte(byte v) { m_stream.WriteByte(v); }

        public void WriteUshort(ushort v) { WriteBE((ulong)v, 2); }

        public byte ReadByte()
        {
            int b = m_stream.ReadByte();
            // Running out of data throws instead of returning -1, so any truncated body fails the
            // whole parse.
            if (b < 0) throw new EndOfStreamException();
            return (byte)b;
        }

        public ushort ReadUshort() { return (ushort)ReadBE(2); }

        public void WriteBytes(byte[] v) { m_stream.Write(v, 0, v.Length); }

        private void WriteBE(ulong v, int n)
        {
            // Most significant byte first: 0x1234 with n = 2 writes 0x12 and then 0x34.
            for (int i = n - 1; i >= 0; i--) m_stream.WriteByte((byte)(v >> (8 * i)));
        }

        private ulong ReadBE(int n)
        {
            ulong v = 0;
            // Rebuilds the value from those bytes: 0x12, then 0x34, gives (0x12 << 8) | 0x34 =
            // 0x1234.
            for (int i = 0; i < n; i++) v = (v << 8) | ReadByte();
            return v;
        }

        private static FieldInfo[] FieldsOf(Type t)
        {
            lock (m_fields)
            {
                FieldInfo[] fs;
                if (m_fields.TryGetValue(t, out fs)) return fs;
                List<FieldInfo> list = new List<FieldInfo>();
                // The recursion puts base-class fields ahead of this type's own fields. The lock
                // can be taken again because it is held by the same thread.
                if (t.BaseType != null && t.BaseType != typeof(object)) list.AddRange(FieldsOf(t.BaseType));
                FieldInfo[] own = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                // The order GetFields returns is not fixed, so the fields are sorted by metadata
                // token to keep the wire order stable.
                Array.Sort(own, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                list.AddRange(own);
                fs = list.ToArray();
                m_fields[t] = fs;
                return fs;
            }
        }

        public void WriteFields(object o)
        {
            foreach (FieldInfo f in FieldsOf(o.GetType())) Write(f.GetValue(o), f.FieldType);
        }

        public void ReadFields(object o)
        {
            foreach (FieldInfo f in FieldsOf(o.GetType())) f.SetValue(o, Read(f.FieldType));
        }

        /// <summary>
        /// Dispatch uses the declared type t, not v's runtime type. Any type not matched below is
        /// handled as a class, and a null value writes a new default instance's fields so the
        /// reader still finds every field.
        /// </summary>
        public void Write(object v, Type t)
        {
            if (t.IsEnum) t = Enum.GetUnderlyingType(t);
            if (t == typeof(bool)) WriteByte((v != null && (bool)v) ? (byte)1 : (byte)0);
            else if (t == typeof(byte)) WriteByte((byte)v);
            else if (t == typeof(sbyte)) WriteByte((byte)(sbyte)v);
            else if (t == typeof(short)) WriteBE((ulong)(ushort)Convert.ToInt16(v), 2);
            else if (t == typeof(ushort)) WriteBE(Convert.ToUInt16(v), 2);
            else if (t == typeof(int)) WriteBE((ulong)(uint)Convert.ToInt32(v), 4);
            else if (t == typeof(uint)) WriteBE(Convert.ToUInt32(v), 4);
            else if (t == typeof(long)) WriteBE((ulong)Convert.ToInt64(v), 8);
            else if (t == typeof(ulong)) WriteBE(Convert.ToUInt64(v), 8);
            else if (t == typeof(float)) WriteBE((uint)BitConverter.SingleToInt32Bits((float)v), 4);
            else if (t == typeof(double)) WriteBE((ulong)BitConverter.DoubleToInt64Bits((double)v), 8);
            else if (t == typeof(string))
            {
                // A null string goes out as length 0 and reads back as an empty string.
                byte[] s = Encoding.UTF8.GetBytes((string)v ?? string.Empty);
                WriteUshort((ushort)s.Length);
                WriteBytes(s);
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)v;
                Type item = t.GetGenericArguments()[0];
                // A null list is written as count 0, so it reads back as an empty list rather than
                // null.
                WriteUshort((ushort)(list == null ? 0 : list.Count));
                if (list != null) foreach (object x in list) Write(x, item);
            }
            else WriteFields(v ?? Activator.CreateInstance(t));
        }

        public object Read(Type t)
        {
            // Reads the underlying number, then converts it back to the enum type.
            if (t.IsEnum) return Enum.ToObject(t, Read(Enum.GetUnderlyingType(t)));
            if (t == typeof(bool)) return ReadByte() != 0;
            if (t == typeof(byte)) return ReadByte();
            if (t == typeof(sbyte)) return (sbyte)ReadByte();
            // The unchecked narrowing restores the sign: 0xFFFF reads back as -1.
            if (t == typeof(short)) return (short)ReadBE(2);
            if (t == typeof(ushort)) return (ushort)ReadBE(2);
            if (t == typeof(int)) return (int)ReadBE(4);
            if (t == typeof(uint)) return (uint)ReadBE(4);
            if (t == typeof(long)) return (long)ReadBE(8);
            if (t == typeof(ulong)) return ReadBE(8);
            if (t == typeof(float)) return BitConverter.Int32BitsToSingle((int)ReadBE(4));
            if (t == typeof(double)) return BitConverter.Int64BitsToDouble((long)ReadBE(8));
            if (t == typeof(string))
            {
                int n = ReadUshort();
                byte[] s = new byte[n];
                // A short read means the body ended inside the string, and it is treated like any
                // other truncation.
                if (m_stream.Read(s, 0, n) != n) throw new EndOfStreamException();
                return Encoding.UTF8.GetString(s);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type item = t.GetGenericArguments()[0];
                int n = ReadUshort();
                for (int i = 0; i < n; i++) list.Add(Read(item));
                return list;
            }
            // The class needs a parameterless constructor; its fields are filled in the same order
            // WriteFields emitted them.
            object o = Activator.CreateInstance(t);
            ReadFields(o);
            return o;
        }
    }
}
