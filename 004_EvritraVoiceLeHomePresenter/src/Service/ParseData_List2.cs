/*
 * Maps an XUITmpList2 payload onto the List2 page's DataModel. This covers the header fields, an
 * optional tip, an optional refresh button, and one index-aligned entry per list element across
 * four parallel arrays. The finished model is kept on TemplateHandler as List2Data before the
 * CombinedData for navigation is returned. Null strings and absent optional objects both become
 * empty strings.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using static Evritra.Voice.LeHomePresenter.Template.List2;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class ParseData_List2 : IParseData
    {
        private static readonly string ClassName = typeof(ParseData_List2).Name;

        public NavigationService.CombinedData execute(object payload)
        {
            Logger.Instance.Info(ClassName, nameof(execute), $"payload is {nameof(XUITmpList2)}");

            XUITmpList2 beanData = (XUITmpList2)payload;

            // list2_token and templateToken are both taken from the payload's top-level token, so
            // they always hold the same value.
            DataModel dataModel = new DataModel
            {
                type = beanData.type ?? string.Empty,
                backGroundUrl = beanData.content.backGroundUrl ?? string.Empty,
                templateTitle = beanData.content.title ?? string.Empty,
                launchMode = beanData.content.launchMode ?? string.Empty,
                templateToken = beanData.token ?? string.Empty,
                skillId = beanData.content.skillId ?? string.Empty,
                list2_token = beanData.token ?? string.Empty
            };

            // The tip is optional. When it is missing, both tip and query are set to empty
            // strings, so the page can test for empty rather than null.
            if (beanData.content.contentList2.tip != null)
            {
                dataModel.tip = beanData.content.contentList2.tip.title ?? string.Empty;
                dataModel.query = beanData.content.contentList2.tip.query ?? string.Empty;
            }
            else
            {
                dataModel.tip = string.Empty;
                dataModel.query = string.Empty;
            }

            // The refresh button follows the same pattern: its token is empty when the button
            // object is absent.
            if (beanData.content.btnRefresh != null)
            {
                dataModel.btnRefreshToken = beanData.content.btnRefresh.token ?? string.Empty;
            }
            else
            {
                dataModel.btnRefreshToken = string.Empty;
            }

            // elems must be non-null, and an empty array gives zero-length arrays and skips the
            // loop. Example: three elements give arrays of length 3, where imgUrl[1],
            // itemTitle[1], memo[1] and itemToken[1] all describe the second element.
            int tipSum = beanData.content.contentList2.elems.Length;
            dataModel.imgUrl = new string[tipSum];
            dataModel.itemTitle = new string[tipSum];
            dataModel.memo = new string[tipSum];
            dataModel.itemToken = new string[tipSum];

            for (int i = 0; i < tipSum; i++)
            {
                dataModel.imgUrl[i] = beanData.content.contentList2.elems[i].imgUrl ?? string.Empty;
                dataModel.itemTitle[i] = beanData.content.contentList2.elems[i].title ?? string.Empty;
                dataModel.memo[i] = beanData.content.contentList2.elems[i].memo ?? string.Empty;
                dataModel.itemToken[i] = beanData.content.contentList2.elems[i].token ?? string.Empty;
            }

            // This is stored before the vcn lookup. GetVcnInfo catches its own errors, so
            // List2Data is updated even when that lookup fails.
            TemplateHandler.GetInstance().List2Data = dataModel;

            var xuiVcnInfo = TemplateHandler.GetInstance().GetVcnInfo(beanData, typeof(XUITmpList2));

            NavigationService.CombinedData combinedData = new NavigationService.CombinedData()
            {
                dataModel = dataModel,
                beanData = beanData,
                vcnObject = xuiVcnInfo
            };

            return combinedData;
        }
    }
}
