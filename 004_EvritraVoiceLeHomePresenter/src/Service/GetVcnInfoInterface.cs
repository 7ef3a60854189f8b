/*
 * Maps an untyped object to an XUIVcnInfo through one execute method.
 */
using Evritra.Voice.LeHomePresenter.Bean;

namespace Evritra.Voice.LeHomePresenter.Service
{
    internal interface GetVcnInfo
    {
        XUIVcnInfo execute(object beanData);
    }
}
