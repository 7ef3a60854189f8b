/*
 * Tells Windows 11 apart from Windows 10 by reading the full OS name from ComputerInfo. It
 * defaults to Windows10 whenever that name is empty or the lookup throws.
 */
using Evritra.Voice.Common;
using Microsoft.VisualBasic.Devices;
using System;

namespace Evritra.Voice.ActionEngine
{
    public static class GetOSInfo
    {
        private static readonly string ClassName = $"{nameof(GetOSInfo)}";

        public static OSPlatform GetOSPlatform()
        {
            Logger.Instance.Info(ClassName, "GetOSPlatform", "entry");
            try
            {
                var instance = new ComputerInfo();
                var osName = instance.OSFullName;

                Logger.Instance.Info(ClassName, "GetOSPlatform", $"OSFullName={osName}.");
                if(string.IsNullOrEmpty(osName))
                {
                    Logger.Instance.Info(ClassName, "GetOSPlatform", "Unable to get OSFullName, return Windows10 as default value.");
                    return OSPlatform.Windows10;
                }

                // Case-insensitive substring test: "Microsoft Windows 11 Pro" gives Windows11, and
                // any other name falls through to Windows10.
                if(osName.ToLower().Contains("windows 11"))
                {
                    return OSPlatform.Windows11;
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetOSPlatform", $"Exception={ex.Message}");
            }

            return OSPlatform.Windows10;
        }
    }
}
