using Evritra.Voice.Common;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

// Capture binary data from a particular registry value, 
// where a segment in the array is an object, store each of these in list.

// Take binary data into bytes and convert each one to binary
// Store this in array of bits
namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    /// <summary>
    /// Splits the tray notification registry value into per-icon records, so the battery icon's
    /// visibility can be checked.
    /// </summary>
    class IconStreamDecoder
    {
        private const string className = nameof(IconStreamDecoder);

        /// <summary>
        /// Shared static state, replaced on each decode. isBatteryIconEnabled reads whatever the
        /// most recent decode left here.
        /// </summary>
        static List<NotifyItem> items;

        public static void decodeIconStreams()
        {
            // Both the key and the value are assumed to exist. If either is missing, a
            // NullReferenceException is thrown, which the caller catches and turns into false.
            var regKey = Registry.CurrentUser.OpenSubKey($"Software\\Classes\\Local Settings\\Software\\Microsoft\\Windows\\CurrentVersion\\TrayNotify");
            byte[] iconStreamValues = (byte[])regKey.GetValue("IconStreams");

            items = new List<NotifyItem>();

            // A 20-byte header is skipped, then fixed 1640-byte records are read. Trailing bytes
            // that do not fill a record are ignored. For example, 3300 bytes gives (3300 - 20) /
            // 1640 = 2 records.
            int length = (iconStreamValues.Length - 20) / 1640;
            for (int n = 0; n < length; n++)
            {
                int begin = n * 1640 + 20;
                items.Add(new NotifyItem(iconStreamValues.Skip(begin).Take(1640).ToArray()));
            }
        }

        /// <summary>
        /// The first record recognised as the battery icon decides the result. With no such record
        /// the result is false. Every record up to that point is logged.
        /// </summary>
        public static bool isBatteryIconEnabled()
        {
            foreach (NotifyItem it in items)
            {
                Logger.Instance.Info(className, nameof(isBatteryIconEnabled), it.printOut());
                if (it.IsBatteryIcon())
                    return it.IsVisible();
            }
            return false;
        }
    }
}
