/*
 * Fills the List5 page's DataModel from an XUITmpList5 payload. It first builds one entry per
 * element across five index-aligned arrays, then sets the header, tip, launch and skill fields.
 * The model is returned to the caller inside CombinedData with the raw payload and vcn info; it is
 * not stored on TemplateHandler.
 */
using System;
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using static Evritra.Voice.LeHomePresenter.Template.List5;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class ParseData_List5 : IParseData
    {
        private static readonly string ClassName = typeof(ParseData_List5).Name;

        public NavigationService.CombinedData execute(object payload)
        {
            Logger.Instance.Info(ClassName, nameof(execute), $"payload is {nameof(XUITmpList5)}");

            XUITmpList5 beanData = (XUITmpList5)payload;

            // elems, and the tip read further down, are dereferenced without null checks, so
            // contentList5 must carry both. An empty elems gives zero-length arrays.
            int tipSum = beanData.content.contentList5.elems.Length;

            DataModel dataModel = new DataModel();
            dataModel.orderNum = new string[tipSum];
            dataModel.title1 = new string[tipSum];
            dataModel.title2 = new string[tipSum];
            dataModel.imgUrl3 = new string[tipSum];
            dataModel.itemToken = new string[tipSum];

            for (int i = 0; i < tipSum; i++)
            {
                // orderNum is turned into text with Convert.ToString whatever its declared type; a
                // numeric 3, for example, becomes "3".
                dataModel.orderNum[i] = Convert.ToString(beanData.content.contentList5.elems[i].orderNum) ?? string.Empty;
                dataModel.title1[i] = beanData.content.contentList5.elems[i].title1 ?? string.Empty;
                dataModel.title2[i] = beanData.content.contentList5.elems[i].title2 ?? string.Empty;
                dataModel.imgUrl3[i] = beanData.content.contentList5.elems[i].imgUrl3 ?? string.Empty;
                dataModel.itemToken[i] = beanData.content.contentList5.elems[i].token ?? string.Empty;
            }

            dataModel.type = beanData.type ?? string.Empty;
            dataModel.templateToken = beanData.token ?? string.Empty;

            dataModel.templateTitle = beanData.content.title ?? string.Empty;

            dataModel.backGroundUrl = beanData.content.backGroundUrl ?? string.Empty;
            dataModel.iconUrl = beanData.content.iconUrl ?? string.Empty;
            // Only a single tip is read. Its query and title become tipQuery and tipTitle, each
            // empty when null.
            dataModel.tipQuery = beanData.content.contentList5.tip.query ?? string.Empty;
            dataModel.tipTitle = beanData.content.contentList5.tip.title ?? string.Empty;

            dataModel.launchMode = beanData.content.launchMode ?? string.Empty;
            dataModel.skillId = beanData.content.skillId ?? string.Empty;

            var xuiVcnInfo = TemplateHandler.GetInstance().GetVcnInfo(beanData, typeof(XUITmpList5));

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
