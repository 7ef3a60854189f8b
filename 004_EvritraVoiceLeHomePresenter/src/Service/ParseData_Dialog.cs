/*
 * Builds the Dialog page's DataModel from an XUITmpDialog payload. Template-level fields come
 * straight across, with null mapped to empty. The first one or two entries of dialogList fill
 * fixed two-slot site, dialogText and headImgUrl arrays. Nothing is stored on TemplateHandler; the
 * model, payload and vcn info are returned together as CombinedData for navigation.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using static Evritra.Voice.LeHomePresenter.Template.Dialog;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class ParseData_Dialog : IParseData
    {
        private static readonly string ClassName = typeof(ParseData_Dialog).Name;

        public NavigationService.CombinedData execute(object payload)
        {
            Logger.Instance.Info(ClassName, nameof(execute), $"payload is {nameof(XUITmpDialog)}");

            XUITmpDialog beanData = (XUITmpDialog)payload;
            DataModel dataModel = new DataModel
            {
                type = beanData.type ?? string.Empty,
                backGroundUrl = beanData.content.backGroundUrl ?? string.Empty,
                launchMode = beanData.content.launchMode ?? string.Empty,
                templateToken = beanData.token ?? string.Empty,
                skillId = beanData.content.skillId ?? string.Empty,
                templateTitle = beanData.content.title ?? string.Empty,

                actionType = beanData.content.contentDialog.actionType ?? string.Empty
            };

            // The three arrays are always two long, whatever the length of dialogList. Slot 1
            // stays null unless the second entry is copied below.
            dataModel.site = new string[2];
            dataModel.dialogText = new string[2];
            dataModel.headImgUrl = new string[2];

            // Entry 0 is read unconditionally, so dialogList needs at least one element. The
            // second entry is copied only when the count is exactly 2. Example: a list of three
            // entries gives segment 3, the == 2 test is false, and only the first entry is copied.
            int segment = beanData.content.contentDialog.dialogList.Length;
            dataModel.site[0] = beanData.content.contentDialog.dialogList[0].site ?? string.Empty;
            dataModel.dialogText[0] = beanData.content.contentDialog.dialogList[0].dialogText ?? string.Empty;
            dataModel.headImgUrl[0] = beanData.content.contentDialog.dialogList[0].headImgUrl ?? string.Empty;
            if (segment == 2)
            {
                dataModel.site[1] = beanData.content.contentDialog.dialogList[1].site ?? string.Empty;
                dataModel.dialogText[1] = beanData.content.contentDialog.dialogList[1].dialogText ?? string.Empty;
                dataModel.headImgUrl[1] = beanData.content.contentDialog.dialogList[1].headImgUrl ?? string.Empty;
            }

            //处理vcn相关文本
            var xuiVcnInfo = TemplateHandler.GetInstance().GetVcnInfo(beanData, typeof(XUITmpDialog));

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
