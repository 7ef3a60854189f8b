/*
 * Converts an XUITmpBody1 payload into the CombinedData that navigation hands to the Body1 page.
 * It copies the bean into a Body1.DataModel with null strings replaced by empty strings, keeps the
 * bean itself, and adds voice info from TemplateHandler.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using Evritra.Voice.LeHomePresenter.Template;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class ParseData_Body1 : IParseData
    {
        private static readonly string ClassName = typeof(ParseData_Body1).Name;

        public NavigationService.CombinedData execute(object payload)
        {

            Logger.Instance.Info(ClassName, "execute", "payload is XUITmpBody1");
            // The cast throws InvalidCastException for any other payload type; content and
            // content.contentBody1 must be non-null.
            XUITmpBody1 xUITmpBody1 = (XUITmpBody1)payload;
            Body1.DataModel dataModel = new Body1.DataModel
            {
                type = xUITmpBody1.type ?? string.Empty,
                backGroundUrl = xUITmpBody1.content.backGroundUrl ?? string.Empty,
                subTitle1 = xUITmpBody1.content.contentBody1.subTitle1 ?? string.Empty,
                memo = xUITmpBody1.content.contentBody1.memo ?? string.Empty,
                imgUrl = xUITmpBody1.content.contentBody1.imgUrl ?? string.Empty,
                templateTitle = xUITmpBody1.content.title ?? string.Empty,
                itemTitle = xUITmpBody1.content.contentBody1.title ?? string.Empty,
                launchMode = xUITmpBody1.content.launchMode ?? string.Empty,
                templateToken = xUITmpBody1.token ?? string.Empty,
                skillId = xUITmpBody1.content.skillId ?? string.Empty
            };

            // Voice info is requested by passing the XUITmpBody1 type alongside the bean.
            var getVcnInfoBody1 = TemplateHandler.GetInstance().GetVcnInfo(xUITmpBody1, typeof(XUITmpBody1));

            return new NavigationService.CombinedData
            {
                dataModel = dataModel,
                beanData = xUITmpBody1,
                vcnObject = getVcnInfoBody1
            };
        }
    }
}
