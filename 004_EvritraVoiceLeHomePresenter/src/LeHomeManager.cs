using Evritra.Voice.Common;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.LeHomePresenter.Bean.XUI;
using Evritra.Voice.LeHomePresenter.DataModels;
using Evritra.Voice.LeHomePresenter.Directive;
using Evritra.Voice.LeHomePresenter.Lib;
using Evritra.Voice.LeHomePresenter.Player;
using Evritra.Voice.Message;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;

namespace Evritra.Voice.LeHomePresenter
{
    /// <summary>
    /// Driver of the presenter. Start sets up the player and the directive handlers; the voice
    /// service's template and audio directives come in through OnTemplateRuntime,
    /// OnAudioStartPlayer and OnAudioStopPlayer; the cards' reports go back to the service as
    /// ClientMessage JSON over ChannelClient.
    /// </summary>
    public class LeHomeManager
    {
        #region constant
        private static readonly string ClassName = typeof(LeHomeManager).Name;
        private static readonly string MessageName = "LeHome";
        #endregion

        #region private field
        private static LeHomeManager _sInstance;
        private static readonly object _sLock = new object();
        private VoicePanelWindowStatusData _voicePanelStatus;
        #endregion

        #region event
        public delegate void LVAClientWindowSizeUpdated(VoicePanelWindowStatusData voicePanelStatus);

        /// <summary>
        /// Raised with the voice panel's place each time the service answers a status query.
        /// </summary>
        public static event LVAClientWindowSizeUpdated ELVAClientWindowSizeUpdated;

        /// <summary>
        /// Asks the client program to act on its main window (CloseClient).
        /// </summary>
        public event EventHandler<MainWindowEventArgs> MainWindowEvent;
        #endregion

        #region public property
        public static LeHomeManager Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new LeHomeManager();
                        }
                    }
                }
                return _sInstance;
            }
        }

        /// <summary>
        /// The card window shown at mini size, which follows the voice panel.
        /// </summary>
        public Window XUICurWin { get; set; }

        /// <summary>
        /// The voice panel's last known geometry; its width sets the mini/normal threshold.
        /// </summary>
        public ViewLib.Geometry QUATAVIKClientCurGeo { get; private set; } = new ViewLib.Geometry();
        #endregion

        #region start
        /// <summary>
        /// Call once at the client's start, once its WPF Application exists (the cards are opened
        /// through Application.Current's dispatcher) and before any directive arrives.
        /// </summary>
        public void Start()
        {
            Logger.Instance.Info(ClassName, "Start", "Begin");
            PlayerMgr.Instance.Init();
            DirMgr.Instance.Init();
            Logger.Instance.Info(ClassName, "Start", "End");
        }
        #endregion

        #region directives from the service
        /// <summary>
        /// A template directive: payload is the template JSON, with its "type".
        /// </summary>
        public void OnTemplateRuntime(string dialogID, string payload)
        {
            Logger.Instance.Info(ClassName, "OnTemplateRuntime", "Begin, dialogID={0}", dialogID);
            DirMgr.Instance.OnTemplateHandler(dialogID, payload);
            Logger.Instance.Info(ClassName, "OnTemplateRuntime", "End");
        }

        public void OnAudioStartPlayer(string dialogID, string payload)
        {
            Logger.Instance.Info(ClassName, "OnAudioStartPlayer", "Begin, dialogID={0}", dialogID);
            DirMgr.Instance.OnAudioStartPlayer(dialogID, LeJson.JsonBean<XUIAudioStartPlayer>(payload));
            Logger.Instance.Info(ClassName, "OnAudioStartPlayer", "End");
        }

        public void OnAudioStopPlayer(string dialogID, string payload)
        {
            Logger.Instance.Info(ClassName, "OnAudioStopPlayer", "Begin, dialogID={0}", dialogID);
            DirMgr.Instance.OnAudioStopPlayer(dialogID, LeJson.JsonBean<XUIAudioStopPlayer>(payload));
            Logger.Instance.Info(ClassName, "OnAudioStopPlayer", "End");
        }
        #endregion

        #region reports to the service
        public void SendMessageToService_ElementSelect(ElementSelectRequestData data)
        {
            SendMessageToService("ElementSelect", data);
        }

        public void SendMessageToService_QueryElementSelect(QueryElementSelectRequestData data)
        {
            SendMessageToService("QueryElementSelect", data);
        }

        public void SendMessageToService_TemplateSwitch(SwitchTemplateRequestData data)
        {
            SendMessageToService("TemplateSwitch", data);
        }

        /// <summary>
        /// Posts a template or playback event code (3009 started ... 3057 template switch).
        /// </summary>
        public void VSIPost_Helper(int eventCode)
        {
            SendMessageToService("VSIPost", eventCode);
        }

        /// <summary>
        /// Sets an option (OptDef key) that the next posted event carries.
        /// </summary>
        public void VSIOpt_Helper(string key, string value)
        {
            SendMessageToService("VSIOpt", value, key);
        }

        public void TextSpeechStart(string text)
        {
            SendMessageToService("TextSpeechStart", text);
        }

        public void TextSpeedStop()
        {
            SendMessageToService("TextSpeechStop", null);
        }

        public void CloseClient()
        {
            Logger.Instance.Info(ClassName, "CloseClient", "Begin");
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs { Type = MainWindowEventType.CloseClient });
            Logger.Instance.Info(ClassName, "CloseClient", "End");
        }
        #endregion

        #region voice panel
        /// <summary>
        /// Asks the service where the voice panel is; the answer raises ELVAClientWindowSizeUpdated.
        /// </summary>
        public void QueryVoicePanelStatus()
        {
            SendMessageToService("VoicePanelStatus_Query", null, null, OnVoicePanelStatusReplied, false);
        }

        /// <summary>
        /// Asks and waits for the answer; gives the last known status if none comes.
        /// </summary>
        public VoicePanelWindowStatusData QueryVoicePanelStatusResult()
        {
            SendMessageToService("VoicePanelStatus_Query", null, null, (reason, msg) => ReadVoicePanelStatus(reason, msg), true);
            return _voicePanelStatus;
        }

        /// <summary>
        /// Keeps the panel's geometry and lays the mini card window over the panel.
        /// </summary>
        public void UpdateWindowParams(VoicePanelWindowStatusData voicePanelStatus)
        {
            Logger.Instance.Info(ClassName, "UpdateWindowParams", "Begin");
            if (voicePanelStatus != null)
            {
                QUATAVIKClientCurGeo = new ViewLib.Geometry
                {
                    left = voicePanelStatus.Left,
                    top = voicePanelStatus.Top,
                    width = voicePanelStatus.Width,
                    height = voicePanelStatus.Height
                };
                Window win = XUICurWin;
                win?.Dispatcher.Invoke(() =>
                {
                    win.Left = voicePanelStatus.Left;
                    win.Top = voicePanelStatus.Top;
                    win.Width = voicePanelStatus.Width;
                    win.Height = voicePanelStatus.Height;
                });
            }
            Logger.Instance.Info(ClassName, "UpdateWindowParams", "End");
        }

        private void OnVoicePanelStatusReplied(MsgFinishReason reason, string msg)
        {
            if (ReadVoicePanelStatus(reason, msg))
            {
                ELVAClientWindowSizeUpdated?.Invoke(_voicePanelStatus);
            }
        }

        /// <summary>
        /// The reply is a service message whose content is the panel status.
        /// </summary>
        private bool ReadVoicePanelStatus(MsgFinishReason reason, string msg)
        {
            var status = reason == MsgFinishReason.Completed ? LeJson.JsonBean<ServiceMessage>(msg)?.Content?.Content as JObject : null;
            if (status == null)
            {
                Logger.Instance.Error(ClassName, "ReadVoicePanelStatus", "No status in reply: {0}", msg);
                return false;
            }
            _voicePanelStatus = status.ToObject<VoicePanelWindowStatusData>();
            return true;
        }
        #endregion

        #region private interface
        private void SendMessageToService(string command, object content, string name = null, MessageCallback callback = null, bool isSync = false)
        {
            Logger.Instance.Info(ClassName, "SendMessageToService", "Begin, command={0}", command);
            try
            {
                ClientMessage message = new ClientMessage
                {
                    Msg = MessageName,
                    Command = MessageName + "_" + command,
                    Content = new ContentData { Name = name ?? command, Content = content, ContentType = content?.GetType() }
                };
                bool isSent = ChannelClient.Instance.SendMessage(JsonConvert.SerializeObject(message), callback, isSync);
                if (!isSent)
                {
                    Logger.Instance.Error(ClassName, "SendMessageToService", "ChannelClient sendMessage Failed ");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SendMessageToService", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "SendMessageToService", "End");
        }
        #endregion
    }
}
