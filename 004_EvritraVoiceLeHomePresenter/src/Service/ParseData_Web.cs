/*
 * Converts an XUITmpH5 payload into the Web page's DataModel. The model carries the page URL,
 * pageId, title and autoBack flag along with the common template fields, with null strings turned
 * into empty ones. It stores nothing on TemplateHandler and returns the model, payload and vcn
 * info as CombinedData. TemplateHandler routes XUITmpH5 payloads here under the page key "Web".
 */
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using static Evritra.Voice.LeHomePresenter.Template.Web;
using System.Windows;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class ParseData_Web : IParseData
    {
        private static readonly string ClassName = typeof(ParseData_Web).Name;

        public NavigationService.CombinedData execute(object payload)
        {
            Logger.Instance.Info(ClassName, nameof(execute), $"payload is {nameof(XUITmpH5)}");

            // autoBack is copied without coalescing, unlike the string fields, so it keeps
            // whatever value the payload carried.
            XUITmpH5 beanData = (XUITmpH5)payload;

            //【1】构造数据模型
            DataModel dataModel = new DataModel
            {
                type = beanData.type ?? string.Empty,
                skillId = beanData.content.skillId ?? string.Empty,
                backGroundUrl = beanData.content.backGroundUrl ?? string.Empty,

                launchMode = beanData.content.launchMode ?? string.Empty,
                URL = beanData.content.contentH5.URL ?? string.Empty,
                pageId = beanData.content.pageId ?? string.Empty,
                title = beanData.content.title ?? string.Empty,
                autoBack = beanData.content.autoBack,
                templateToken = beanData.token ?? string.Empty
            };

            //处理vcn相关文本
            var xuiVcnInfo = TemplateHandler.GetInstance().GetVcnInfo(beanData, typeof(XUITmpH5));

            //【2】构造导航数据包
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
