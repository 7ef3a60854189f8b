/*
 * Singleton hub that routes an incoming service message to a registered handler and relays
 * results, events and outgoing messages. A host must call Initial with a dispatcher before
 * ProcessOperation will do anything. ProcessOperation then lowercases the service name, finds the
 * handler in _clientModules and lets it parse the message. Handlers call back into the internal
 * methods to raise TranslationEvent, DictationEvent or MediaCardModuleEvent for subscribers, or to
 * send a status reply to the request's callback. UnInitial clears the dispatcher, and later
 * ProcessOperation calls refuse with a not-ready reply.
 */
using Evritra.Voice.Common;
using Evritra.Voice.Common.MediaCard;
using Evritra.Voice.DataModels;
using Evritra.Voice.Message;
using Evritra.Voice.VoiceClientModule.Module;
using Evritra.Voice.VoiceModuleClient.Module.MediaCard;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Evritra.Voice.VoiceClientModule
{
    public class VoiceClientModuleController
    {
        #region constant
        private static String ClassName = typeof(VoiceClientModuleController).Name;
        #endregion
        #region private field
        /// <summary>
        /// Created lazily by Instance; _sLock guards only that first creation.
        /// </summary>
        private static VoiceClientModuleController _sInstance;
        private static object _sLock = new object();
        #endregion

        #region public property
        internal Dispatcher CurrentDispatcher { get; private set; }

        public bool IsInitialized { get; private set; }
        #endregion

        #region event
        public event EventHandler<UninstallAppItem> UninstallEvent_UWP;

        public event EventHandler<bool> TranslationEvent;

        public event EventHandler<bool> DictationEvent;

        public event EventHandler<MediaCardModuleEventArgs> MediaCardModuleEvent;
        #endregion

        #region private constructor and initial
        /// <summary>
        /// Runs the parameterless Initial, not Initial(Dispatcher), so a new instance still has
        /// IsInitialized false. Field initializers, including _clientModules, have already run by
        /// the time this body starts.
        /// </summary>
        private VoiceClientModuleController()
        {
            Initial();
        }

        private async void Initial()
        {
            
        }
        #endregion

        #region public interface
        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists.
        /// The second test inside the lock stops two threads that both saw null from creating two
        /// instances.
        /// </summary>
        public static VoiceClientModuleController Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new VoiceClientModuleController();
                        }
                    }
                }
                return _sInstance;
            }
        }
        /// <summary>
        /// Initial the VA Customizations.
        /// </summary>
        public void Initial(Dispatcher dispatcher)
        {
            Logger.Instance.Info(ClassName, "Initial", "Begin");

            bool result = false;

            // Reset first, so a call with a null dispatcher leaves the controller unusable even
            // after an earlier successful call. The earlier dispatcher still stays in
            // CurrentDispatcher.
            IsInitialized = false;

            if (dispatcher != null)
            {
                CurrentDispatcher = dispatcher;
                IsInitialized = true;
                result = true;
            }
            else
            {
                Logger.Instance.Error(ClassName, "Initial", "Application.Current.Didpatcher is null, why?");
            }

            Logger.Instance.Info(ClassName, "Initial", "End, result={0}", result.ToString());
        }

        public void UnInitial()
        {
            Logger.Instance.Info(ClassName, "UnInitial", "Begin");

            CurrentDispatcher = null;
            IsInitialized = false;

            Logger.Instance.Info(ClassName, "UnInitial", "End");
        }

        public bool ProcessOperation(string service, string message, MessageCallback callback, out string response)
        {
            Logger.Instance.Info(ClassName, "ProcessOperation", "Begin and service is {0}, message is {1}", service, message);

            bool result = true;
            response = "";

            // Refuses before any lookup and puts a Chinese not-ready text in response for the
            // caller to show.
            if (!IsInitialized)
            {
                Logger.Instance.Error(ClassName, "ProcessOperation", "ModuleClientController isn't initianlized.");
                response = "我还没有准备好呢，一会儿再试试吧";
                return false;
            }

            try
            {
                // Keys are lower case, so "MediaCard" and "mediacard" both reach the media card
                // handler. Any other name yields null, and a null service throws here and lands in
                // the catch.
                var model = _clientModules.ContainsKey(service.ToLower()) ? _clientModules[service.ToLower()] : null;

                if (model == null)
                {
                    result = false;
                    response = "没有找到相关的事情处理";
                }
                else
                {
                    // On this path response stays empty; the handler answers, if at all, through
                    // callback.
                    result = model.ParseMessage(message, callback);
                }
            }
            catch (Exception ex)
            {
                // A failure in the handler becomes false plus a Chinese retry text, not an
                // exception for the caller.
                Logger.Instance.Error(ClassName, "ProcessOperation", "End, Failed for {0}", ex.Message);
                result = false;
                response = "处理失败，换个说法试一下吧";
                return result;
            }

            Logger.Instance.Info(ClassName, "ProcessOperation", "End");
            return result;
        }

        public void UninstallApp(UninstallAppItem item)
        {
            // Only UWP items raise UninstallEvent_UWP; every other AppType is ignored without a
            // log entry.
            if (item.Type == AppType.UWP)
            {
                UninstallEvent_UWP?.Invoke(this, item);
            }
        }
        #endregion

        #region private interface
        internal void UninstallAppExecute(UninstallAppItem item) { }
        /// <summary>
        /// Passes isStart straight to TranslationEvent subscribers; with no subscriber nothing
        /// happens.
        /// </summary>
        internal void TranslationEventExecute(bool isStart)
        {
            TranslationEvent?.Invoke(this, isStart);
        }

        internal void DictationEventExecute(bool isStart)
        {
            DictationEvent?.Invoke(this, isStart);
        }

        /// <summary>
        /// Bundles the parsed info with the caller's callback so the subscriber can reply to the
        /// same request.
        /// </summary>
        internal void MediaCardEventExecute(MediaCardMessageInfo info, MessageCallback callback)
        {
            MediaCardModuleEvent?.Invoke(this, new MediaCardModuleEventArgs { Info = info, Callback = callback });
        }

        internal void ResponseOfOperation(ServiceType type, string action, int status, MessageCallback callback, string keyword, string response = "", string data ="")
        {
            string msg = MessageAssembler.ResponseStatus(type, action, status, keyword, response, data);
            Logger.Instance.Info(ClassName, "ResponseOfOperation", "Begin and msg is : {0}", msg);
            // The reply is built and logged every time. It is handed to callback only while
            // ChannelClient is Started; otherwise it goes nowhere.
            if (ChannelClient.Instance.State == ChannelState.Started)
            {
                callback?.Invoke(MsgFinishReason.Completed, msg);
            }
            Logger.Instance.Info(ClassName, "ResponseOfOperation", "End");
        }

        internal bool SendMessageToService(ClientMessage message, MessageCallback callback = null)
        {
            try
            {
                Logger.Instance.Info(ClassName, "SendMessageToService", "Begin.");
                if (message == null)
                {
                    return false;
                }
                // The whole ClientMessage is serialized to JSON with Json.NET default settings
                // before it goes over the channel. A null message returns false without sending.
                string serviceMessage = Newtonsoft.Json.JsonConvert.SerializeObject(message);
                bool isSent = ChannelClient.Instance.SendMessage(serviceMessage, callback, false);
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
            return true;
        }


        #endregion

        #region module processer
        /// <summary>
        /// Maps lower-case service names to handler singletons; only "mediacard" is registered.
        /// ProcessOperation relies on the keys being lower case.
        /// </summary>
        private Dictionary<String, ModuleClient> _clientModules = new Dictionary<String, ModuleClient>{
            {"mediacard", ModuleClientMediaCard.Instance }
        };
        #endregion
    }
}
