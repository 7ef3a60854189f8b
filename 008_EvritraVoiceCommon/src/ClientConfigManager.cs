/*
 * A lazily created singleton that forwards settings and notification reads and writes to a
 * ClientConfigureBase back end chosen in Init. Until Init runs, reads return the caller's default,
 * writes do nothing, and SectionExists returns false. Init always picks the Win32 INI-file back
 * end.
 */
namespace Evritra.Voice.Common
{
    public class ClientConfigManager
    {
        private static readonly string ClassName = "ClientConfigManager";

        private static readonly object _sLock = new object();

        private static ClientConfigManager _sInstance = null;

        public string ClientChannel { get; set; }

        private ClientConfigureBase _clientConfigure;

        private ClientConfigManager()
        {
            
        } 

        public static ClientConfigManager Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new ClientConfigManager();
                        }
                    }
                }
                return _sInstance;
            }
        }

        /// <summary>
        /// Each call replaces the back end with a new Win32 instance and reruns its file creation.
        /// Callers should call it once, before relying on stored values.
        /// </summary>
        public void Init()
        {
            _clientConfigure = new ClientConfigureWin32();
            _clientConfigure.Init();
            Logger.Instance.Info(ClassName, nameof(Init), "ClientConfigureWin32");
        }
        
        /// <summary>
        /// The isRegistry flag is passed through unchanged; whether it matters depends on the back
        /// end.
        /// </summary>
        public string Read(string section, string key, string defaultVal = null, bool isRegistry = false)
        {
            if (_clientConfigure != null)
            {
                return _clientConfigure.Read(section, key, defaultVal, isRegistry);
            }
            return defaultVal;
        }

        public void Write(string section, string key, string value, bool isRegistry = false)
        {
            if (_clientConfigure != null)
            {
                _clientConfigure.Write(section, key, value, isRegistry);
            }
        }

        public string ReadNotification(string section, string key, string defaultVal = null)
        {
            if (_clientConfigure != null)
            {
                // The back end's answer replaces defaultVal, so whatever it returns, including
                // null, reaches the caller.
                defaultVal = _clientConfigure.ReadNotification(section, key, defaultVal);
            }
            return defaultVal;            
        }

        public void WriteNotification(string section, string key, string value)
        {
            if (_clientConfigure != null)
            {
                _clientConfigure.WriteNotification(section, key, value);
            }
        }

        public bool SectionExists(string section)
        {
            return _clientConfigure != null && _clientConfigure.SectionExists(section);
        }
    }
}
