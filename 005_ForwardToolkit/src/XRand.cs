/*
 * Hands out random numbers from one shared Random through indexers for ranges, implicit
 * conversions to numeric types, and hex strings. An instance holds no state, so every instance
 * draws from the same static generator, and the string forms reuse the conversion operators by
 * casting this.
 */
using System;
using System.Linq;

namespace Forward.Toolkit
{
    /// <summary>
    /// 个人用语句快速生成随机数
    /// </summary>
    public class XRand
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// The upper bound is exclusive: this[6] gives 0 to 5.
        /// </summary>
        public int this[int max]
        {
            get { return _random.Next(max); }
        }

        public int this[int min, int max]
        {
            get { return _random.Next(min,max); }
        }

        public double this[double max]
        {
            get { return _random.NextDouble() * max; }
        }

        public double this[double min, double max]
        {
            // Scales a [0,1) sample into [min, max), e.g. 0.5 with min 2 and max 6 gives 4.
            get { return _random.NextDouble() * (max - min) + min; }
        }
        

        public static implicit operator double(XRand rand)
        {
            return _random.NextDouble();
        }
        public static implicit operator float(XRand rand)
        {
            return (float)_random.NextDouble();
        }

        public static implicit operator byte(XRand rand)
        {
            // Narrowing keeps only the low bits of the non-negative int from Next(), so the signed
            // narrow types can come out negative.
            return (byte)_random.Next();
        }
        public static implicit operator sbyte(XRand rand)
        {
            return (sbyte)_random.Next();
        }
        public static implicit operator short(XRand rand)
        {
            return (short)_random.Next();
        }
        public static implicit operator ushort(XRand rand)
        {
            return (ushort)_random.Next();
        }
        public static implicit operator int(XRand rand)
        {
            return _random.Next();
        }
        public static implicit operator uint(XRand rand)
        {
            return (uint) _random.Next();
        }
        public static implicit operator long(XRand rand)
        {
            long hi = _random.Next();
            long low = _random.Next();
            // Each Next() value is non-negative and below 2^31, so hi lands in bits 32 to 62 and
            // the long is never negative.
            return (hi<<32) | low;
        }
        public static implicit operator ulong(XRand rand)
        {
            ulong hi = (ulong)_random.Next();
            ulong low = (ulong)_random.Next();
            return (hi << 32) | low;
        }

        public string ToString(int bytesCount)
        {
            switch (bytesCount)
            {
                case 1: return ((byte)this).ToString("X2");
                case 2: return ((short)this).ToString("X4");
                case 4: return ((int)this).ToString("X8");
                case 8: return ((long)this).ToString("X16");
                default:
                    // Other counts draw one byte per position, so 3 gives six hex digits and 0
                    // gives an empty string.
                    return string.Join("", Enumerable.Range(0, bytesCount).Select(x => (byte)this).Select(x => x.ToString("X2")));
            }
        }

        public override string ToString()
        {
            return ToString(8);
        }
    }
}
