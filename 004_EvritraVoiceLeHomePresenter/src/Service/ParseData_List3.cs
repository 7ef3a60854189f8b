/*
 * Builds the List3 page's DataModel from an XUITmpList3 payload and treats a missing contentList3
 * as zero tips. Tips are copied into two index-aligned arrays, query and title. The model is not
 * kept on TemplateHandler; it is returned with the payload and vcn info as CombinedData.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using static Evritra.Voice.LeHomePresenter.Template.List3;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class ParseData_List3 : IParseData
    {
        private static readonly string ClassName = typeof(ParseData_List3).Name;

        public NavigationService.CombinedData execute(object payload)
        {
            Logger.Instance.Info(ClassName, nameof(execute), $"payload is {nameof(XUITmpList3)}");

            XUITmpList3 beanData = (XUITmpList3)payload;

            // tipCount is 0 when contentList3 is null, so the arrays below are empty and the loop
            // does not run. When contentList3 is present, its tipList must be non-null.
            DataModel dataModel = new DataModel
            {
                backGroundUrl = beanData.content.backGroundUrl ?? string.Empty,
                launchMode = beanData.content.launchMode ?? string.Empty,
                templateToken = beanData.token ?? string.Empty,
                skillId = beanData.content.skillId ?? string.Empty,
                iconUrl = beanData.content.iconUrl ?? string.Empty,
                templateTitle = beanData.content.title ?? string.Empty,
                tipCount = beanData.content.contentList3 == null ? 0 : beanData.content.contentList3.tipList.Length
            };

            dataModel.query = new string[dataModel.tipCount];
            dataModel.title = new string[dataModel.tipCount];

            for (int i = 0; i < dataModel.tipCount; i++)
            {
                // Inside the loop contentList3 is known to be non-null, since tipCount would
                // otherwise be 0. Query and title are copied as they are, so a null in the payload
                // stays null here.
                dataModel.query[i] = beanData.content.contentList3 == null ? string.Empty : beanData.content.contentList3.tipList[i].query;
                dataModel.title[i] = beanData.content.contentList3 == null ? string.Empty : beanData.content.contentList3.tipList[i].title;
            }

            var xuiVcnInfo = TemplateHandler.GetInstance().GetVcnInfo(beanData, typeof(XUITmpList3));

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
