using System;
using System.Runtime.InteropServices;

namespace Evritra.Voice.Common.LUDP
{
    /// <summary>
    /// One key/value parameter of a tracked event: two BSTRs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ParamPair
    {
        public IntPtr Key;
        public IntPtr Value;
    }

    /// <summary>
    /// The tracker's settings, in the order of the parameters of initialize.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LUDP_CONFIG
    {
        public string AppToken;
        public string AppVersionName;
        public uint AppVersionCode;
        public string CacheDir;
        public string Channel;
        public string ProxyServer;
        [MarshalAs(UnmanagedType.Bool)]
        public bool CustomProxy;
        public int LogLevel;
        public uint CacheMaxSize;
    }

    /// <summary>
    /// The native library's track-event callback, handed to trackEventWithCallback.
    /// </summary>
    public delegate void TRACKEVENT_CALLBACK(int result);
}
