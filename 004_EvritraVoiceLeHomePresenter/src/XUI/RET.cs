/*
 * Result codes; SUCCESS is 0 and is the enum's default value.
 */
namespace Evritra.Voice.LeHomePresenter.XUI
{
    public enum RET
    {
        SUCCESS,
        FAILED_NETWORK,
        FAILED_UNINIT
    }
}
