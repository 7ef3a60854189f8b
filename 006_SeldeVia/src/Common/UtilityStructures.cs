using System;
using System.Runtime.InteropServices;

namespace SeldeVia.Common
{
    // used by system message queue
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        /// <summary>
        /// The marshalled layout must match the native COPYDATASTRUCT field order. lpData goes out
        /// as an ANSI string, so characters outside the code page are lost.
        /// </summary>
        public IntPtr dwData;
        /// <summary>
        /// Byte count of lpData, which the sender sets. The marshaller does not fill it in.
        /// </summary>
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }



    /// <summary>
    /// Update status
    /// </summary>
    public enum UpdateStatus
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Get update info
        /// </summary>
        GetUpdateInfo = 1,
        /// <summary>
        /// Downloading
        /// </summary>
        Downloading = 2,

        /// <summary>
        /// Downloded
        /// </summary>
        Downloaded = 3,
        /// <summary>
        /// Installing
        /// </summary>
        Installing = 4,
        /// <summary>
        /// Installed
        /// </summary>
        Installed = 5,
        /// <summary>
        /// No new version
        /// </summary>
        NoNewVersion = 6,
        /// <summary>
        /// Error
        /// </summary>
        Error = 7,
    }

    /// <summary>
    /// Values mark how far a local download got: none, partial, or complete.
    /// </summary>
    public enum DownLoadFileStatus
    {
        /// <summary>
        /// The file in local does not exist.
        /// </summary>
        LocalFile_NoFile = 0,
        /// <summary>
        /// The downloading hasnot completed
        /// </summary>
        LocalFile_UnDownLoaded = 1,
        /// <summary>
        /// The file has been downloaded completely.
        /// </summary>
        LocalFile_DownLoaded = 2
    }

    /// <summary>
    /// The order sets the values 0, 1 and 2, so changing the order changes any stored or passed
    /// value.
    /// </summary>
    public enum RunMode {
        Foreground,
        AskforUpdate,
        AutoUpdate
    }

    public enum UpdateErrorCode
    {
        Succeed = 0,
        ERR_NoUpdateInfo = 1004,
        ERR_NoLocalFileInfo = 1005,
        ERR_Download_Failed = 1006,
        /// <summary>
        /// This shares 1006 with ERR_Download_Failed, so the two can't be told apart by value, and
        /// converting 1006 back to a name gives only one of them.
        /// </summary>
        ERR_Install_Failed = 1006,
        ERR_Unknow = 1100,
    }


    public static class MessageDefination
    {
        /// <summary>
        /// These are compared as plain strings between processes, so both sides must use the same
        /// text.
        /// </summary>
        public const string NewVersionDetected = "newversiondetected";

        public const string NoNewVersionDetected = "newversionnotdetected";
    }

    /// <summary>
    /// The switch text is matched exactly against what other processes pass, so changing these
    /// breaks callers.
    /// </summary>
    public static class CommandLineArgs
    {

        public const string CheckOnly = "checkonly";

        public const string CheckAndPrompt = "checkandprompt";

        public const string PromptOnly = "promptonly";

    }

    /// <summary>
    /// Values rise with verbosity. Only the names, not the numbers, match the registry strings the
    /// logger accepts.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        ///  No Log
        /// </summary>
        OFF=0,
        /// <summary>
        /// Fatal Error
        /// </summary>
        FATAL=1,
        /// <summary>
        /// General Error
        /// </summary>
        ERROR=2,
        /// <summary>
        /// General Warnings
        /// </summary>
        WARN=3,
        /// <summary>
        /// General Information
        /// </summary>
        INFO=4,
        /// <summary>
        /// Debug Information
        /// </summary>
        DEBUG=5,
        /// <summary>
        /// The logger has no case for this name, so it would get the Error level.
        /// </summary>
        NOUSE=10
    }
}
