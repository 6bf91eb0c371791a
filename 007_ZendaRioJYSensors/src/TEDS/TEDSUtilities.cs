/*
 * Provides the bit-level helpers for TEDS parsing. PickBits reads fields least-significant bit
 * first from a byte array or a ulong, and its ref overloads advance a cursor so consecutive fields
 * can be read in sequence. The checksum helpers use an 8-bit two's-complement sum. Whole-data
 * checks treat the input as 32-byte blocks whose first byte is the checksum, and any trailing
 * partial block is ignored.
 */
using System;

namespace ZendaRio.JY.Sensors.TEDS
{
    internal static class TEDSUtilities
    {
        /// <summary>
        /// Bits are numbered from bit 0 of data[0] upward. For example, data {0xB4, 0x03}, offset
        /// 4, count 6: the first byte gives 0x0B with 4 bits collected, then 2 low bits of 0x03
        /// shifted left 4 give 0x30, so the result is 0x3B (59). Reading past the array end throws.
        /// </summary>
        public static ulong PickBits(byte[] data, int bitOffset, int bitCount)
        {
            int byteIndex = bitOffset / 8;
            int bitInByteStart = bitOffset % 8;
            ulong pickedBins = (unchecked((ulong)data[byteIndex]) >> bitInByteStart);
            // Masks only when every bit lies in the first byte. Otherwise the bits above come from
            // later bytes, and the last byte is masked in the loop below.
            if (bitInByteStart + bitCount - 1 <= 7)
            {
                // For example, offset 2 and count 3 on 0xB4 gives 0x2D masked with 7, which is 5.
                pickedBins = unchecked(pickedBins & ((((ulong)1) << bitCount) - 1));
            }
            int bitsCollected = 8 - bitInByteStart;
            int nextByteGrabIndex = 1;
            while (bitsCollected < bitCount)
            {
                // Whole middle bytes are ORed in unmasked, and only the final partial byte is
                // masked to bitsLeft bits.
                if ((bitCount - bitsCollected) >= 8)
                {
                    var temp = unchecked(((ulong)data[byteIndex + nextByteGrabIndex]) << bitsCollected);
                    pickedBins |= temp;
                    bitsCollected += 8;
                    nextByteGrabIndex += 1;
                }
                else
                {
                    int bitsLeft = bitCount - bitsCollected;
                    var temp = unchecked(((ulong)data[byteIndex + nextByteGrabIndex]) & ((((ulong)1) << bitsLeft) - 1));
                    temp = unchecked(temp << bitsCollected);
                    pickedBins |= temp;
                    bitsCollected += bitsLeft;
                    nextByteGrabIndex += 1;
                }
            }

            return pickedBins;
        }

        public static ulong PickBits(byte[] data, ref int bitOffset, int bitCount)
        {
            ulong pickedBins = PickBits(data, bitOffset, bitCount);
            bitOffset += bitCount;
            return pickedBins;
        }

        public static ulong PickBits(ulong rawBin, int bitOffset, int bitCount)
        {
            ulong bitMask = 0;
            // Builds a mask of bitCount low ones. For example, rawBin 0xF0 with offset 4 and count
            // 2 gives 0x3.
            for (int i = 0; i < bitCount; i++)
            {
                bitMask |= (((ulong)1) << i);
            }

            return unchecked((rawBin >> bitOffset) & bitMask);
        }

        public static ulong PickBits(ulong rawBin, ref int bitOffset, int bitCount)
        {
            ulong pickedBins = PickBits(rawBin, bitOffset, bitCount);
            bitOffset += bitCount;
            return pickedBins;
        }

        /// <summary>
        /// 计算一段小于32位的数据的校验和.
        /// </summary>
        public static byte CaculateChecksum(byte[] data)
        {
            byte checksum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                checksum = unchecked((byte)(checksum + data[i]));
            }
            // Negates the byte sum so that adding the checksum to the data sums to zero. For
            // example, {0x10, 0x20} sums to 0x30, and the checksum is 0xD0.
            checksum = unchecked((byte)(~checksum + 1));
            return checksum;
        }

        /// <summary>
        /// 检验带校验的数据块，所有数据累加（上溢被丢弃）值为0的话，校验正确.
        /// </summary>
        /// <param name="dataWithChecksum">带校验的数据块.</param>
        public static bool ValidateChecksum(byte[] dataWithChecksum)
        {
            byte checksum = 0;
            for (int i = 0; i < dataWithChecksum.Length; i++)
            {
                checksum = unchecked((byte)(checksum + dataWithChecksum[i]));
            }
            // The checksum byte is included in the sum, so a correct block wraps to exactly 0.
            return (checksum == 0);
        }

        public static bool ValidateData(byte[] tedsData)
        {
            // For example, 70 bytes give 2 blocks, and the last 6 bytes are not checked. Input
            // shorter than 32 bytes returns true.
            int blockCount = tedsData.Length / 32;

            byte[] dataWithChecksum = new byte[32];
            for (int i = 0; i < blockCount; i++)
            {
                Buffer.BlockCopy(tedsData, i * 32, dataWithChecksum, 0, 32);
                if (!ValidateChecksum(dataWithChecksum))
                {
                    return false;
                }
            }

            return true;
        }

        public static byte[] RemoveChecksumInData(byte[] tedsData)
        {
            int blockCount = tedsData.Length / 32;
            // Each 32-byte block becomes 31 bytes, so 64 input bytes give 62.
            byte[] tedsDataWithoutChecksum = new byte[31 * blockCount];
            for (int i = 0; i < blockCount; i++)
            {
                // The +1 skips the checksum at the start of each block.
                Buffer.BlockCopy(tedsData, i * 32 + 1, tedsDataWithoutChecksum, i * 31, 31);
            }

            return tedsDataWithoutChecksum;
        }
    }
}
