/*
 * Turns an AudioPlayer1 template payload into that page's DataModel and returns it as a
 * CombinedData, together with the raw payload and its vcn info, for NavigationService. Before
 * building the model it stores the payload on the shared TemplateHandler singleton as
 * player1DataCache and sets isAP1LastPlayed. After building the model it stores the model and its
 * audioId there too. Null strings become empty strings, and a missing background falls back to the
 * cover image. The tip arrays always hold at least one entry.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using static Evritra.Voice.LeHomePresenter.Template.AudioPlayer1;
using System.Windows;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class ParseData_AudioPlayer1 : IParseData
    {
        private static readonly string ClassName = typeof(ParseData_AudioPlayer1).Name;

        public NavigationService.CombinedData execute(object payload)
        {
            Logger.Instance.Info(ClassName, nameof(execute), $"payload is {nameof(XUITmpAudioPlayer1)}");

            // The cast throws if any other type arrives here; TemplateHandler routes only
            // XUITmpAudioPlayer1 payloads to this parser.
            XUITmpAudioPlayer1 beanData = (XUITmpAudioPlayer1)payload;

            //为了处理SDK 第一个播放器出来播放、第二个播放器、第三个播放器出来播放的问题
            //先把 play1DataCache 确定下来，再进行相关处理
            TemplateHandler.GetInstance().player1DataCache = (XUITmpAudioPlayer1)payload;
            // Both shared writes happen before any model field is read. If a null field below
            // throws, the cache and flag are already updated, while LaunchTemplate's catch skips
            // navigation.
            TemplateHandler.GetInstance().isAP1LastPlayed = true;

            // tipCount reads tipList.Length directly, so tipList must be non-null. Every string
            // field is coalesced, so the model holds empty strings rather than nulls.
            DataModel dataModel = new DataModel
            {
                backGroundUrl = beanData.content.backGroundUrl ?? string.Empty,
                imgUrl = beanData.content.contentAudioPlayer1.imgUrl ?? string.Empty,
                iconUrl = beanData.content.iconUrl ?? string.Empty,
                audioUrl = beanData.content.contentAudioPlayer1.audioUrl ?? string.Empty,
                audioId = beanData.content.contentAudioPlayer1.audioId ?? string.Empty,
                title = beanData.content.contentAudioPlayer1.title ?? string.Empty,
                memo = beanData.content.contentAudioPlayer1.memo ?? string.Empty,
                launchMode = beanData.content.launchMode ?? string.Empty,
                templateToken = beanData.token ?? string.Empty,

                btnPlayList_token = beanData.content.btnPlayList.token ?? string.Empty,
                playBehavior = beanData.content.contentAudioPlayer1.playBehavior ?? string.Empty,
                fileDuration = beanData.content.contentAudioPlayer1.fileDuration ?? string.Empty,
                playMode = beanData.content.contentAudioPlayer1.playMode ?? string.Empty,
                tipCount = beanData.content.contentAudioPlayer1.tipList.Length
            };

            // Only the exact string "N" hides the play-list button; "Y", null and any other value
            // show it. Example: a showButton of "n" matches neither comparison, falls to the last
            // branch, and the button is shown.
            if (beanData.content.btnPlayList.showButton == "N")
            {
                dataModel.btnPlayList_isShown = false;
            }
            else if (beanData.content.btnPlayList.showButton == "Y")
            {
                dataModel.btnPlayList_isShown = true;
            }
            else
            {
                dataModel.btnPlayList_isShown = true;
            }

            //如果背景图为空，就使用封面图片
            if (dataModel.backGroundUrl == string.Empty)
            {
                // imgUrl has already been coalesced, so the background ends up empty only when
                // both URLs were null or empty.
                dataModel.backGroundUrl = dataModel.imgUrl;
            }

            //【1】处理查看更多设备AudioPlayer1逻辑
            if (dataModel.tipCount > 0)
            {
                // One slot per tip, and the three arrays stay index-aligned: query[i], tipTitle[i]
                // and queryId[i] all describe tip i.
                dataModel.query = new string[dataModel.tipCount];
                dataModel.tipTitle = new string[dataModel.tipCount];
                dataModel.queryId = new string[dataModel.tipCount];
                for (int i = 0; i < dataModel.tipCount; i++)
                {
                    dataModel.query[i] = beanData.content.contentAudioPlayer1.tipList[i].query ?? string.Empty;
                    dataModel.tipTitle[i] = beanData.content.contentAudioPlayer1.tipList[i].title ?? string.Empty;
                    dataModel.queryId[i] = beanData.content.contentAudioPlayer1.tipList[i].queryId ?? string.Empty;
                }
            }
            else
            {
                // With no tips each array still gets one empty-string entry, so index 0 exists
                // whether or not tips were sent.
                dataModel.query = new string[1];
                dataModel.tipTitle = new string[1];
                dataModel.queryId = new string[1];
                dataModel.query[0] = string.Empty;
                dataModel.tipTitle[0] = string.Empty;
                dataModel.queryId[0] = string.Empty;
            }

            // This is stored only after every field, including the tip arrays, is filled.
            // AP1_audioId copies the coalesced audioId, so it is empty rather than null when the
            // payload had none.
            TemplateHandler.GetInstance().AudioPlayer1Data = dataModel;
            TemplateHandler.GetInstance().AP1_audioId = dataModel.audioId;

            //处理vcn相关文本
            var xuiVcnInfo = TemplateHandler.GetInstance().GetVcnInfo(beanData, typeof(XUITmpAudioPlayer1));
            
            //【2】构造导航数据包
            NavigationService.CombinedData combinedData
                = new NavigationService.CombinedData()
                {
                    dataModel = dataModel,
                    beanData = beanData,
                    vcnObject = xuiVcnInfo
                };


            // vcnObject is null when GetVcnInfo has no builder for this type or the builder threw.
            return combinedData;
        }
    }
}
