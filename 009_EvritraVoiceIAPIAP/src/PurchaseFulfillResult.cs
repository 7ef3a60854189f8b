/*
 * Defines four int-backed outcomes, numbered zero to three in declared order.
 */
namespace Evritra.Voice.IAP.IAP
{
    public enum PurchaseFulfillResult : int
    {
        NoneNeedFulfill,
        FulfilledAll,
        FullfillFailed,
        UnknownError
    }
}
