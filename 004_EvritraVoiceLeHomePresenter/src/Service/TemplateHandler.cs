/*
 * A lazily created singleton dispatches template payloads using four lookup tables. These tie each
 * payload class to a page key, each page key to a parser and to a page type, and each payload
 * class to a vcn-info builder. LaunchTemplate resolves the key from the payload's runtime type,
 * runs the matching parser and hands its CombinedData to NavigationService. The parsers write back
 * into the public fields kept here, such as the player cache and the last-built data models, so
 * the instance also holds state shared between templates. A static audioStartPlayer is created
 * from the first AudioPlayer2 payload and then updated in place.
 */
using System;
using System.Collections.Generic;
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean;
using Evritra.Voice.LeHomePresenter.Bean.XUI;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using Evritra.Voice.LeHomePresenter.Lib;
using Evritra.Voice.LeHomePresenter.Template;

namespace Evritra.Voice.LeHomePresenter.Service
{
    class TemplateHandler
    {
        private static readonly string ClassName = typeof(TemplateHandler).Name;
        /// <summary>
        /// This is the log tag only in GetVcnInfo; the other log calls use ClassName.
        /// </summary>
        private readonly string TAG = "TemplateHandler";

        /// <summary>
        /// Assigned only inside GetInstance. The constructor is private, so code outside the class
        /// obtains the object only through GetInstance.
        /// </summary>
        private static TemplateHandler Instance;
        /// <summary>
        /// The lock object used by GetInstance when the instance is still null.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Written by the AudioPlayer1 parser with the coalesced audioId of the most recent
        /// AudioPlayer1 payload.
        /// </summary>
        public string AP1_audioId;

        /// <summary>
        /// Shared across pages. UpdateAudioStartPlayer2 creates it when null and afterwards
        /// overwrites its fields, so every holder of the reference sees the latest track.
        /// </summary>
        public static XUIAudioStartPlayer audioStartPlayer = null;

        #region //临时方案参数
        /// <summary>
        /// Set by ParseData_AudioPlayer1 to the raw payload before that parser builds its model.
        /// </summary>
        public Bean.XUI.Template.XUITmpAudioPlayer1 player1DataCache;
        public Bean.XUI.Template.XUITmpAudioPlayer2 player2DataCache;
        public Template.List2.DataModel List2Data;              //WebView需要获取数据模型
        public Template.AudioPlayer1.DataModel AudioPlayer1Data;//翻下一首功能需要访问数据模型
        public Template.AudioPlayer2.DataModel AudioPlayer2Data;//翻下一首功能需要访问数据模型

        #endregion

        /// <summary>
        /// Maps a page key to its parser. Values are typed object and cast to IParseData in
        /// LaunchTemplate.
        /// </summary>
        private Dictionary<string, object> _parseDataDict;
        /// <summary>
        /// Maps a payload's exact runtime type to a page key. LaunchTemplate looks up GetType(), so
        /// only the listed classes themselves match.
        /// </summary>
        private Dictionary<Type, string> _beanTypeToPageStr;
        /// <summary>
        /// Maps a page key to its page class, using the same eight keys as the parser table.
        /// </summary>
        private Dictionary<string, Type> _pageStrToPageType;
        /// <summary>
        /// Maps a payload type to its vcn-info builder; the builder is cast to GetVcnInfo at
        /// lookup.
        /// </summary>
        private Dictionary<Type, object> _getVcnInfo;

        /// <summary>
        /// Starts true and is set true again by each AudioPlayer1 parse.
        /// </summary>
        public bool isAP1LastPlayed = true;             // AudioPlayer1的调用逻辑必须比AudioPlayer2的调用逻辑更高一级

        public static int showWhichAP = 0;

        /// <summary>
        /// Fills all four tables with the same eight templates. Dictionary.Add throws on a
        /// duplicate key, so registering a template twice fails while the singleton is being
        /// created.
        /// </summary>
        private TemplateHandler()
        {
            _getVcnInfo = new Dictionary<Type, object>();
            _getVcnInfo.Add(typeof(XUITmpList2), new GetVcnInfo_List2());
            _getVcnInfo.Add(typeof(XUITmpList3), new GetVcnInfo_List3());
            _getVcnInfo.Add(typeof(XUITmpList5), new GetVcnInfo_List5());
            _getVcnInfo.Add(typeof(XUITmpBody1), new GetVcnInfo_Body1());
            _getVcnInfo.Add(typeof(XUITmpAudioPlayer1), new GetVcnInfo_AudioPlayer1());
            _getVcnInfo.Add(typeof(XUITmpAudioPlayer2), new GetVcnInfo_AudioPlayer2());
            _getVcnInfo.Add(typeof(XUITmpDialog), new GetVcnInfo_Dialog());
            _getVcnInfo.Add(typeof(XUITmpH5), new GetVcnInfo_Web());


            _parseDataDict = new Dictionary<string, object>();
            _parseDataDict.Add("List2", new ParseData_List2());
            _parseDataDict.Add("List3", new ParseData_List3());
            _parseDataDict.Add("List5", new ParseData_List5());
            _parseDataDict.Add("Body1", new ParseData_Body1());
            _parseDataDict.Add("Web", new ParseData_Web());
            _parseDataDict.Add("Dialog", new ParseData_Dialog());
            _parseDataDict.Add("AudioPlayer1", new ParseData_AudioPlayer1());
            _parseDataDict.Add("AudioPlayer2", new ParseData_AudioPlayer2());



            _beanTypeToPageStr = new Dictionary<Type, string>();
            _beanTypeToPageStr.Add(typeof(XUITmpList2), "List2");
            _beanTypeToPageStr.Add(typeof(XUITmpList3), "List3");
            _beanTypeToPageStr.Add(typeof(XUITmpList5), "List5");
            _beanTypeToPageStr.Add(typeof(XUITmpBody1), "Body1");
            _beanTypeToPageStr.Add(typeof(XUITmpH5), "Web");
            _beanTypeToPageStr.Add(typeof(XUITmpDialog), "Dialog");
            _beanTypeToPageStr.Add(typeof(XUITmpAudioPlayer1), "AudioPlayer1");
            _beanTypeToPageStr.Add(typeof(XUITmpAudioPlayer2), "AudioPlayer2");

            _pageStrToPageType = new Dictionary<string, Type>();
            _pageStrToPageType.Add("List2", typeof(List2));
            _pageStrToPageType.Add("List3", typeof(List3));
            _pageStrToPageType.Add("List5", typeof(List5));
            _pageStrToPageType.Add("Body1", typeof(Body1));
            _pageStrToPageType.Add("Web", typeof(Web));
            _pageStrToPageType.Add("Dialog", typeof(Dialog));
            _pageStrToPageType.Add("AudioPlayer1", typeof(AudioPlayer1));
            _pageStrToPageType.Add("AudioPlayer2", typeof(AudioPlayer2));
        }

        /// <summary>
        /// The outer null test skips the lock once the instance exists. The inner test, run under
        /// the lock, stops a second caller that also saw null from building another instance.
        /// </summary>
        public static TemplateHandler GetInstance()
        {
            if (Instance == null)
            {
                lock (locker)
                {
                    if (Instance == null)
                    {
                        Instance = new TemplateHandler();
                    }
                }
            }
            return Instance;
        }

        /// <summary>
        /// Returns null when pageType has no builder or when the builder throws; the exception is
        /// logged, not rethrown. Parsers pass their payload class as pageType, for example
        /// typeof(XUITmpList2).
        /// </summary>
        public XUIVcnInfo GetVcnInfo(object beanData, Type pageType)
        {
            XUIVcnInfo xUIVcnInfo = null;
            try
            {
                if (_getVcnInfo.ContainsKey(pageType))
                {
                    xUIVcnInfo = (_getVcnInfo[pageType] as GetVcnInfo).execute(beanData);
                    return xUIVcnInfo;
                }
            }
            catch (Exception err)
            {
                Logger.Instance.Error(TAG, err.ToString());
            };
            return xUIVcnInfo;
        }


        /// <summary>
        /// 核心方法，完成解析数据、包装数据、发出导航请求三个任务
        /// </summary>
        /// <param name="payload"></param>
        public void LaunchTemplate(string dialogID, Object payload)
        {
            // Flow: the payload's runtime type gives a page key, the key gives a parser, and the
            // parser's result goes to NavigateTo. Parser and navigation exceptions are caught and
            // logged here, so the caller receives no failure signal.
            Logger.Instance.Info(ClassName, nameof(LaunchTemplate), "LaunchTemplate() is invoked");

            NavigationService.CombinedData combinedData = null;
            string whichPage = null;
            // A null payload makes GetType() throw here, outside the try block, so that exception
            // reaches the caller.
            Type payloadType = payload.GetType();

            if (_beanTypeToPageStr.ContainsKey(payloadType))
            {
                whichPage = _beanTypeToPageStr[payloadType];
            }
            else
            {
                // An unregistered payload type ends the call without parsing, navigating or
                // logging.
                return;
            }

            try
            {
                //name: List2, List3, ...
                if (_parseDataDict.ContainsKey(whichPage))
                {
                    // Navigation happens only after the parser returns; if the parser throws,
                    // NavigateTo is never reached and the catch below logs the error.
                    combinedData = (_parseDataDict[whichPage] as IParseData).execute(payload);

                    //有了payload以后，就可以决定当前应该跳转到哪一个page
                    NavigationService.GetInstance().NavigateTo(whichPage, combinedData);
                }
            }
            catch (Exception err)
            {
                // ToString("X") prints the HResult in hexadecimal; for example -2146233088 prints
                // as 80131500.
                Logger.Instance.Error(ClassName, nameof(LaunchTemplate),
                    "Error: " + err.HResult.ToString("X") +
                    " Message: " + err.Message);
                Logger.Instance.Error(ClassName, nameof(LaunchTemplate),
                    "StackTrace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// 封装的逻辑确保永远都只有一个 XUIAudioStartPlayer 类型的子类对象 audioStartPlayer 被创建
        /// 将这个唯一的 XUIAudioStartPlayer 类型的子类对象 audioStartPlayer 透传给前后不同页面
        /// </summary>
        /// <param name="obj"></param>
        public static void UpdateAudioStartPlayer(object obj) 
        {
            // Payloads of any other type are ignored, and only the AudioPlayer2 path changes
            // audioStartPlayer.
            if (obj is XUITmpAudioPlayer1)
            {
                UpdateAudioStartPlayer1(obj as XUITmpAudioPlayer1);
            }
            else if (obj is XUITmpAudioPlayer2)
            {
                UpdateAudioStartPlayer2(obj as XUITmpAudioPlayer2);
            }
        }

        public static void UpdateAudioStartPlayer1(XUITmpAudioPlayer1 player1) { }

        public static void UpdateAudioStartPlayer2(XUITmpAudioPlayer2 player2) 
        {
            // The first call builds the whole object graph. Later calls keep the same instances
            // and overwrite their fields, so references handed out earlier stay valid and see the
            // new track.
            if (audioStartPlayer == null)
            {
                // stream.token and songId both take the payload's audioId, and fileDuration is
                // converted by ViewLib.GetTotalSecond from the payload's duration value.
                audioStartPlayer 
                    = new XUIAudioStartPlayer()
                {
                    audioItem = new XUIAudioStartPlayer.Audioitem()
                    {
                        stream = new XUIAudioStartPlayer.Stream()
                        {
                            expectedPreviousToken = "",
                            offsetInMilliseconds = 0,
                            token = player2.content.contentAudioPlayer2.audioId
                        },
                        cpInfo = new XUIAudioStartPlayer.Cpinfo()
                        {
                            content = new XUIAudioStartPlayer.Content()
                            {
                                songName = player2.content.contentAudioPlayer2.title,
                                coverUrl = player2.content.contentAudioPlayer2.imgUrl,
                                songId = player2.content.contentAudioPlayer2.audioId,
                                songUrl = player2.content.contentAudioPlayer2.audioUrl,
                                fileDuration = ViewLib.GetTotalSecond(player2.content.contentAudioPlayer2.fileDuration)
                            }
                        }
                    },
                    playBehavior = player2.content.contentAudioPlayer2.playBehavior
                };

                return;
            }

            // Each new track resets expectedPreviousToken and the offset to the values a freshly
            // built object would get.
            audioStartPlayer.audioItem.stream.expectedPreviousToken = "";
            audioStartPlayer.audioItem.stream.offsetInMilliseconds = 0;
            audioStartPlayer.audioItem.stream.token = player2.content.contentAudioPlayer2.audioId;

            audioStartPlayer.audioItem.cpInfo.content.songName = player2.content.contentAudioPlayer2.title;
            audioStartPlayer.audioItem.cpInfo.content.coverUrl = player2.content.contentAudioPlayer2.imgUrl;
            audioStartPlayer.audioItem.cpInfo.content.songId = player2.content.contentAudioPlayer2.audioId;
            audioStartPlayer.audioItem.cpInfo.content.songUrl = player2.content.contentAudioPlayer2.audioUrl;
            audioStartPlayer.audioItem.cpInfo.content.fileDuration = ViewLib.GetTotalSecond(player2.content.contentAudioPlayer2.fileDuration);

            // playBehavior is updated last, along with the track fields, so the shared object
            // describes a single payload once the method returns.
            audioStartPlayer.playBehavior = player2.content.contentAudioPlayer2.playBehavior;
        }

    }
}
