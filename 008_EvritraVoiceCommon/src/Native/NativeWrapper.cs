using System;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// TODO(008): device information and native calls the parts share.
    /// </summary>
    public static class NativeWrapper
    {
        public static string DeviceVendor { get { return string.Empty; } }
        public static string MacAddress { get { return string.Empty; } }
        public static string DeviceSN { get { return string.Empty; } }
        public static string ModelName { get { return string.Empty; } }
        public static string DeviceUUID { get { return string.Empty; } }

        public static string GetProductSN()
        {
            return DeviceSN;
        }

        public static bool InternetGetConnectedState(ref int description, int reservedValue)
        {
            return false;
        }

        public static bool LaunchAppInUser(string appName, string cmdLine, bool isWait)
        {
            return false;
        }

        public static bool InitAppdata(string folder, string product, string version, string channel)
        {
            return false;
        }

        public static uint? GetMicBeamforming()
        {
            return null;
        }

        public static bool SetMicBeamforming(uint mode)
        {
            return false;
        }
    }
}
