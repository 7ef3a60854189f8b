/*
 * A lazily created singleton that passes INI reads, INI writes and the version lookup straight to
 * NativeHelper, and sends window events to the client over a named pipe. SendIPCLudpMsg turns a
 * ToClientDataType value into its name and hands it to SendIPCMsg. SendIPCMsg opens a new pipe
 * connection for each message, writes the UTF-8 bytes and closes. Any failure, including no
 * listener within the timeout, is only logged. Callers therefore never see an exception and get no
 * sign whether the message arrived.
 */
using System;
using System.IO.Pipes;
using Evritra.Voice.Common;
using SeldeVia.Common;
using ZalsaBex.Entity;

namespace ZalsaBex.Utils
{
    /// <summary>
    /// The window's settings in the client's INI file and the installed version, read and written
    /// through SeldeVia's NativeHelper, and the window events it reports to the client (AMM) over
    /// the pipe "__zalsabex_object__".
    /// </summary>
    public class CommonHelper
    {
        #region Fields

        private static readonly string ClassName = nameof(CommonHelper);

        private static CommonHelper _sInstance;

        private static readonly object _sLock = new object();

        #endregion

        #region Properties

        public static CommonHelper Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new CommonHelper();
                        }
                    }
                }

                return _sInstance;
            }
        }

        #endregion

        #region Constructor

        private CommonHelper()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads from %LOCALAPPDATA%\Evritra\LVAD\QUATAVIKClient.conf; a missing key reads as "".
        /// </summary>
        public string ReadConfValue(string section, string key)
        {
            return NativeHelper.ReadConfValue(section, key);
        }

        /// <summary>
        /// Returns NativeHelper's result unchanged.
        /// </summary>
        public long WriteConfValue(string section, string key, string value)
        {
            return NativeHelper.WriteConfValue(section, key, value);
        }

        /// <summary>
        /// The installed version, HKLM Software\Evritra\lvad "version".
        /// </summary>
        public string GetAppBuildVersion()
        {
            return NativeHelper.GetAppBuildVersion();
        }

        // 发送消息给AMM
        public void SendIPCMsg(string msg)
        {
            try
            {
                // A client for the pipe on the local machine, since the single-argument
                // constructor uses the server name ".".
                using (NamedPipeClientStream stream = new NamedPipeClientStream("__zalsabex_object__"))
                {
                    // Waits up to 200 ms for the server. On timeout the exception goes to the
                    // catch below, and the message is dropped.
                    stream.Connect(200);
                    // Sent as bare UTF-8 bytes with no length prefix or terminator, one message
                    // per connection.
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(msg);
                    if (stream.CanWrite)
                    {
                        stream.Write(data, 0, data.Length);
                        stream.Flush();
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SendIPCMsg", ex.Message);
            }
        }

        public void SendIPCLudpMsg(int dataType)
        {
            string jsonSendData = string.Empty;
            // Each case gives the enum member's name, so 3 gives "Check32Confirm". A value outside
            // the enum falls to default, and an empty string is still sent.
            switch (dataType)
            {
                case (int)ToClientDataType.AutoUpdate:
                    jsonSendData = "AutoUpdate";
                    break;

                case (int)ToClientDataType.UpdateToastDisplay:
                    jsonSendData = "UpdateToastDisplay"; 
                    break;

                case (int)ToClientDataType.Check32Display:
                    jsonSendData = "Check32Display"; 
                    break;

                case (int)ToClientDataType.Check32Confirm:
                    jsonSendData = "Check32Confirm"; 
                    break;

                case (int)ToClientDataType.Check32Close:
                    jsonSendData = "Check32Close"; 
                    break;

                case (int)ToClientDataType.UpdateDisplay:
                    jsonSendData = "UpdateDisplay"; 
                    break;

                case (int)ToClientDataType.UpdateClose:
                    jsonSendData = "UpdateClose";
                    break;

                case (int)ToClientDataType.CompleteDisplay:
                    jsonSendData = "CompleteDisplay"; 
                    break;

                case (int)ToClientDataType.CompleteInstall:
                    jsonSendData = "CompleteInstall"; 
                    break;

                case (int)ToClientDataType.CompleteCancle:
                    jsonSendData = "CompleteCancle"; 
                    break;

                default:
                    break;                                            
            }
            SendIPCMsg(jsonSendData);            
        }

        #endregion
    }
}
