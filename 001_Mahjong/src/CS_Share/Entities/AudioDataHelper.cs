/*
 * Converts audio between float samples in [-1, 1] and two-byte signed 16-bit samples, reading or
 * writing a range of a ring buffer whose indices wrap modulo the array length. Encoding multiplies
 * by the shared Volume before clamping. Decoding multiplies by a scale the caller gives, then
 * clamps.
 */
using System;

namespace Mahjong.CS_Share.Entities
{
    public static class AudioDataHelper
    {
        /// <summary>
        /// Bytes per encoded sample, the size of a short.
        /// </summary>
        public const int Bits = 2;

        private static float Convert(byte[] bytes, int startIndex)
        {
            // Dividing by 32767 (short.MaxValue) maps 32767 to 1.0, and -32768 to slightly below
            // -1.
            float value = BitConverter.ToInt16(bytes, startIndex) / 32767f;
            return value;
        }

        /// <summary>
        /// 调节过volume
        /// </summary>
        private static byte[] Convert(float data)
        {
            data *= Volume;

            // Clamping after the volume gain keeps the cast to short in range. For example, 0.6 at
            // Volume 2 becomes 1.2, which is clamped to 1 and written as 32767.
            if (data > 1) data = 1;
            else if (data < -1) data = -1;
            short value = (short) (data*32767);
            return BitConverter.GetBytes(value);
        }

        public static byte[] Convert(float[] data, int start, int end)
        {
            // Equal indices mean an empty range, and this returns null rather than an empty array.
            if (start == end)
                return null;
            int length = end - start;
            if (length < 0)
            {
                // A start past the end means the range wraps. With data.Length 10, start 8 and end
                // 2, the length is 4 and the loop reads indices 8, 9, 0 and 1.
                length += data.Length;
            }
            var bytes = new byte[length * Bits];
            for (int i = 0; i < length; i++)
            {
                var singleBytes = Convert(data[(start + i) % data.Length]);
                for (int j = 0; j < Bits; j++)
                {
                    bytes[i * Bits + j] = singleBytes[j];
                }
            }
            return bytes;
        }

        public static float[] Convert(byte[] data, int start, int end, float scale)
        {
            // Byte offsets must be even so that each read lands on a sample boundary.
            if (start == end || start % 2 != 0 || end % 2 != 0)
            {
                Proto.ProtoTransfers.Interfaces.LogEx.Instance
                    .LogErr($"ConvertAudioErr:{start}-{end}");
                return null;
            }
            int length = end - start;
            if (length < 0)
            {
                length += data.Length;
            }
            var parts = new float[length / 2];
            for (int i = 0; i < parts.Length; i++)
            {
                // The scale is applied before the clamp, so with scale 3 a raw sample of 0.5
                // becomes 1.
                parts[i] = Math.Max(-1f, Math.Min(1f, scale * Convert(data, (start + i * 2) % data.Length)));
            }
            return parts;
        }

        /// <summary>
        /// Only code outside the class sets this, and only the float-to-bytes encoder reads it.
        /// </summary>
        public static float Volume { private get; set; } = 1f;
    }
}
