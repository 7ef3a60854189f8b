/*
 * Converts an AudioPlayer2 template payload into that page's DataModel and stores it on the
 * TemplateHandler singleton as AudioPlayer2Data. It then refreshes the shared static
 * audioStartPlayer from the same payload through UpdateAudioStartPlayer. Finally it returns a
 * CombinedData bundling the model, the raw payload and the vcn info for NavigationService. Only
 * the first tip is used.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using static Evritra.Voice.LeHomePresenter.Template.AudioPlayer2;
using System.Linq;
using System.Windows;
using static Evritra.Voice.LeHomePresenter.Service.NavigationService;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class ParseData_AudioPlayer2 : IParseData
    {
        private static readonly string ClassName = typeof(ParseData_AudioPlayer2).Name;

        public CombinedData execute(object payload)
        {
            Logger.Instance.Info(ClassName, nameof(execute), $"payload is {nameof(XUITmpAudioPlayer2)}");

            // Both tip and query come from tipList.FirstOrDefault(). An empty list yields null
            // there, and ?. with ?? turns that into an empty string. tipList itself must be
            // non-null.
            XUITmpAudioPlayer2 beanData = (XUITmpAudioPlayer2)payload;

            //【1】构造数据模型
            DataModel dataModel = new DataModel
            {
                templateTitle = beanData.content.title ?? string.Empty,           //文体渠道标题
                newsTitle = beanData.content.contentAudioPlayer2.title ?? string.Empty,           //新闻标题
                tip = beanData.content.contentAudioPlayer2.tipList.FirstOrDefault()?.title ?? string.Empty,     //换一换标题
                query = beanData.content.contentAudioPlayer2.tipList.FirstOrDefault()?.query ?? string.Empty,     //Query文本
                memo = beanData.content.contentAudioPlayer2.memo ?? string.Empty,
                imgUrl = beanData.content.contentAudioPlayer2.imgUrl ?? string.Empty,
                backGroundUrl = beanData.content.backGroundUrl ?? string.Empty,    //背景图片
                iconUrl = beanData.content.iconUrl ?? string.Empty,
                launchMode = beanData.content.launchMode ?? string.Empty,
                templateToken = beanData.token ?? string.Empty,

                playBehavior = beanData.content.contentAudioPlayer2.playBehavior ?? string.Empty,
            };

            // This parser replaces only AudioPlayer2Data; it does not write player2DataCache or
            // isAP1LastPlayed.
            TemplateHandler.GetInstance().AudioPlayer2Data = dataModel;

            //AudioPlayer2的Launch方法会用新生成的字符串来替代自己，所以投屏控制时， audioStartPlayer 可能为空
            TemplateHandler.UpdateAudioStartPlayer(beanData);

            //处理vcn相关文本
            var xuiVcnInfo = TemplateHandler.GetInstance().GetVcnInfo(beanData, typeof(XUITmpAudioPlayer2));

            //【2】构造导航数据包
            CombinedData combinedData = new CombinedData()
            {
                dataModel = dataModel,
                beanData = beanData,
                vcnObject = xuiVcnInfo               
            };

            // vcnObject may be null, because GetVcnInfo logs and swallows builder errors.
            return combinedData;
        }
    }
}
