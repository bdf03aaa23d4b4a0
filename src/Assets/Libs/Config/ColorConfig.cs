/*
 * Holds shared static colors, byte lookup tables and Unity gradients. Init must run first: it
 * fills bgrTable with a 256-entry ramp through seven color stops, fills rgbTable with a
 * red-to-yellow-to-green ramp, and builds the gradient fields from fixed keys. GetRawData and
 * GetSpeedRawData flatten those tables into 768-byte arrays, and GetSpeedTexture2D uploads the
 * second array as a 1×256 texture. Every table ramp comes from the private Gradient helper, which
 * interpolates linearly between two three-byte colors.
 */
using UnityEngine;
namespace Assets.Libs.Config
{
    public class ColorConfig
    {
        /// <summary>
        /// Sets the entry count of both lookup tables and the height of the speed texture; the
        /// raw-data methods emit tableLength * 3 bytes, which is 768 at 256.
        /// </summary>
        private static readonly int tableLength = 256;
        /// <summary>
        /// Color is a struct, so each gradient keeps the value these fields held when Init ran;
        /// editing a field later has no effect until Init runs again.
        /// </summary>
        public static Color apolloColorWhiteRelease = new Color32(213, 213, 213, 255);
        public static Color apolloColorGrayRelease = new Color32(141, 141, 141, 255);
        public static Color apolloColorDarkRelease = new Color32(13, 13, 13, 255);
        public static Color apolloColorDarkGrayRelease = new Color32(80, 78, 75, 255);
        #region release
        public static Color apolloColorLaneRelease = new Color32(107, 107, 107, 255);
        #endregion

        #region dev
        public static Color apolloColorWhite = new Color32(217, 207, 230, 255);
        public static Color apolloColorGray = new Color32(181, 173, 192, 255);
        /// <summary>
        /// Holds the same values as apolloColorDarkGrayRelease, and the next field holds the same
        /// values as apolloColorDarkRelease.
        /// </summary>
        public static Color apolloColorDarkStyleWhite = new Color32(80, 78, 75, 255);
        public static Color apolloColorDarkStyleGray = new Color32(13, 13, 13, 255);
        public static Color apolloColorLane = new Color32(145, 138, 153, 255);
        public static Color apolloYellowColorLane = new Color32(204, 159, 39, 255);
        public static Color apolloColorCurb = new Color32(164, 157, 174, 255);
        public static Color apolloColorRed = new Color32(237, 24, 0, 255);
        public static Color apolloColorDebugWhite = new Color32(15, 14, 15, 255);
        public static Color apolloColorDebugGray = new Color32(39, 40, 41, 255);
        public static Color apolloColorDebugLane = new Color32(208, 196, 217, 255);
        public static Color apolloYellowColorDebugLane = new Color32(230, 179, 44, 255);

        #endregion

        // map bg
        public static Color bgBlackColor = new Color32(124, 124, 124, 255);
        public static Color bgWhiteColor = new Color32(200, 211, 237, 255);

        // map road
        public static Color roadBlackColor = new Color32(54, 54, 54, 255);
        public static Color roadWhiteColor = new Color32(86, 92, 117, 255);

        // map bg side
        public static Color bgSideBlackColor = new Color32(65, 65, 63, 255);
        public static Color bgSideWhiteColor = new Color32(173, 192, 232, 255);

        /// <summary>
        /// Indexed [entry][channel]. InitAlpha2BgrTable fills all 256 entries, and GetRawData
        /// reverses the three bytes of each entry when it flattens the table.
        /// </summary>
        public static byte[][] bgrTable;
        /// <summary>
        /// Three-byte entries that GetSpeedRawData reads in stored order; Init fills all 256 rows
        /// through InitSpeedRgbGradientTable.
        /// </summary>
        public static byte[][] rgbTable;
        /// <summary>
        /// These gradient fields stay null until an Init builder assigns them, so reading one
        /// earlier yields null.
        /// </summary>
        public static Gradient gradient;
        public static Gradient gradientBevRelease;
        public static Gradient gradientBevDarkStyleRelease;
        public static Gradient gradientBevReleaseWhite;
        public static Gradient gradientBevReleaseBlack;
        public static Gradient gradientBev;
        public static Gradient gradientDarkStyleBev;
        public static Gradient gradientDebugBev;
        public static Gradient gradientBevCurb;
        public static Gradient gradientDarkStyleBevCurb;
        public static Gradient gradientCurbAlpha;
        public static Gradient gradientIntersectionWarning;

        /// <summary>
        /// Writes 256 consecutive triples with each entry reversed, so bgrTable[i] = {a, b, c}
        /// lands at res[3i], res[3i+1], res[3i+2] as c, b, a. This requires Init to have run,
        /// because bgrTable is null before that.
        /// </summary>
        public static byte[] GetRawData()
        {
            byte[] res = new byte[tableLength * 3];
            for (int i = 0; i < tableLength; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    res[i * 3 + j] = bgrTable[i][2 - j];
                }
            }
            return res;
        }

        /// <summary>
        /// Copies the rgbTable triples in order, so entry i fills bytes 3i to 3i+2; for example,
        /// entry 1 fills bytes 3, 4 and 5.
        /// </summary>
        public static byte[] GetSpeedRawData()
        {
            byte[] res = new byte[tableLength * 3];
            for (int i = 0; i < tableLength; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    res[i * 3 + j] = rgbTable[i][j];
                }
            }
            return res;
        }

        public static Texture2D GetSpeedTexture2D()
        {
            // Width 1, height 256, RGB24 and no mipmaps give exactly 1 * 256 * 3 = 768 bytes,
            // which matches the size of the array GetSpeedRawData returns, as LoadRawTextureData
            // expects.
            Texture2D t = new Texture2D(1, tableLength, TextureFormat.RGB24, false);
            t.LoadRawTextureData(GetSpeedRawData());
            // Apply uploads the loaded bytes to the GPU. Each call allocates a new texture that
            // the caller must destroy when it is done.
            t.Apply();
            return t;
        }

        public static void Init()
        {
            // The rows are allocated here, but InitAlpha2BgrTable then replaces every row with
            // arrays taken from its part tables.
            bgrTable = new byte[tableLength][];

            for (int i = 0; i < tableLength; i++)
            {
                bgrTable[i] = new byte[3];
            }

            InitAlpha2BgrTable();

            // The rows stay null here; InitSpeedRgbGradientTable assigns all 256 of them from two
            // halves of 128 entries.
            rgbTable = new byte[tableLength][];

            InitSpeedRgbGradientTable();

            // None of these builders write the same field, so their order does not change the
            // result.
            InitGradient();
            InitGradientBevRelease();
            InitGradientBev();
            InitGradientDebugBev();
            InitGradientBevCurb();
            InitGradientCurbAlpha();
            InitGradientIntersectionWarning();
            InitGradientDarkStyleBevRelease();
            InitGradientDarkStyleBev();
            InitGradientDarkStyleBevCurb();
            InitGradientBevReleaseWhite();
        }

        /// <summary>
        /// rgb color 
        /// </summary>
        /// <param name="start">start color</param>
        /// <param name="end">end color</param>
        /// <param name="rgbList">Number of segments</param>
        private static void Gradient(byte[] start, byte[] end, byte[][] rgbList)
        {
            float[] diff = new float[3];
            for (int i = 0; i < 3; i++)
            {
                // Computes a step per channel so that entry 0 equals start and the last entry
                // equals end: step = (end - start) / (n - 1). For red {255,0,0} to yellow
                // {255,255,0} over 128 entries, the green step is 255 / 127 ≈ 2.008.
                diff[i] = (end[i] - start[i]) / (float)(rgbList.Length - 1);
            }

            for (int i = 0; i < rgbList.Length; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Every entry lies between start and end, so each value stays within 0..255.
                    // In the red-to-yellow example, entry 64 gets green = round(64 * 2.008) =
                    // round(128.50) = 129.
                    rgbList[i][j] = (byte)Mathf.RoundToInt(start[j] + diff[j] * i);
                }
            }

        }

        private static void InitAlpha2BgrTable()
        {
            // Upper bounds of seven consecutive segments, given as fractions of the table. Segment
            // i ramps from stop i-1 to stop i, and segment 0 ramps from stop 0 to itself, so that
            // segment is flat.
            double[] alphaBottomList = new double[] { 0.2, 0.3, 0.4, 0.6, 0.8, 0.9, 1 };
            byte[][] bgrColorList = new byte[7][];
            bgrColorList[0] = new byte[] { 0xFF, 0x00, 0x00 };
            bgrColorList[1] = new byte[] { 0xE7, 0x6F, 0x2B };
            bgrColorList[2] = new byte[] { 0xF1, 0xC0, 0x02 };
            bgrColorList[3] = new byte[] { 0x94, 0xDE, 0x2C };
            bgrColorList[4] = new byte[] { 0x53, 0xED, 0xFE };
            bgrColorList[5] = new byte[] { 0x32, 0x76, 0xFD };
            bgrColorList[6] = new byte[] { 0x1c, 0x40, 0xff };

            double alphaBottom = 0;
            byte[] startColor = bgrColorList[0];

            int index = 0;
            for (int i = 0; i < alphaBottomList.Length; i++)
            {
                int partTableLength = 0;
                // The last segment takes the remainder so the table is covered exactly: the first
                // six segments give 51 + 26 + 26 + 51 + 51 + 26 = 231 entries, leaving 25.
                if (i == alphaBottomList.Length - 1)
                {
                    partTableLength = (tableLength - index);
                }
                else
                {
                    // Rounds (bound - previous bound) * 256 to the nearest integer: 0.2 * 256 +
                    // 0.5 = 51.7 gives 51 entries, and 0.1 * 256 + 0.5 = 26.1 gives 26.
                    partTableLength = (int)((alphaBottomList[i] - alphaBottom) * tableLength + 0.5);
                }
                byte[][] partTable = new byte[partTableLength][];
                for (int j = 0; j < partTableLength; j++)
                {
                    partTable[j] = new byte[3];
                }
                Gradient(startColor, bgrColorList[i], partTable);
                for (int j = 0; j < partTableLength; j++)
                {
                    // Copies row references, not bytes; index points to the first free slot and
                    // advances by the segment length after the copy.
                    bgrTable[j + index] = partTable[j];
                }
                index += partTableLength;

                // The current stop becomes the start of the next segment, so neighboring segments
                // meet at the same color.
                alphaBottom = alphaBottomList[i];
                startColor = bgrColorList[i];
            }
        }

        private static void InitSpeedRgbTable()
        {
            // Integer division gives 256 / 3 = 85, so the three bands fill indices 0-84, 85-169
            // and 170-254.
            int partTableLength = tableLength / 3;
            int index = 0;
            for (int i = 0; i < partTableLength; i++)
            {
                rgbTable[index + i] = new byte[] { 0xE6, 0x0E, 0x3B };
            }
            index += partTableLength;
            for (int i = 0; i < partTableLength; i++)
            {
                rgbTable[index + i] = new byte[] { 0xF8, 0xC3, 0x04 };
            }
            index += partTableLength;
            for (int i = 0; i < partTableLength; i++)
            {
                rgbTable[index + i] = new byte[] { 0x00, 0xBB, 0x6D };
            }
            // Index 255 lies beyond the three bands and is set on its own here.
            rgbTable[tableLength - 1] = new byte[] { 0x00, 0xBB, 0x6D };
        }

        private static void InitSpeedRgbGradientTable()
        {
            byte[] red = new byte[] { 0xFF, 0x00, 0x00 };
            byte[] yellow = new byte[] { 0xFF, 0xFF, 0x00 };
            byte[] green = new byte[] { 0x00, 0xFF, 0x00 };
            // Indices 0-127 ramp from red to yellow and 128-255 ramp from yellow to green, so
            // entries 127 and 128 are both pure yellow.
            int partTableLength = tableLength / 2;
            int index = 0;
            byte[][] partTable = new byte[partTableLength][];
            for (int j = 0; j < partTableLength; j++)
            {
                partTable[j] = new byte[3];
            }
            Gradient(red, yellow, partTable);
            for (int j = 0; j < partTableLength; j++)
            {
                rgbTable[j + index] = partTable[j];
            }
            index += partTableLength;

            // A new part table is needed because rgbTable still refers to the rows of the first
            // one; refilling those rows would overwrite the first half.
            partTable = new byte[partTableLength][];
            for (int j = 0; j < partTableLength; j++)
            {
                partTable[j] = new byte[3];
            }
            Gradient(yellow, green, partTable);
            for (int j = 0; j < partTableLength; j++)
            {
                rgbTable[j + index] = partTable[j];
            }
        }

        private static void InitGradient()
        {
            gradient = new Gradient();
            // Six keys run from blue at 0 to red at 1, with blue held over 0-0.1 and red over
            // 0.9-1. Unity blends linearly between neighboring keys, so Evaluate(0.45) is halfway
            // between green and yellow.
            GradientColorKey[] colorKey = new GradientColorKey[6];
            //set color keys
            colorKey[0].color = Color.blue;
            colorKey[0].time = 0.0f;
            colorKey[1].color = Color.blue;
            colorKey[1].time = 0.1f;
            colorKey[2].color = Color.green;
            colorKey[2].time = 0.3f;
            colorKey[3].color = Color.yellow;
            colorKey[3].time = 0.6f;
            colorKey[4].color = Color.red;
            colorKey[4].time = 0.9f;
            colorKey[5].color = Color.red;
            colorKey[5].time = 1f;

            // Opacity rises with t from 0.2 to 1; at t = 0.45 it is (0.44 + 0.68) / 2 = 0.56.
            GradientAlphaKey[] alphaKey = new GradientAlphaKey[6];
            //set alpha keys
            alphaKey[0].alpha = 0.2f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 0.28f;
            alphaKey[1].time = 0.1f;
            alphaKey[2].alpha = 0.44f;
            alphaKey[2].time = 0.3f;
            alphaKey[3].alpha = 0.68f;
            alphaKey[3].time = 0.6f;
            alphaKey[4].alpha = 0.92f;
            alphaKey[4].time = 0.9f;
            alphaKey[5].alpha = 1f;
            alphaKey[5].time = 1f;
            gradient.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientBevRelease()
        {
            gradientBevRelease = new Gradient();
            // Two opaque keys give a straight blend from apolloColorGrayRelease at 0 to
            // apolloColorWhiteRelease at 1. At t = 0.5, red is (141 + 213) / 2 = 177 out of 255.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            //set color keys
            colorKey[0].color = apolloColorGrayRelease;
            colorKey[0].time = 0.0f;
            colorKey[1].color = apolloColorWhiteRelease;
            colorKey[1].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            //set alpha keys
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;
            gradientBevRelease.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientBevReleaseWhite()
        {
            gradientBevReleaseWhite = new Gradient();
            // Runs from white at t = 0 to a fixed gray at t = 1, and both keys are opaque.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            //set color keys
            colorKey[0].color = Color.white;
            colorKey[0].time = 0.0f;
            colorKey[1].color = new Color32(153, 153, 149, 255);
            colorKey[1].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            //set alpha keys
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;
            gradientBevReleaseWhite.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientDarkStyleBevRelease()
        {
            gradientBevDarkStyleRelease = new Gradient();
            // Blends from apolloColorDarkGrayRelease at 0 to apolloColorDarkRelease at 1, so the
            // color darkens as t grows.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            //set color keys
            colorKey[0].color = apolloColorDarkGrayRelease;
            colorKey[0].time = 0.0f;
            colorKey[1].color = apolloColorDarkRelease;
            colorKey[1].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            //set alpha keys
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;

            gradientBevDarkStyleRelease.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientDarkStyleBev()
        {
            gradientDarkStyleBev = new Gradient();
            // Uses exactly the same keys as gradientDarkStyleBevCurb, so the two gradients
            // evaluate to the same colors.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            //set color keys
            colorKey[0].color = apolloColorDarkStyleGray;
            colorKey[0].time = 0.0f;
            colorKey[1].color = apolloColorDarkStyleWhite;
            colorKey[1].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            //set alpha keys
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;
            gradientDarkStyleBev.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientBev()
        {
            gradientBev = new Gradient();
            // Blends from apolloColorGray at 0 to apolloColorWhite at 1, fully opaque.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            //set color keys
            colorKey[0].color = apolloColorGray;
            colorKey[0].time = 0.0f;
            colorKey[1].color = apolloColorWhite;
            colorKey[1].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            //set alpha keys
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;
            gradientBev.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientDebugBev()
        {
            gradientDebugBev = new Gradient();
            // With the values above, the end color apolloColorDebugWhite is darker than the start
            // color apolloColorDebugGray.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            //set color keys
            colorKey[0].color = apolloColorDebugGray;
            colorKey[0].time = 0.0f;
            colorKey[1].color = apolloColorDebugWhite;
            colorKey[1].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            //set alpha keys
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;
            gradientDebugBev.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientBevCurb()
        {
            gradientBevCurb = new Gradient();
            // Goes from apolloColorWhite at 0 to apolloColorRed at 1 and stays opaque throughout.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            colorKey[0].color = apolloColorWhite;
            colorKey[0].time = 0.0f;
            colorKey[1].color = apolloColorRed;
            colorKey[1].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;
            gradientBevCurb.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientDarkStyleBevCurb()
        {
            gradientDarkStyleBevCurb = new Gradient();
            GradientColorKey[] colorKey = new GradientColorKey[2];
            colorKey[0].color = apolloColorDarkStyleGray;
            colorKey[0].time = 0.0f;
            colorKey[1].color = apolloColorDarkStyleWhite;
            colorKey[1].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;
            gradientDarkStyleBevCurb.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientCurbAlpha()
        {
            gradientCurbAlpha = new Gradient();
            // The color is constant black, so only opacity varies along t.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            //set color keys
            colorKey[0].color = new Color32(0, 0, 0, 255);
            colorKey[0].time = 0.0f;
            colorKey[1].color = new Color32(0, 0, 0, 255);
            colorKey[1].time = 1f;

            // Alpha forms a plateau: it is 0 at both ends and 0.6 from t = 0.4 to t = 0.6. For
            // example, it is 0.3 at t = 0.2 and again at t = 0.8.
            GradientAlphaKey[] alphaKey = new GradientAlphaKey[4];
            //set alpha keys
            alphaKey[0].alpha = 0f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 0.6f;
            alphaKey[1].time = 0.4f;
            alphaKey[2].alpha = 0.6f;
            alphaKey[2].time = 0.6f;
            alphaKey[3].alpha = 0f;
            alphaKey[3].time = 1f;
            gradientCurbAlpha.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradientIntersectionWarning()
        {
            gradientIntersectionWarning = new Gradient();
            // The color is constant, so Evaluate changes only opacity.
            GradientColorKey[] colorKey = new GradientColorKey[2];
            //set color keys
            colorKey[0].color = new Color32(0, 60, 255, 255);
            colorKey[0].time = 0.0f;
            colorKey[1].color = new Color32(0, 60, 255, 255);
            colorKey[1].time = 1f;

            // Alpha climbs slowly to 0.1 at t = 0.5, then quickly to 0.7 at t = 0.8, and holds
            // there; t = 0.65 gives 0.4.
            GradientAlphaKey[] alphaKey = new GradientAlphaKey[4];
            //set alpha keys
            alphaKey[0].alpha = 0f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 0.1f;
            alphaKey[1].time = 0.5f;
            alphaKey[2].alpha = 0.7f;
            alphaKey[2].time = 0.8f;
            alphaKey[3].alpha = 0.7f;
            alphaKey[3].time = 1f;
            gradientIntersectionWarning.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradient2()
        {
            // Writes the same gradient field that InitGradient assigns, so whichever of the two
            // runs last decides its value.
            gradient = new Gradient();

            // Uses eight color keys and eight alpha keys, the most a Unity Gradient accepts. The
            // color and alpha key times match pair by pair, and opacity rises from 0.2 to 1.
            GradientColorKey[] colorKey = new GradientColorKey[8];
            //set color keys
            colorKey[0].color = new Color32(0, 0, 255, 255);
            colorKey[0].time = 0.0f;
            colorKey[1].color = new Color32(0, 0, 255, 255);
            colorKey[1].time = 0.2f;
            colorKey[2].color = new Color32(43, 111, 231, 255);
            colorKey[2].time = 0.3f;
            colorKey[3].color = new Color32(2, 192, 241, 255);
            colorKey[3].time = 0.4f;
            colorKey[4].color = new Color32(44, 222, 148, 255);
            colorKey[4].time = 0.6f;
            colorKey[5].color = new Color32(254, 237, 83, 255);
            colorKey[5].time = 0.8f;
            colorKey[6].color = new Color32(253, 118, 50, 255);
            colorKey[6].time = 0.9f;
            colorKey[7].color = new Color32(255, 64, 28, 255);
            colorKey[7].time = 1f;

            GradientAlphaKey[] alphaKey = new GradientAlphaKey[8];
            //set alpha keys
            alphaKey[0].alpha = 0.2f;
            alphaKey[0].time = 0f;
            alphaKey[1].alpha = 0.2f;
            alphaKey[1].time = 0.2f;
            alphaKey[2].alpha = 0.37f;
            alphaKey[2].time = 0.3f;
            alphaKey[3].alpha = 0.46f;
            alphaKey[3].time = 0.4f;
            alphaKey[4].alpha = 0.64f;
            alphaKey[4].time = 0.6f;
            alphaKey[5].alpha = 0.82f;
            alphaKey[5].time = 0.8f;
            alphaKey[6].alpha = 0.91f;
            alphaKey[6].time = 0.9f;
            alphaKey[7].alpha = 1f;
            alphaKey[7].time = 1f;
            gradient.SetKeys(colorKey, alphaKey);
        }

        private static void InitGradient1()
        {
            gradient = new Gradient();
            // Also writes the gradient field and overwrites any earlier assignment.
            GradientColorKey[] colorKey = new GradientColorKey[6];
            //set color keys
            colorKey[0].color = Color.cyan;
            colorKey[0].time = 0.0f;
            colorKey[1].color = Color.green;
            colorKey[1].time = 0.2f;
            colorKey[2].color = Color.yellow;
            colorKey[2].time = 0.4f;
            colorKey[3].color = Color.yellow;
            colorKey[3].time = 0.7f;
            colorKey[4].color = Color.red;
            colorKey[4].time = 0.9f;
            colorKey[5].color = Color.red;
            colorKey[5].time = 1.0f;

            // Alpha rises from 0.3 to 0.93 at t = 0.9 and then moves to 0.1 at t = 1, giving about
            // 0.52 at t = 0.95.
            GradientAlphaKey[] alphaKey = new GradientAlphaKey[6];
            //set alpha keys
            alphaKey[0].alpha = 0.3f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 0.44f;
            alphaKey[1].time = 0.2f;
            alphaKey[2].alpha = 0.58f;
            alphaKey[2].time = 0.4f;
            alphaKey[3].alpha = 0.79f;
            alphaKey[3].time = 0.7f;
            alphaKey[4].alpha = 0.93f;
            alphaKey[4].time = 0.9f;
            alphaKey[5].alpha = 0.1f;
            alphaKey[5].time = 1.0f;
            gradient.SetKeys(colorKey, alphaKey);
        }
    }
}
