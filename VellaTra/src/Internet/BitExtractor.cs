using System;

namespace VellaTra.Internet
{
    /// <summary>
    /// Bit extraction of bytes, including field and subfield
    /// </summary>
    class BitExtractor
    {
        /// <summary>
        /// Extract bits and return a byte
        /// </summary>
        /// <param name="Source">The source bit field</param>
        /// <param name="StartBit">The start bit offset; zero based; from 0 to 7</param>
        /// <param name="BitCount">The number of bits to extract; from 1 to (8 - StartBit)</param>
        /// <returns>The extracted subfield, with leading zeroes added to realign the
        /// result to the byte boundary</returns>
        public static byte BitExtract(byte Source, byte StartBit, byte BitCount)
        {
            // StartBit counts up from the least significant bit.
            if (StartBit > 7)
                throw new System.ArgumentOutOfRangeException("StartBit", StartBit,
                    "StartBit must be in the range 0 to 7 for a byte source");
            // The sum is an int, so a large BitCount cannot wrap around. BitCount 0 passes and
            // yields 0.
            if (StartBit + BitCount > 8)
                throw new System.ArgumentOutOfRangeException("BitCount", BitCount, 
                    "StartBit + BitCount must not exceed 8 for a byte source");

            // The byte, ushort and uint overloads share the 32-bit extractor, and the checks above
            // keep the result inside the narrower type. Example: Source 0xB4 (1011 0100), StartBit
            // 2, BitCount 3 shifts to 0010 1101 and masks with 0x7, giving 5.
            return (byte) BaseExtractor(Source, StartBit, BitCount);
        }

        /// <summary>
        /// Extract bits and return a ushort
        /// </summary>
        /// <param name="Source">The source bit field</param>
        /// <param name="StartBit">The start bit offset; zero based; from 0 to 15</param>
        /// <param name="BitCount">The number of bits to extract; from 1 to (16 - StartBit)</param>
        /// <returns>The extracted subfield, with leading zeroes added to realign the
        /// result to the ushort boundary</returns>
        public static ushort BitExtract(ushort Source, byte StartBit, byte BitCount)
        {
            if (StartBit > 15)
                throw new System.ArgumentOutOfRangeException("StartBit", StartBit,
                    "StartBit must be in the range 0 to 15 for a short source");
            if (StartBit + BitCount > 16)
                throw new System.ArgumentOutOfRangeException("BitCount", BitCount, 
                    "StartBit + BitCount must not exceed 16 for a short source");

            return (ushort) BaseExtractor(Source, StartBit, BitCount);
        }

        /// <summary>
        /// Extract bits and return a uint
        /// </summary>
        /// <param name="Source">The source bit field</param>
        /// <param name="StartBit">The start bit offset; zero based; from 0 to 31</param>
        /// <param name="BitCount">The number of bits to extract; from 1 to (32 - StartBit)</param>
        /// <returns>The extracted subfield, with leading zeroes added to realign the
        /// result to the uint boundary</returns>
        public static uint BitExtract(uint Source, byte StartBit, byte BitCount)
        {
            if (StartBit > 31)
                throw new System.ArgumentOutOfRangeException("StartBit", StartBit,
                    "StartBit must be in the range 0 to 31 for an int source");
            if (StartBit + BitCount > 32)
                throw new System.ArgumentOutOfRangeException("BitCount", BitCount,
                    "StartBit + BitCount must not exceed 32 for an int source");

            return (uint) BaseExtractor(Source, StartBit, BitCount);
        }

        /// <summary>
        /// Extract bits and return a ulong
        /// </summary>
        /// <param name="Source">The source bit field</param>
        /// <param name="StartBit">The start bit offset; zero based; from 0 to 63</param>
        /// <param name="BitCount">The number of bits to extract; from 1 to (64 - StartBit)</param>
        /// <returns>The extracted subfield, with leading zeroes added to realign the
        /// result to the ulong boundary</returns>
        public static ulong BitExtract(ulong Source, byte StartBit, byte BitCount)
        {
            if (StartBit > 63)
                throw new System.ArgumentOutOfRangeException("StartBit", StartBit,
                    "StartBit must be in the range 0 to 63 for a long source");
            if (StartBit + BitCount > 64)
                throw new System.ArgumentOutOfRangeException("BitCount", BitCount,
                    "StartBit + BitCount must not exceed 64 for a long source");

            // C# uses only the low six bits of a ulong shift count, so 1UL << 64 would be 1 and
            // the mask would be 0. A full 64-bit count takes MaxValue instead.
            ulong Mask = BitCount < 64 ? (1UL << BitCount) - 1 : ulong.MaxValue;

            ulong Shifted = Source >> StartBit;

            return (Shifted & Mask);
        }

        /// <summary>
        /// Actual bit extractor method
        /// </summary>
        /// <param name="Source">The source bit field</param>
        /// <param name="StartBit">The start bit offset; zero based; from 0 to 31</param>
        /// <param name="BitCount">The number of bits to extract; from 1 to (32 - StartBit)</param>
        /// <returns>The extracted subfield, with leading zeroes added to realign the
        /// result to the int boundary</returns>
        private static uint BaseExtractor(uint Source, byte StartBit, byte BitCount)
        {
            // The same guard applies here: a uint shift uses only five bits of the count, so a
            // count of 32 takes MaxValue.
            uint Mask = BitCount < 32 ? (1U << BitCount) - 1 : uint.MaxValue;

            uint Shifted = Source >> StartBit;

            return (Shifted & Mask);
        }
    }
}
