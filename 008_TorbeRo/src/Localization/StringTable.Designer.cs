namespace Localization
{
    using System.Runtime.InteropServices;
    using System.Text;
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    internal class StringTable
    {
        internal static byte[] encodedData;
        internal static string[] cachedStrings;

        static StringTable()
        {
            cachedStrings = new string[0x16];
            encodedData = new byte[]
            {
                254, 202, 192, 198, 195, 206, 218, 204, 206, 214, 197, 245, 206, 194, 132, 214,
                206, 222, 200, 153, 215, 209, 216, 216, 202, 147, 221, 196, 197, 195, 148, 215,
                239, 171, 234, 236, 250, 248, 233, 232, 236, 163, 176, 161, 231, 233, 224, 165,
                225, 171, 229, 220, 236, 237, 243, 239, 178, 252, 254, 177, 244, 246, 247, 254,
                202, 137, 157, 157, 154, 128, 130, 168, 144, 145, 143, 147, 198, 136, 138, 197,
                148, 158, 128, 141, 222, 157, 137, 137, 134, 156, 158, 130, 130, 146, 132, 182,
                165, 165, 188, 187, 161, 163, 156, 172, 172, 166, 172, 177, 167, 169, 161, 169,
                152, 180, 172, 173, 177, 178, 176, 180, 188, 182, 146, 190, 162, 163, 187, 184,
                72, 95, 70, 106, 79, 65, 79, 72, 78, 65, 84, 79, 104, 66, 92, 81,
                88, 79, 86, 123, 95, 92, 87, 77, 83, 93, 85, 93, 98, 88, 68, 65,
                101, 123, 90, 96, 105, 103, 120, 79, 99, 109, 110, 100, 116, 78, 105, 100,
                125, 126, 116, 112, 112, 122, 72, 114, 98, 127, 114, 125, 66, 126, 96, 121,
                15, 7, 10, 5, 42, 10, 31, 14, 16, 10, 16, 21, 15, 8, 10, 21,
                27, 21, 29, 21, 50, 26, 26, 9, 86, 7, 24, 24, 5, 53, 21, 6,
                47, 28, 33, 51, 47, 61, 40, 11, 45, 49, 45, 22, 47, 61, 37, 55,
                62, 12, 49, 35, 63, 45, 56, 14, 38, 54, 32, 6, 51, 59, 55, 58,
                199, 206, 251, 221, 203, 223
            };
            for (int i = 0; i < encodedData.Length; i++)
            {
                encodedData[i] = (byte) ((encodedData[i] ^ i) ^ 170);
            }
        }

        private static string Decode(int i, int s, int l)
        {
            string result = Encoding.UTF8.GetString(encodedData, s, l);
            cachedStrings[i] = result;
            return result;
        }

        public static string GetString00()
        {
            string result = cachedStrings[0];
            if (result == null)
            {
                result = Decode(0, 0, 6);
            }
            return result;
        }

        public static string GetString01()
        {
            string result = cachedStrings[1];
            if (result == null)
            {
                result = Decode(1, 6, 5);
            }
            return result;
        }

        public static string GetString02()
        {
            string result = cachedStrings[2];
            if (result == null)
            {
                result = Decode(2, 11, 40);
            }
            return result;
        }

        public static string GetString03()
        {
            string result = cachedStrings[3];
            if (result == null)
            {
                result = Decode(3, 0x33, 20);
            }
            return result;
        }

        public static string GetString04()
        {
            string result = cachedStrings[4];
            if (result == null)
            {
                result = Decode(4, 0x47, 20);
            }
            return result;
        }

        public static string GetString05()
        {
            string result = cachedStrings[5];
            if (result == null)
            {
                result = Decode(5, 0x5b, 0x10);
            }
            return result;
        }

        public static string GetString06()
        {
            string result = cachedStrings[6];
            if (result == null)
            {
                result = Decode(6, 0x6b, 11);
            }
            return result;
        }

        public static string GetString07()
        {
            string result = cachedStrings[7];
            if (result == null)
            {
                result = Decode(7, 0x76, 10);
            }
            return result;
        }

        public static string GetString08()
        {
            string result = cachedStrings[8];
            if (result == null)
            {
                result = Decode(8, 0x80, 9);
            }
            return result;
        }

        public static string GetString09()
        {
            string result = cachedStrings[9];
            if (result == null)
            {
                result = Decode(9, 0x89, 7);
            }
            return result;
        }

        public static string GetString10()
        {
            string result = cachedStrings[10];
            if (result == null)
            {
                result = Decode(10, 0x90, 7);
            }
            return result;
        }

        public static string GetString11()
        {
            string result = cachedStrings[11];
            if (result == null)
            {
                result = Decode(11, 0x97, 8);
            }
            return result;
        }

        public static string GetString12()
        {
            string result = cachedStrings[12];
            if (result == null)
            {
                result = Decode(12, 0x9f, 0x13);
            }
            return result;
        }

        public static string GetString13()
        {
            string result = cachedStrings[13];
            if (result == null)
            {
                result = Decode(13, 0xb2, 7);
            }
            return result;
        }

        public static string GetString14()
        {
            string result = cachedStrings[14];
            if (result == null)
            {
                result = Decode(14, 0xb9, 8);
            }
            return result;
        }

        public static string GetString15()
        {
            string result = cachedStrings[15];
            if (result == null)
            {
                result = Decode(15, 0xc1, 14);
            }
            return result;
        }

        public static string GetString16()
        {
            string result = cachedStrings[0x10];
            if (result == null)
            {
                result = Decode(0x10, 0xcf, 9);
            }
            return result;
        }

        public static string GetString17()
        {
            string result = cachedStrings[0x11];
            if (result == null)
            {
                result = Decode(0x11, 0xd8, 5);
            }
            return result;
        }

        public static string GetString18()
        {
            string result = cachedStrings[0x12];
            if (result == null)
            {
                result = Decode(0x12, 0xdd, 14);
            }
            return result;
        }

        public static string GetString19()
        {
            string result = cachedStrings[0x13];
            if (result == null)
            {
                result = Decode(0x13, 0xeb, 6);
            }
            return result;
        }

        public static string GetString20()
        {
            string result = cachedStrings[20];
            if (result == null)
            {
                result = Decode(20, 0xf1, 10);
            }
            return result;
        }

        public static string GetString21()
        {
            string result = cachedStrings[0x15];
            if (result == null)
            {
                result = Decode(0x15, 0xfb, 11);
            }
            return result;
        }
    }
}
