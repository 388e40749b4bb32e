// Stand-in for UnityEngine.Hash128: a 128-bit hash value (asset bundle versions).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        ulong m_u64_0, m_u64_1;

        public Hash128(ulong u64_0, ulong u64_1) { m_u64_0 = u64_0; m_u64_1 = u64_1; }

        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").PadRight(32, '0');
            return new Hash128(ulong.Parse(s.Substring(0, 16), NumberStyles.HexNumber), ulong.Parse(s.Substring(16, 16), NumberStyles.HexNumber));
        }

        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
        public bool Equals(Hash128 other) => m_u64_0 == other.m_u64_0 && m_u64_1 == other.m_u64_1;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => m_u64_0.GetHashCode() ^ m_u64_1.GetHashCode();
        public override string ToString() => m_u64_0.ToString("x16") + m_u64_1.ToString("x16");
    }
}
