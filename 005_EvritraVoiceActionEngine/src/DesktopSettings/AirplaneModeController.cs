/*
 * Chooses the airplane-mode routine for the running OS. Windows 10 goes to AirplaneMode's network
 * flyout route and Windows 11 to AirplaneModeWindows11's Settings page route, and the result of
 * either is returned unchanged.
 */
using Evritra.Voice.ActionEngine.UIAutomation;
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using Evritra.Voice.Localization.Skills;
using Evritra.Voice.Localization.UIAutomation;
using System;
using System.Threading.Tasks;
using Windows.System;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    /// <summary>
    /// Controls airplane mode in Settings so the user doesn't have to do it manually.
    /// </summary>
    public static class AirplaneModeController
    {
        private static readonly string ClassName = nameof(AirplaneModeController);
        public async static Task<Tuple<ProcessResult, string>> ToggleAirplaneResponse(bool requestedState)
        {
            Logger.Instance.Info(ClassName, nameof(ToggleAirplaneResponse), $"Airplane Mode Dispatcher Entry");

            OSPlatform ospf = GetOSInfo.GetOSPlatform();

            switch (ospf)
            {
                case OSPlatform.Windows10: return await AirplaneMode.ToggleAirplaneResponse(requestedState);
                case OSPlatform.Windows11: return await AirplaneModeWindows11.ToggleAirplaneResponse(requestedState);
                default:
                    break;
            }

            // Any other platform returns ProcessResult.Success paired with the generic error
            // reply, and no window is opened.
            return new Tuple<ProcessResult, string>(ProcessResult.Success, SpeechStrings.ErrorResponse);
        }
    }
}
