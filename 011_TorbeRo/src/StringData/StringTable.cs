/*
 * Holds thirty UTF-8 strings packed back to back in one byte array, each read lazily through its
 * own accessor. The static constructor allocates the cache and transforms every byte in place by
 * XORing it with its position XORed with 170. The runtime finishes a static constructor before any
 * static member is used, so the bytes are already transformed when the first accessor runs. Each
 * accessor returns its cached string or calls Decode with a fixed index, byte offset and length,
 * and Decode stores the result so later calls skip the conversion.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace StringData
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal class StringTable
	{
		/// <summary>
		/// Accessor offsets and lengths index into this array and cover it contiguously from byte 0
		/// up to byte 579.
		/// </summary>
		internal static byte[] EncodedBytes;
		/// <summary>
		/// One slot per accessor index, 0 to 29, and a null slot means that entry is not yet
		/// decoded. Without a lock, two threads can both decode the same entry; each stores an
		/// equal string, and the later store replaces the earlier one.
		/// </summary>
		internal static string[] StringCache;

		/// <summary>
		/// Reads length bytes starting at offset as UTF-8, so length counts bytes, not characters.
		/// It then caches the text at index. Example: LoadText01 passes offset 4 and length 11, so
		/// it reads bytes 4 through 14.
		/// </summary>
		private static string Decode(int index, int offset, int length)
		{
			string text = Encoding.UTF8.GetString(EncodedBytes, offset, length);
			StringCache[index] = text;
			return text;
		}

		/// <summary>
		/// Each offset is the previous offset plus the previous length, so the entries sit back to
		/// back: entry 0 covers bytes 0 to 3, and entry 1 starts at byte 4. Changing one length
		/// means shifting every offset after it.
		/// </summary>
		public static string LoadText00() { return StringCache[0] ?? Decode(0, 0, 4); }
		public static string LoadText01() { return StringCache[1] ?? Decode(1, 4, 11); }
		public static string LoadText02() { return StringCache[2] ?? Decode(2, 15, 8); }
		public static string LoadText03() { return StringCache[3] ?? Decode(3, 23, 11); }
		public static string LoadText04() { return StringCache[4] ?? Decode(4, 34, 8); }
		public static string LoadText05() { return StringCache[5] ?? Decode(5, 42, 13); }
		public static string LoadText06() { return StringCache[6] ?? Decode(6, 55, 30); }
		public static string LoadText07() { return StringCache[7] ?? Decode(7, 85, 11); }
		public static string LoadText08() { return StringCache[8] ?? Decode(8, 96, 19); }
		public static string LoadText09() { return StringCache[9] ?? Decode(9, 115, 16); }
		public static string LoadText10() { return StringCache[10] ?? Decode(10, 131, 24); }
		public static string LoadText11() { return StringCache[11] ?? Decode(11, 155, 18); }
		public static string LoadText12() { return StringCache[12] ?? Decode(12, 173, 46); }
		public static string LoadText13() { return StringCache[13] ?? Decode(13, 219, 46); }
		public static string LoadText14() { return StringCache[14] ?? Decode(14, 265, 21); }
		public static string LoadText15() { return StringCache[15] ?? Decode(15, 286, 22); }
		public static string LoadText16() { return StringCache[16] ?? Decode(16, 308, 22); }
		/// <summary>
		/// The longer entries, such as this one with 58 bytes starting at offset 330, follow the
		/// same rule: entry 18 starts at 330 + 58 = 388.
		/// </summary>
		public static string LoadText17() { return StringCache[17] ?? Decode(17, 330, 58); }
		public static string LoadText18() { return StringCache[18] ?? Decode(18, 388, 60); }
		public static string LoadText19() { return StringCache[19] ?? Decode(19, 448, 8); }
		public static string LoadText20() { return StringCache[20] ?? Decode(20, 456, 19); }
		public static string LoadText21() { return StringCache[21] ?? Decode(21, 475, 7); }
		public static string LoadText22() { return StringCache[22] ?? Decode(22, 482, 5); }
		public static string LoadText23() { return StringCache[23] ?? Decode(23, 487, 5); }
		public static string LoadText24() { return StringCache[24] ?? Decode(24, 492, 5); }
		public static string LoadText25() { return StringCache[25] ?? Decode(25, 497, 8); }
		public static string LoadText26() { return StringCache[26] ?? Decode(26, 505, 23); }
		public static string LoadText27() { return StringCache[27] ?? Decode(27, 528, 8); }
		public static string LoadText28() { return StringCache[28] ?? Decode(28, 536, 20); }
		/// <summary>
		/// The last entry ends at byte 556 + 23 = 579, the highest position any accessor reads.
		/// </summary>
		public static string LoadText29() { return StringCache[29] ?? Decode(29, 556, 23); }

		static StringTable()
		{
			// Thirty slots match LoadText00 through LoadText29. All start as null, which marks
			// every entry as not yet decoded.
			StringCache = new string[30];
			EncodedBytes = new byte[]
			{
				228, 202, 197, 204, 234, 198, 223, 221, 206, 194, 217, 239, 199, 202, 193, 225, 219, 207, 217, 219, 223, 204, 217, 248, 214, 209, 246, 216, 218, 210, 228, 212, 254, 227, 216, 232, 250, 231, 194, 236, 239, 230, 204, 238, 225, 193, 235, 233, 254, 254, 234, 201, 255, 235, 244, 216, 234, 240, 248, 240, 248, 240, 241, 181, 156, 142, 154, 154, 135, 128, 130, 205, 132, 140, 146, 130, 131, 131, 196, 145, 149, 219, 154, 156, 222, 152, 153, 137, 223, 158, 145, 152, 154, 149, 155, 141, 173, 174, 188, 228, 163, 174, 165, 161, 160, 172, 184, 165, 167, 179, 165, 167, 187, 168, 189, 190, 187, 171, 241, 173, 167, 177, 188, 184, 181, 177, 187, 185, 78, 78, 90, 78, 75, 91, 1, 93, 87, 65, 76, 72, 69, 65, 75, 73, 94, 94, 74, 93, 95, 75, 93, 95, 83, 64, 85, 86, 83, 67, 25, 80, 114, 104, 96, 104, 96, 104, 105, 126, 103, 113, 118, 100, 116, 74, 109, 102, 104, 116, 107, 118, 120, 107, 50, 88, 106, 112, 120, 112, 120, 112, 113, 59, 39, 10, 6, 8, 9, 10, 1, 8, 12, 23, 78, 49, 9, 16, 1, 23, 41, 19, 29, 21, 18, 81, 57, 79, 66, 66, 67, 60, 31, 20, 6, 26, 57, 36, 46, 61, 96, 10, 52, 46, 42, 34, 46, 38, 35, 105, 9, 36, 52, 58, 63, 60, 51, 58, 50, 41, 124, 3, 63, 38, 51, 37, 7, 61, 207, 199, 196, 135, 235, 157, 156, 156, 146, 239, 207, 206, 205, 206, 202, 194, 154, 221, 215, 203, 158, 204, 210, 220, 194, 158, 217, 223, 140, 151, 225, 219, 225, 229, 231, 254, 224, 175, 237, 248, 246, 235, 160, 245, 255, 247, 225, 191, 186, 224, 168, 228, 246, 235, 232, 237, 225, 169, 191, 190, 237, 167, 233, 186, 154, 132, 159, 140, 156, 156, 132, 136, 142, 143, 136, 149, 146, 151, 222, 202, 213, 136, 155, 145, 155, 146, 157, 142, 220, 158, 153, 146, 132, 152, 135, 154, 172, 191, 230, 170, 161, 162, 227, 189, 173, 180, 165, 179, 181, 175, 161, 169, 182, 244, 149, 176, 189, 173, 179, 174, 189, 181, 164, 255, 147, 175, 183, 189, 75, 69, 79, 76, 109, 93, 73, 76, 86, 74, 78, 70, 6, 85, 65, 72, 85, 79, 93, 25, 76, 74, 82, 78, 66, 82, 83, 84, 24, 23, 97, 71, 99, 49, 40, 114, 62, 114, 32, 45, 113, 107, 101, 109, 106, 82, 118, 108, 32, 59, 99, 40, 99, 51, 60, 104, 97, 118, 98, 43, 54, 108, 38, 104, 46, 10, 28, 8, 62, 14, 24, 5, 35, 7, 13, 8, 8, 35, 13, 22, 10, 23, 25, 0, 40, 26, 14, 14, 27, 28, 30, 89, 52, 2, 29, 25, 46, 107, 5, 40, 36, 32, 62, 0, 43, 45, 47, 51, 4, 50, 45, 41, 62, 9, 61, 47, 55, 44, 53, 50, 60, 22, 40, 50, 62, 54, 58, 50, 207, 139, 222, 204, 220, 220, 197, 194, 204, 131, 201, 210, 134, 220, 148, 216, 255, 195, 219, 209, 223, 209, 219, 216, 226, 193, 223, 193, 211, 197, 192, 204, 170, 229, 231, 253, 174, 233, 227, 248, 236, 231, 186, 161, 213, 242, 230, 245, 232, 244, 232, 252, 236, 235, 229, 189, 252, 252, 228, 177, 240, 248, 225, 251, 142, 209, 200
			};
			// This pass has to finish before any Decode call. If the cache held a string read from
			// the untransformed bytes, that string would persist, because cached slots are never
			// refreshed.
			for (int position = 0; position < EncodedBytes.Length; position++)
			{
				// The mask depends on position: position 0 gives 170, position 1 gives 171, and
				// position 170 gives 0, which leaves that byte unchanged. Only the low eight bits
				// survive the cast to byte, so position 256 gives 256 ^ 170 = 426, whose low byte
				// is 170 again.
				int mask = position ^ 170;
				// The transform runs in place and is its own inverse, so running this loop a
				// second time would undo it.
				EncodedBytes[position] = (byte)(EncodedBytes[position] ^ mask);
			}
		}
	}
}
