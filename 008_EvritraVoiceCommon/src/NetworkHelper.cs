using System;
using Evritra.Voice.Localization.PresenterDisplay;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// Whether the machine is online, and the text that tells the user it is not.
    /// </summary>
    public static class NetworkHelper
    {
        private static readonly string ClassName = "NetworkHelper";

        /// <summary>
        /// False when Windows reports no connection, or the state can't be read.
        /// </summary>
        public static bool CheckNet()
        {
            try
            {
                return WindowHelper.IsInternetConnected();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "CheckNet", "Failed for {0}", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// The offline message in the product's UI language.
        /// </summary>
        public static string GetErrorDesc()
        {
            return StringResources.ResourceManager.GetString("NetWorkErrorMsg", CultureInfoManager.CurrentUICulture);
        }
    }
}
