/*
 * Carries one string value, mstoken, in a plain settable data holder.
 */
namespace Evritra.Voice.IAP.IAP
{
    class MSCollectionTokenResp
    {
        public string mstoken { get; set; }
    }
}
