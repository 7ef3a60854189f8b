using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Evritra.CertificateValidation
{
    /// <summary>
    /// Authenticode check of a file through WinVerifyTrust: Trusted only when the file carries a
    /// valid signature whose chain ends in a trusted root. Revocation is not checked, so the check
    /// also works offline.
    /// </summary>
    public static class FileValidator
    {
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
        /// <summary>
        /// INVALID_HANDLE_VALUE as the window tells WinVerifyTrust that there is no interactive
        /// user.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_REVOKE_NONE = 0;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_STATEACTION_VERIFY = 1;
        private const uint WTD_STATEACTION_CLOSE = 2;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINTRUST_FILE_INFO
        {
            public uint cbStruct;
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WINTRUST_DATA
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
            public IntPtr pSignatureSettings;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid actionId, ref WINTRUST_DATA data);

        public static TrustStatus GetTrustStatus(string path)
        {
            if (!File.Exists(path))
            {
                return TrustStatus.FILE_NOT_EXIST;
            }

            // WinVerifyTrust gets a full path, so the check does not depend on its current
            // directory.
            var fileInfo = new WINTRUST_FILE_INFO
            {
                cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)),
                pcwszFilePath = Path.GetFullPath(path),
            };
            // WINTRUST_DATA holds a pointer to the file info, so the info is copied into unmanaged
            // memory that stays alive through both calls.
            IntPtr pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
            // false: the memory is new and holds no earlier structure to free.
            Marshal.StructureToPtr(fileInfo, pFile, false);
            var data = new WINTRUST_DATA
            {
                cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA)),
                dwUIChoice = WTD_UI_NONE,
                fdwRevocationChecks = WTD_REVOKE_NONE,
                dwUnionChoice = WTD_CHOICE_FILE,
                pFile = pFile,
                dwStateAction = WTD_STATEACTION_VERIFY,
            };
            try
            {
                int result = WinVerifyTrust(INVALID_HANDLE_VALUE, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data);
                // Any nonzero result, an unsigned file included, counts as Untrusted.
                return result == 0 ? TrustStatus.Trusted : TrustStatus.Untrusted;
            }
            finally
            {
                // The verify step leaves state behind that only the close step releases.
                data.dwStateAction = WTD_STATEACTION_CLOSE;
                // The close call's result is ignored. It runs even when the verify call throws.
                WinVerifyTrust(INVALID_HANDLE_VALUE, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data);
                // DestroyStructure frees the marshalled path string, and it must come before
                // FreeHGlobal frees the block.
                Marshal.DestroyStructure(pFile, typeof(WINTRUST_FILE_INFO));
                Marshal.FreeHGlobal(pFile);
            }
        }
    }
}
