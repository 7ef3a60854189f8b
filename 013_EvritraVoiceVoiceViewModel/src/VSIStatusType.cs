/*
 * Enumerates VSI availability states, each with and without an upgrade pack.
 */
namespace Evritra.Voice.VoiceViewModel
{
    public enum VSIStatusType
    {
        VSIUnavailable, //none

        VSIAvailable, // acitve "JabraSound"

        VSIAvailableMicrophoneMute, //Slient,

        /// <summary>
        /// These mirror the three states above, adding that an upgrade pack exists.
        /// </summary>
        VSIUnavailable_HasUpgradePack,

        VSIAvailable_HasUpgradePack,

        VSIAvailableMicrophoneMute_HasUpgradePack,
    }
}
