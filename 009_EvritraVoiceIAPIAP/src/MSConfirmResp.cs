/*
 * Plain data holder pairing a string code with a string message.
 */
namespace Evritra.Voice.IAP.IAP
{
    class MSConfirmResp
    {
        public string code { get; set; }
        public string message { get; set; }
    }
}
