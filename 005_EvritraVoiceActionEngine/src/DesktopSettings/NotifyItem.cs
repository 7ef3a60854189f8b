/*
 * Splits a fixed 1640-byte record into path, visibility, tooltip, unknown and id slices, and turns
 * the three text slices into strings by rotating their letters 13 places. It then offers a
 * hex-and-text dump, a battery-icon pattern test and a visibility test. All parsing happens in the
 * constructor; the other methods only read the fields it filled.
 */
using Evritra.Voice.Common;
using System;
using System.Linq;
using System.Text;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    internal class NotifyItem
    {
        /// <summary>
        /// Passed as both the class and method argument to the logger.
        /// </summary>
        private const string className = "NotifyItem";
        byte[] bPath;
        byte[] bVis;
        byte[] bToolTip;
        byte[] bUnkown;
        byte[] bId;

        string sPath;
        string sToolTip;
        string sUnknown;

        public NotifyItem(byte[] raw)
        {
            // Any other length is logged and the constructor returns early, leaving every field
            // null.
            if(raw.Length != 1640)
            {
                Logger.Instance.Info(className, className, "Notify Items must be of length 1640");
                return;
            }

            // The slices tile the record: 528 + 4 + 512 + 592 + 4 = 1640, with offsets 0, 528,
            // 532, 1044 and 1636.
            bPath       = raw.Take(528).ToArray();
            

            bVis        = raw.Skip(528).Take(4).ToArray();

            bToolTip    = raw.Skip(532).Take(512).ToArray();

            bUnkown     = raw.Skip(532+512).Take(592).ToArray();

            bId         = raw.Skip(532+512+592).Take(4).ToArray();

            // Each string is built only from rotated letters, so the text holds no digits, dots,
            // slashes or spaces.
            sPath       = Encoding.UTF8.GetString( rot13(bPath));
            sToolTip    = Encoding.UTF8.GetString( rot13(bToolTip));
            sUnknown    = Encoding.UTF8.GetString( rot13(bUnkown));
        }

        public string printOut()
        {
            return ByteArrayToString(bId) + ":" + ByteArrayToString(bVis) + "  " + sPath + ",\t" + sToolTip + ",\t" + sUnknown;
        }
        /// <summary>
        /// Keeps only ASCII letters and shifts each one 13 places within its case; zero bytes and
        /// every other byte are dropped, so the output can be shorter than the input.
        /// </summary>
        private byte[] rot13(byte[] input)
        {
            System.Collections.Generic.List<byte> result = new System.Collections.Generic.List<byte>();

            for (int i = 0; i < input.Length; i++)
            {
                byte b = input[i];
                if (b != '\0')
                {
                    if (b >= 'A' && b < 'Z' + 1)
                    {
                        // Example: 'A' (65) gives (0 + 13) % 26 + 65 = 78, which is 'N'; 'Z' gives
                        // (25 + 13) % 26 = 12, which is 'M'.
                        result.Add((byte)((b - 'A' + 13) % 26 + 'A'));
                    }
                    else if (b >= 'a' && b < 'z' + 1)
                    {
                        result.Add((byte)((b - 'a' + 13) % 26 + 'a'));
                    }
                }
            }
            return result.ToArray();
        }


        /// <summary>
        /// Two lowercase hex digits per byte with no separators; for example, {0x04, 0x00} becomes
        /// "0400".
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }


        public bool IsBatteryIcon()
        {
            // Because the rotation drops punctuation, the patterns are written without dots or
            // spaces; the unknown text must contain "hk" within its first three characters.
            if (sPath.Contains("explorerexe") && sUnknown.Substring(0, 3).Contains("hk") && sUnknown.Contains("MicrosoftWindows"))
                return true;
            return false;
        }

        public bool IsVisible()
        {
            // Only the first of the four visibility bytes is read; the value 4 means hidden, and
            // anything else counts as visible.
            return bVis[0] != 4;
        }
    }
}
