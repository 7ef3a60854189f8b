/*
 * Carries launch configuration as plain settable properties, with no validation or logic.
 */
namespace Evritra.Voice.Common
{
    public class QUATAVIKLaunchConfigInfoData
    {
        public bool IsXiaoxin { get; set; }

        public bool VoiceEnable { get; set; }

        public bool HWHotKeyEnabled { get; set; }

        /// <summary>
        /// Stays null until assigned, like the other string properties.
        /// </summary>
        public string HWHotKeyName { get; set; }

        public string ProductEndpoint { get; set; }

        public string ProductLanguage { get; set; }

    }
}
