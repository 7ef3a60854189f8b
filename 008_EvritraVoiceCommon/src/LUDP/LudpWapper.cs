/*
 * Wraps the native analytics library ludp.dll behind a lazily created singleton that sets the
 * library up once and then forwards tracked events to it. The private constructor builds a version
 * code and a channel from the assembly and, where one exists, a registry key. It copies a
 * LUDP_CONFIG struct into unmanaged memory for initialize2, then reads the device ID and the
 * user's opt-in setting. TrackPopup and the instance TrackUserAction overloads send only while
 * IsEnable is true, which RefreshBigDataStatus sets from the client config; TrackProductStatus
 * does not check that switch. Each send packs key/value pairs as BSTR pointers into a contiguous
 * ParamPair array and passes the app type as the event value.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;

namespace Evritra.Voice.Common.LUDP
{
    public class LudpWapper
    {
        /// <summary>
        /// Takes each setting as a separate argument; the constructor below uses initialize2 with a
        /// marshalled LUDP_CONFIG instead.
        /// </summary>
        [DllImport("ludp.dll", EntryPoint = "initialize", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int Initialize(IntPtr hWnd, string sAppToken, string sAppVersionName = "", uint sAppVersionCode = 1, string sCacheDir = "", string sChannel = "PRELOAD", string sProxyServer = "", bool bCustomProxy = false, int iLogLevel = 2, uint CacheMaxSize = 0);

        /// <summary>
        /// config points to an unmanaged LUDP_CONFIG block owned by the caller; the constructor
        /// frees it as soon as this call returns.
        /// </summary>
        [DllImport("ludp.dll", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern int initialize2(IntPtr hWnd, IntPtr config);

        /// <summary>
        /// pPairs points to iPairCount ParamPair structs laid out back to back, as built by the
        /// private Track overloads.
        /// </summary>
        [DllImport("ludp.dll", EntryPoint = "trackEvent2", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern int TrackEvent2(string sCategory, string sAction, string sLabel, int iValue, int iPairCount, IntPtr pPairs);

        [DllImport("ludp.dll", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private static extern int trackEventWithCallback(string sCategory, string sAction, string sLabel, int iValue, int iPairCount, IntPtr pPairs, TRACKEVENT_CALLBACK listener);

        [DllImport("ludp.dll", EntryPoint = "isTrackerInitialized", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern bool IsTrackerInitialized();

        [DllImport("ludp.dll", EntryPoint = "disableTrack", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int DisableTrack();

        [DllImport("ludp.dll", EntryPoint = "enableTrack", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int EnableTrack();

        [DllImport("ludp.dll", EntryPoint = "trackWindowOntop", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int TrackWindowOntop(string sWinName);

        [DllImport("ludp.dll", EntryPoint = "trackWindowBackstage", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int TrackWindowBackstage(string sWinName);

        [DllImport("ludp.dll", EntryPoint = "trackUserAction", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int TrackUserAction(string sUserAction, string sPageName);

        [DllImport("ludp.dll", EntryPoint = "trackAppStart", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int TrackAppStart();

        [DllImport("ludp.dll", EntryPoint = "trackAppStop", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int TrackAppStop();

        [DllImport("ludp.dll", EntryPoint = "finish", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern int Finish(bool sync = true);

        /// <summary>
        /// The returned native string is marshalled to a managed string; the constructor stores it
        /// in DevId.
        /// </summary>
        [DllImport("ludp.dll", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        public static extern string getDeviceID();

        /// <summary>
        /// On Windows the SafeDirectories search finds ludp.dll beside the program. Elsewhere that
        /// search leaves out the program's folder, so the library is looked up there.
        /// </summary>
        static LudpWapper()
        {
            if (!OperatingSystem.IsWindows())
            {
                // The resolver covers every DllImport in this assembly. Returning IntPtr.Zero for
                // any other name, or when TryLoad fails, lets the runtime fall back to its default
                // lookup.
                NativeLibrary.SetDllImportResolver(typeof(LudpWapper).Assembly, (name, assembly, searchPath) =>
                {
                    IntPtr handle = IntPtr.Zero;
                    if (name == "ludp.dll")
                    {
                        NativeLibrary.TryLoad(Path.Combine(Path.GetDirectoryName(assembly.Location), name), out handle);
                    }
                    return handle;
                });
            }
        }

        /// <summary>
        /// Lock object used only while creating the singleton.
        /// </summary>
        private static object _slock = new object();
        private static LudpWapper _sInstance = null;
        private Int32 _appType;

        public string DevId { get; private set; }

        /// <summary>
        /// Double-checked locking. The outer check skips the lock once the instance exists. The
        /// inner check stops two threads that both saw null from each running the constructor,
        /// which would initialise the native library twice.
        /// </summary>
        public static LudpWapper Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_slock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new LudpWapper();

                        }
                    }
                }

                return _sInstance;
            }
        }

	/// <summary>
	/// Stays empty unless the registry holds a non-empty channel value.
	/// </summary>
	private string _productChannel = "";

        private LudpWapper()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            _appType = GetAppType();
            string dataDir = null;

            dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Evritra\WELVORO\");
            // Packs major, minor and build into one decimal number, e.g. 2.5.13 gives 2*10^6 +
            // 5*10^3 + 13 = 2005013. Minor and build must stay below 1000 to keep their digits
            // apart.
            uint version_code = (uint)(version.Major * Math.Pow(10, 6) + version.Minor * Math.Pow(10, 3) + version.Build);
            RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
            // There is no registry, and so no hive, outside Windows.
            RegistryKey key = hklm?.OpenSubKey(@"SOFTWARE\Evritra\WELVORO", false);
            // key is null when the subkey is absent or there is no registry hive, and then the
            // assembly-derived values are kept.
            if (key != null)
            {
                String channel = key.GetValue(WELVORODefine.ProductChannel) as String;
                if (!String.IsNullOrEmpty(channel))
                {
                    _productChannel = channel;
                }
                String initialVersion = key.GetValue(WELVORODefine.InitialVersion) as String;
                if (!String.IsNullOrWhiteSpace(initialVersion))
                {
                    Version tempVersion;
                    if (Version.TryParse(initialVersion, out tempVersion))
                    {
                        // A parsable InitialVersion replaces only the numeric code, e.g. "1.3.10"
                        // gives 1003010; AppVersionName below still comes from the assembly
                        // version.
                        version_code = (uint)(tempVersion.Major * Math.Pow(10, 6) + tempVersion.Minor * Math.Pow(10, 3) + tempVersion.Build);
                    }
                }
                key.Close();
            }
            LUDP_CONFIG config = new LUDP_CONFIG()
            {
                AppToken = "YOUR_LUDP_APP_TOKEN",
                AppVersionName = string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build),
                AppVersionCode = version_code,
                CacheDir = dataDir + "\\ludp\\",
                CustomProxy = false,
                LogLevel = 2,
                CacheMaxSize = 0,
                Channel = _productChannel
            };

            // The unmanaged block is sized to the struct's marshalled layout, not its managed
            // size.
            IntPtr pconfig = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LUDP_CONFIG)));
            // The buffer is new and holds nothing to free, so fDeleteOld is false.
            Marshal.StructureToPtr(config, pconfig, false);
            initialize2(IntPtr.Zero, pconfig);
            Marshal.FreeHGlobal(pconfig);

            // Read after initialize2 has been called.
            DevId = getDeviceID();

            // Sets IsEnable from the current config, so the track methods are gated as soon as the
            // constructor finishes.
            RefreshBigDataStatus();
        }

        /// <summary>
        /// When the singleton is collected, the native side is finished with its default sync =
        /// true.
        /// </summary>
        ~LudpWapper()
        {
            Finish();
        }

        /// <summary>
        /// Not gated by IsEnable. A blank action returns 0 without a native call. Otherwise it
        /// sends under category "ProductStatus", label "Level1", with one pair whose key is "Type".
        /// </summary>
        public int TrackProductStatus(string action, string value)
        {
            if (string.IsNullOrWhiteSpace(action))
            {
                return 0;
            }
            return Track("ProductStatus", action, "Level1", "Type", value);
        }

        /// <summary>
        /// Sends with label "Level2". When tracking is disabled or the action is blank, it returns
        /// 0 and nothing is sent.
        /// </summary>
        public int TrackPopup(string category, string action, string key = null, string value = null)
        {
            if (!IsEnable || string.IsNullOrWhiteSpace(action))
            {
                return 0;
            }
            return Track(category, action, "Level2", key, value);
        }

        /// <summary>
        /// Sends with label "Level3" and a single key/value pair, under the same gating as
        /// TrackPopup.
        /// </summary>
        public int TrackUserAction(string category, string action, string key = null, string value = null)
        {
            if (!IsEnable || string.IsNullOrWhiteSpace(action))
            {
                return 0;
            }

            return Track(category, action, "Level3", key, value);
        }

        /// <summary>
        /// Sends with label "Level3" and any number of pairs; an empty list sends zero pairs.
        /// </summary>
        public int TrackUserAction(string category, string action, List<Tuple<string, string>> listParams)
        {
            if (!IsEnable || string.IsNullOrWhiteSpace(action))
            {
                return 0;
            }

            return Track(category, action, "Level3", listParams);
        }

        /// <summary>
        /// A null key becomes "key" and a null value becomes "". Any exception, including one from
        /// a null listParams, is logged and the method returns 0.
        /// </summary>
        private int Track(string sCategory, string sAction, string sLabel, List<Tuple<string, string>> listParams)
        {
            int retval = 0;
            try
            {
                int len = listParams.Count;

                var pairs = new ParamPair[len];
                for (int i = 0; i < len; i++)
                {
                    var key = Marshal.StringToBSTR(listParams[i].Item1 ?? "key");
                    var value = Marshal.StringToBSTR(listParams[i].Item2 ?? "");

                    pairs[i].Key = key;
                    pairs[i].Value = value;
                }

                // One contiguous block holds all the pairs. Pair i sits at ptr + i *
                // SizeOf(ParamPair), so with two 8-byte pointers per pair, pair 2 starts at ptr +
                // 32.
                IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ParamPair)) * len);
                for (int i = 0; i < len; i++)
                {
                    IntPtr node = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(ParamPair)) * i);
                    Marshal.StructureToPtr(pairs[i], node, true);
                }

                // _appType is passed as the numeric event value for every event sent from this
                // class.
                retval = TrackEvent2(sCategory, sAction, sLabel, _appType, len, ptr);
                Marshal.FreeHGlobal(ptr);
            }
            catch (Exception e)
            {
                Logger.Instance.Error("LudpWapper", "Track", "Track-1 exception is {0}.", e.Message);
            }
            return retval;
        }

        /// <summary>
        /// Single-pair form of the method above: the same null defaults, a pair count of 1 and the
        /// same catch-all returning 0.
        /// </summary>
        private int Track(string sCategory, string sAction, string sLabel, string key, string value)
        {
            int retval = 0;
            try
            {
                ParamPair pair;
                pair.Key = Marshal.StringToBSTR(key ?? "key");
                pair.Value = Marshal.StringToBSTR(value ?? "");

                IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ParamPair)));
                Marshal.StructureToPtr(pair, ptr, true);

                retval = TrackEvent2(sCategory, sAction, sLabel, _appType, 1, ptr);
                Marshal.FreeHGlobal(ptr);
            }
            catch (Exception e)
            {
                Logger.Instance.Error("LudpWapper", "Track", "Track-2 exception is {0}.", e.Message);
            }
            return retval;
        }

        /// <summary>
        /// Adds the "WELVORO_" prefix to the category; null keys or values are passed as null BSTRs,
        /// with no defaults.
        /// </summary>
        private static int TrackEventWithCallback(string sCategory, string sAction, string sLabel, int iValue, List<Tuple<string, string>> listParams, TRACKEVENT_CALLBACK listener)
        {
            sCategory = "WELVORO_" + sCategory;

            // Unlike the Track overloads, nothing here is caught, so a null list or a marshalling
            // error reaches the caller.
            int len = listParams.Count;

            var pairs = new ParamPair[len];
            for (int i = 0; i < len; i++)
            {
                var key = Marshal.StringToBSTR(listParams[i].Item1);
                var value = Marshal.StringToBSTR(listParams[i].Item2);

                pairs[i].Key = key;
                pairs[i].Value = value;
            }

            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ParamPair)) * len);
            for (int i = 0; i < len; i++)
            {
                IntPtr node = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(ParamPair)) * i);
                Marshal.StructureToPtr(pairs[i], node, true);
            }

            // iValue is passed through unchanged, not replaced by _appType.
            var retval = trackEventWithCallback(sCategory, sAction, sLabel, iValue, len, ptr, listener);
            Marshal.FreeHGlobal(ptr);

            return retval;
        }

        /// <summary>
        /// Tracking is enabled only when the "UserExperiencePlan" setting equals "True" ignoring
        /// case, e.g. "true" or "TRUE". A missing, empty or any other value disables it. Calling
        /// this again picks up a changed setting.
        /// </summary>
        public void RefreshBigDataStatus()
        {
            string bdsAssent = ClientConfigManager.Instance.Read("setting", "UserExperiencePlan");
            if (!String.IsNullOrEmpty(bdsAssent) && bdsAssent.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                IsEnable = true;
            }
            else
            {
                IsEnable = false;
            }
            Logger.Instance.Info("LudpWapper", "RefreshUploadSwitch", string.Format("get participation key return {0}, IsEnable {1}", bdsAssent, IsEnable));
        }

        /// <summary>
        /// Always the Voice header type; the constructor stores it in _appType.
        /// </summary>
        private int GetAppType()
        {
            return (int)BigDataHeaderType.Voice;
        }

        /// <summary>
        /// The public setter lets callers override the value that RefreshBigDataStatus last set.
        /// </summary>
        public bool IsEnable { get; set; }
    }
}
