/*
 * Returns NavigationService's nested CombinedData from an untyped payload; the static import lets
 * it resolve unqualified.
 */
using static Evritra.Voice.LeHomePresenter.Service.NavigationService;

namespace Evritra.Voice.LeHomePresenter.Service
{
    internal interface IParseData
    {
        CombinedData execute(object payload);
    }
}
