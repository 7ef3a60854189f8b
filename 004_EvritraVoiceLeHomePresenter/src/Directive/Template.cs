/*
 * Routes each incoming template payload to the screen by its JSON "type" and tracks audio
 * templates in a current and a backup slot. OnTemplateHandler parses the payload, binds it into
 * the matching XUITmp class and hands it to TemplateHandler through LaunchTemplate; audio types
 * first pass through AudioTemplateQueue, which either launches at once or parks the new template
 * as backup. LaunchAudioTemplateQueue later promotes the backup and relaunches it. Page events are
 * handled only after Init hooks NavigationService; they then set the VcnInfo on UWPFramework and
 * record the last page token.
 */
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using Evritra.Voice.LeHomePresenter.Lib;
using Evritra.Voice.LeHomePresenter.Service;
using Evritra.Voice.LeHomePresenter.XUI.UWP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Application = System.Windows.Application;

namespace Evritra.Voice.LeHomePresenter.Directive
{
    /// <summary>
    /// Single shared instance via Instance; the slot fields are instance state, so all callers
    /// share them.
    /// </summary>
    class Template
    {
        /// <summary>
        /// //当前播放audio的全部信息，如果模板一样，更新；模板不一样，替换
        /// </summary>
        private Template.TemplateUnit curAudioTempUnit;

        /// <summary>
        /// //当播放audio的时候，播放的列表没有被替换，必要的时候放到这里，待模板播放结束后重新播放这个audio
        /// </summary>
        private Template.TemplateUnit bakAudioTempUnit;

        /// <summary>
        /// LaunchVideoTemplateQueue moves bakVideoTempUnit into this field and relaunches it when
        /// it is not null.
        /// </summary>
        private Template.TemplateUnit curVideoTempUnit;
        private Template.TemplateUnit bakVideoTempUnit;


        /// <summary>
        /// Also used as the lock object for lazy creation of the singleton.
        /// </summary>
        private static readonly string TAG = "Template";

        /// <summary>
        /// Token GetTemplateToken returns for a payload of no listed type, including null;
        /// EnterTemplateEvent treats it as the home page and clears the VcnInfo.
        /// </summary>
        private static readonly string HOME = "VirtualTemplate.HomePage";

        private static Template mInstance;

        /// <summary>
        /// Starts at HOME and is overwritten with the token of each page that ExitTemplateEvent
        /// sees being left.
        /// </summary>
        private string mLastToken = HOME;

        /// <summary>
        /// Creates the instance on first access; the lock keeps two threads arriving together from
        /// building two instances.
        /// </summary>
        public static Template Instance
        {
            get
            {
                lock (TAG)
                {
                    if (mInstance == null)
                        mInstance = new Template();
                    return mInstance;
                }
            }
        }

        /// <summary>
        /// Each call adds another subscription to the three NavigationService events, so calling it
        /// twice makes every handler run twice per event.
        /// </summary>
        public void Init()
        {
            Logger.Instance.Info(TAG, "Init Start... ");
            NavigationService.GetInstance().EEnterPage += EnterTemplateEvent;
            NavigationService.GetInstance().ELeavePage += ExitTemplateEvent;
            NavigationService.GetInstance().ERenderFinished += RenderedTemplateEvent;
        }

        /// <summary>
        /// A string payload is already the template JSON; any other object is serialised to JSON
        /// and parsed again by the string overload.
        /// </summary>
        public void OnTemplateHandler(string dialogID, object payload)
        {

            // A null payload serialises to the text null, which JObject.Parse in the string
            // overload rejects with an exception.
            var p = payload as string ?? JsonConvert.SerializeObject(payload);
            // p is typed string, so overload resolution picks the private string overload rather
            // than recursing into this one.
            OnTemplateHandler(dialogID, p);
        }

        /// <summary>
        /// 在模板列表中添加当前模板，如果当前存在模板就立即刷新，如果不存在就加入到列表中
        /// </summary>
        /// <param name="dialogID"></param>
        /// <param name="payload"></param>
        private void OnTemplateHandler(string dialogID, string payload)
        {
            Logger.Instance.Info(TAG, "OnTemplateHandler ... ");
            // Throws if the payload is not a JSON object; a payload with no "type" key yields null
            // from the indexer and ToString then throws. The comparisons below are exact and
            // case-sensitive.
            string type = JObject.Parse(payload)["type"].ToString();
            if (type.Equals("AudioPlayer1") || type.Equals("AudioPlayer2"))
            {
                // When the audio template was only parked as backup or used to refresh the current
                // one, AudioTemplateQueue returns false and WaitByRender is skipped.
                if (!AudioTemplateQueue(type, dialogID, payload))
                    return;
            }
            else if (type.Equals("VideoPlayer1"))
            {
                XUITmpVideoPlayer1 videoPayload = LeJson.JsonBean<XUITmpVideoPlayer1>(payload);
                curAudioTempUnit = new Template.TemplateUnit(dialogID, videoPayload);
                bakAudioTempUnit = null;
                LaunchTemplate(curAudioTempUnit.dialogID, curAudioTempUnit.payLoad);
            }
            else if (type.Equals("VideoPlayer2"))
            {
                XUITmpVideoPlayer2 videoPayload = LeJson.JsonBean<XUITmpVideoPlayer2>(payload);
                curAudioTempUnit = new Template.TemplateUnit(dialogID, videoPayload);
                bakAudioTempUnit = null;
                LaunchTemplate(curAudioTempUnit.dialogID, curAudioTempUnit.payLoad);
            }
            else if (type.Equals("Body1"))
            {
                // Body, list, H5, dialog and image templates are bound and launched as they
                // arrive, without touching the audio slots.
                XUITmpBody1 payloadClazz = LeJson.JsonBean<XUITmpBody1>(payload);
                LaunchTemplate(dialogID, payloadClazz);
            }
            else if (type.Equals("Body2"))
            {
                XUITmpBody2 payloadClazz = LeJson.JsonBean<XUITmpBody2>(payload);
                LaunchTemplate(dialogID, payloadClazz);
            }
            else if (type.Equals("PlayerList"))
            {
                XUITmpPlayList payloadList = LeJson.JsonBean<XUITmpPlayList>(payload);
                LaunchTemplate(dialogID, payloadList);
            }
            else if (type.Equals("List1"))
            {
                XUITmpList1 payloadList = LeJson.JsonBean<XUITmpList1>(payload);
                LaunchTemplate(dialogID, payloadList);
            }
            else if (type.Equals("List2"))
            {
                XUITmpList2 payloadList = LeJson.JsonBean<XUITmpList2>(payload);
                LaunchTemplate(dialogID, payloadList);
            }
            else if (type.Equals("List3"))
            {
                XUITmpList3 payloadList = LeJson.JsonBean<XUITmpList3>(payload);
                LaunchTemplate(dialogID, payloadList);
            }
            else if (type.Equals("List4"))
            {
                XUITmpList4 payloadList = LeJson.JsonBean<XUITmpList4>(payload);
                LaunchTemplate(dialogID, payloadList);
            }
            else if (type.Equals("List5"))
            {
                XUITmpList5 payloadList = LeJson.JsonBean<XUITmpList5>(payload);
                LaunchTemplate(dialogID, payloadList);
            }
            else if (type.Equals("H5"))
            {
                XUITmpH5 payloadH5 = LeJson.JsonBean<XUITmpH5>(payload);
                LaunchTemplate(dialogID, payloadH5);
            }
            else if (type.Equals("Dialog"))
            {
                XUITmpDialog payloadDialog = LeJson.JsonBean<XUITmpDialog>(payload);
                LaunchTemplate(dialogID, payloadDialog);
            }
            else if (type.Equals("ImagePlayer1"))
            {
                XUITmpImagePlayer1 payloadImagePlayer1 = LeJson.JsonBean<XUITmpImagePlayer1>(payload);
                LaunchTemplate(dialogID, payloadImagePlayer1);
            }
            else
            {
                // Unknown types are logged and dropped before any launch or render wait.
                Logger.Instance.Error(TAG, "Unsupport template type! ");
                return;
            }
            WaitByRender();
        }

        /// <summary>
        /// Promotes the backup audio template to current and relaunches it. With no backup the
        /// current slot becomes null, so the next audio template is launched at once whatever its
        /// playBehavior.
        /// </summary>
        public void LaunchAudioTemplateQueue()
        {
            curAudioTempUnit = bakAudioTempUnit;
            bakAudioTempUnit = null;
            if (curAudioTempUnit != null)
                LaunchTemplate(curAudioTempUnit.dialogID, curAudioTempUnit.payLoad);
        }

        /// <summary>
        /// Same promotion for the video slots.
        /// </summary>
        public void LaunchVideoTemplateQueue()
        {
            curVideoTempUnit = bakVideoTempUnit;
            bakVideoTempUnit = null;
            if (curVideoTempUnit != null)
                LaunchTemplate(curVideoTempUnit.dialogID, curVideoTempUnit.payLoad);
        }

        /// <summary>
        /// 进入页面监听
        /// </summary>
        /// <param name="pageType"></param>
        private void EnterTemplateEvent(object vcninfo, object payload, Type pageType)
        {
            // payload is the page's bound template object; an unlisted type or null gives HOME.
            String token = GetTemplateToken(payload);
            Logger.Instance.Info(TAG, "EnterTemplate :" + token);
            // On the home page the VcnInfo is cleared; any other page gets vcninfo serialised to
            // JSON.
            if (token.Equals(HOME))
            {
                UWPFramework.Instance.SetVcnInfo(string.Empty);
            }
            else
            {
                UWPFramework.Instance.SetVcnInfo(LeJson.JsonString(vcninfo));
            }
        }

        /// <summary>
        /// 推出页面监听
        /// </summary>
        /// <param name="pageType"></param>
        private void ExitTemplateEvent(object vcninfo, object payload, Type pageType)
        {
            String token = GetTemplateToken(payload);
            Logger.Instance.Info(TAG, "ExitTemplate :" + token);
            // Only the exiting page's token is recorded; entering a page does not change
            // mLastToken.
            mLastToken = token;
        }

        private void RenderedTemplateEvent(string dialogID)
        {
            NotifyByRender();
        }

        /// <summary>
        /// 调用唤起模板的接口.
        /// </summary>
        /// <param name="dialogID"></param>
        /// <param name="payload"></param>
        private void LaunchTemplate(string dialogID, object payload)
        {
            // Every launch in this class goes through this wrapper to TemplateHandler's shared
            // instance.
            TemplateHandler.GetInstance().LaunchTemplate(dialogID, payload);
        }

        /// <summary>
        /// Returns true only when the new audio template was launched as the current one, which
        /// lets OnTemplateHandler go on to WaitByRender. Example: with an empty current slot any
        /// AudioPlayer2 payload launches and returns true; with a current template and no
        /// REPLACE_ALL, the same payload becomes the backup and false is returned.
        /// </summary>
        private bool AudioTemplateQueue(String type, String dialogID, String payload)
        {
            String playBehavior;
            Object model;
            if (type.Equals("AudioPlayer1"))
            {
                XUITmpAudioPlayer1 audioPlayer1TmpClazz = LeJson.JsonBean<XUITmpAudioPlayer1>(payload);
                // Expects content and contentAudioPlayer1 to be present; without them this line
                // throws a NullReferenceException.
                playBehavior = audioPlayer1TmpClazz.content.contentAudioPlayer1.playBehavior;
                model = audioPlayer1TmpClazz;
            }
            else if (type.Equals("AudioPlayer2"))
            {
                XUITmpAudioPlayer2 audioPlayerTmpClazz = LeJson.JsonBean<XUITmpAudioPlayer2>(payload);
                playBehavior = audioPlayerTmpClazz.content.contentAudioPlayer2.playBehavior;
                model = audioPlayerTmpClazz;
            }
            else
            {
                Logger.Instance.Error(TAG, "Unsupport audio template type! ");
                return false;
            }

            // string.Equals tolerates a null playBehavior, which simply fails the match.
            // REPLACE_ALL, or an empty current slot, makes the new template current, discards any
            // backup and launches it now.
            if (string.Equals(playBehavior, "REPLACE_ALL") || curAudioTempUnit == null)
            {
                curAudioTempUnit = new Template.TemplateUnit(dialogID, model);
                bakAudioTempUnit = null;
                LaunchTemplate(curAudioTempUnit.dialogID, curAudioTempUnit.payLoad);
                return true;
            }

            // Otherwise the new template replaces any earlier backup, to be promoted later by
            // LaunchAudioTemplateQueue; the current one stays current.
            bakAudioTempUnit = new Template.TemplateUnit(dialogID, model);
            // 更新当前播放列表
            TemplateHandler.UpdateAudioStartPlayer(bakAudioTempUnit.payLoad);

            // REPLACE_ENQUEUED also relaunches the current template after taking over the new
            // one's play mode; any other behavior leaves the screen as it is.
            if (string.Equals(playBehavior, "REPLACE_ENQUEUED"))
            {
                // This is the same object held by curAudioTempUnit, so the playMode assignment
                // below changes the current template in place.
                object payLoad = curAudioTempUnit.payLoad;

                // The play mode is copied only when the new template has the same player type as
                // the current one.
                if (payLoad is XUITmpAudioPlayer1 && model is XUITmpAudioPlayer1)
                {
                    ((XUITmpAudioPlayer1)payLoad).content.contentAudioPlayer1.playMode = ((XUITmpAudioPlayer1)model).content.contentAudioPlayer1.playMode;
                }
                else if (payLoad is XUITmpAudioPlayer2 && model is XUITmpAudioPlayer2)
                {
                    ((XUITmpAudioPlayer2)payLoad).content.contentAudioPlayer2.playMode = ((XUITmpAudioPlayer2)model).content.contentAudioPlayer2.playMode;
                }

                // Relaunches with the current template's dialogID, not the new one's.
                LaunchTemplate(curAudioTempUnit.dialogID, curAudioTempUnit.payLoad);
            }
            // False whether or not the current template was relaunched, so no render wait follows.
            return false;
        }

        /// <summary>
        /// 等待页面加载完成
        /// </summary>
        private void WaitByRender()
        {
        }

        /// <summary>
        /// 通知页面加载完成通知
        /// </summary>
        private void NotifyByRender()
        {
        }

        /// <summary>
        /// Checks the known template classes in turn and returns the first match's token, which may
        /// itself be null if the JSON lacked one.
        /// </summary>
        private String GetTemplateToken(Object payload)
        {
            if (payload is XUITmpList1)
            {
                return ((XUITmpList1)payload).token;
            }
            else if (payload is XUITmpList2)
            {
                return ((XUITmpList2)payload).token;
            }
            else if (payload is XUITmpList3)
            {
                return ((XUITmpList3)payload).token;
            }
            else if (payload is XUITmpList4)
            {
                return ((XUITmpList4)payload).token;
            }
            else if (payload is XUITmpList5)
            {
                return ((XUITmpList5)payload).token;
            }
            else if (payload is XUITmpBody1)
            {
                return ((XUITmpBody1)payload).token;
            }
            else if (payload is XUITmpBody2)
            {
                return ((XUITmpBody2)payload).token;
            }
            else if (payload is XUITmpAudioPlayer1)
            {
                return ((XUITmpAudioPlayer1)payload).token;
            }
            else if (payload is XUITmpAudioPlayer2)
            {
                return ((XUITmpAudioPlayer2)payload).token;
            }
            else if (payload is XUITmpVideoPlayer1)
            {
                return ((XUITmpVideoPlayer1)payload).token;
            }
            else if (payload is XUITmpVideoPlayer2)
            {
                return ((XUITmpVideoPlayer2)payload).token;
            }
            else if (payload is XUITmpPlayList)
            {
                return ((XUITmpPlayList)payload).token;
            }
            else if (payload is XUITmpH5)
            {
                return ((XUITmpH5)payload).token;
            }
            else if (payload is XUITmpDialog)
            {
                return ((XUITmpDialog)payload).token;
            }
            else if (payload is XUITmpImagePlayer1)
            {
                return ((XUITmpImagePlayer1)payload).token;
            }
            // Reached for null and for any type not listed above.
            return HOME;
        }

        /// <summary>
        /// Pairs the dialog ID with the bound payload so a template can be relaunched later with
        /// both.
        /// </summary>
        private class TemplateUnit
        {
            public string dialogID { get; set; }
            public object payLoad { get; set; }

            public TemplateUnit(string dialogID, object payLoad)
            {
                this.dialogID = dialogID;
                this.payLoad = payLoad;
            }
        }
    }
}
