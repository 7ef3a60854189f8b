/*
 * Opens a URI through Windows.System.Launcher and logs the command line before the launch and the
 * result after it; a string that is not a valid absolute URI makes the Uri constructor throw.
 */
using Evritra.Voice.Common;

using System;
using System.Threading.Tasks;

namespace Evritra.Voice.ActionEngine.Applications
{
    public class KugouLauncher
    {
        public static async Task<bool> LaunchUriAsyncEx(string commandLine)
        {
            Logger.Instance.Info("KugouLauncher", "LaunchUriAsyncEx", $"Begin, commandLine={commandLine}.");

            var result = await Windows.System.Launcher.LaunchUriAsync(new System.Uri(commandLine));

            Logger.Instance.Info("KugouLauncher", "LaunchUriAsyncEx", $"End, result={result}.");

            return result;
        }
    }
}
