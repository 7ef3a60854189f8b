/*
 * Decides whether a file, the process on the other end of a named pipe, or an XML string is
 * trusted, and checks a file against an expected SHA-256 hash. The pipe overload gets the client's
 * process id through a Kernel32 call and takes that process's main module path. It then passes
 * that path to the path overload, which asks FileValidator for a trust status. Each public check
 * logs the reason and returns false, rather than throwing, when input is missing or a step fails.
 * One shared instance is created lazily behind a lock.
 */
using Evritra.CertificateValidation;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml;

namespace Evritra.Voice.Common
{
    public class CertificateValidator
    {
        private static readonly string ClassName = "CertificateValidator";

        /// <summary>
        /// Guards the first creation of _sInstance so that concurrent first callers get the same
        /// object.
        /// </summary>
        private static readonly object _sLock = new object();
        private static CertificateValidator _sInstance = null;

        /// <summary>
        /// Searches only System32 for Kernel32. The call fills the process id of the client
        /// connected to the given server pipe handle and returns false if it cannot.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("Kernel32.dll", SetLastError = true)]
        internal static extern bool GetNamedPipeClientProcessId(IntPtr Pipe, out int clientProcessId);

        /// <summary>
        /// Private so that the only way to get an instance is through Instance.
        /// </summary>
        private CertificateValidator()
        {         
        }

        public static CertificateValidator Instance
        {
            get
            {
                // The check outside the lock avoids locking once the instance exists. The second
                // check inside the lock stops two threads that both saw null from each creating an
                // instance.
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new CertificateValidator();
                        }
                    }
                }
                return _sInstance;
            }
        }

        /// <summary>
        /// Returns true only when FileValidator reports Trusted. A null or empty name, a file that
        /// does not exist, any other status, or an exception from the validator all give false.
        /// </summary>
        public bool CertificateValidate(string fileName)
        {
            Logger.Instance.Info(ClassName, "CertificateValidate", "fileName={0}", fileName);
            if(string.IsNullOrEmpty(fileName))
            {
                Logger.Instance.Info(ClassName, "CertificateValidate", "Result=false, fileName is null");
                return false;
            }

            // check whether this file really exists.
            if(!File.Exists(fileName))
            {
                Logger.Instance.Info(ClassName, "CertificateValidate", "Result=false, file does not exist.");
                return false;
            }

            try
            {
                TrustStatus trust = TrustStatus.Untrusted;

                trust = FileValidator.GetTrustStatus(fileName);

                if (trust != TrustStatus.Trusted)
                {
                    Logger.Instance.Info(ClassName, "CertificateValidate", "Result=false. TrustStatus={0}, filaName={1}", trust.ToString(), fileName);
                    return false;
                }
                else
                {
                    Logger.Instance.Info(ClassName, "CertificateValidate", "Result=true(FileTrusted). filaName={0}", fileName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "CertificateValidate", "Exception={0}", ex.Message);
                return false;
            }
        }

        public bool CertificateValidate(NamedPipeServerStream pipe)
        {
            if(pipe == null)
            {
                Logger.Instance.Info(ClassName, "CertificateValidate", "Result=false, as input param is null");
                return false;
            }

            try
            {
                // GetNamedPipeClientInfo returns null when the process id or module path cannot be
                // read. The path overload then rejects that null in its IsNullOrEmpty check, so an
                // unresolved client counts as untrusted.
                string strFilePath = GetNamedPipeClientInfo(pipe);
                return CertificateValidate(strFilePath);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "CertificateValidate", "Result=false, Exception={0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A missing file gives false. A hashing failure also gives false, because GetFileHash
        /// returns null and the null-coalescing falls back to false. Case is ignored, so an
        /// expected "ab12…" matches the uppercase hex that GetFileHash produces.
        /// </summary>
        public bool CheckFileHash(string filePath, string hash)
        {
            if(!File.Exists(filePath))
            {
                return false;
            }

            string hash1 = GetFileHash(filePath);
            return hash1?.Equals(hash, StringComparison.InvariantCultureIgnoreCase) ?? false;
        }

        public bool IsXmlStringTrusted(string xmlContent)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlContent))
                {
                    Logger.Instance.Info(ClassName, "IsXmlStringTrusted", "empty xmlContent for Validation, retruning false");
                    return false;
                }

                // PreserveWhitespace keeps whitespace nodes exactly as loaded, so the validator
                // sees the text unchanged. A null XmlResolver stops external DTDs and entities
                // from being fetched during LoadXml.
                XmlDocument xmlDoc1 = new XmlDocument()
                {
                    PreserveWhitespace = true,
                    XmlResolver = null
                };
                xmlDoc1.LoadXml(xmlContent);

                TrustStatus result = new XMLFileValidator().GetTrustStatus(xmlDoc1);
                Logger.Instance.Info(ClassName, "IsXmlStringTrusted", $"fileTrust status to {xmlContent.Substring(0, 15)}:{result}");

                return result == TrustStatus.Trusted;
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "IsXmlStringTrusted", "Exception=" + ex.Message);
                return false;
            }
        }

        private string GetNamedPipeClientInfo(NamedPipeServerStream pipe)
        {
            if (pipe == null)
            {
                Logger.Instance.Info(ClassName, "GetNamedPipeClientInfo", "Result=null, as input param is null");
                return null;
            }

            string fileName = null;
            try
            {
                IntPtr pipeHandle = pipe.SafePipeHandle.DangerousGetHandle();
                Int32 pid;
                if (GetNamedPipeClientProcessId(pipe.SafePipeHandle.DangerousGetHandle(), out pid))
                {
                    var process = Process.GetProcessById(pid);
                    if (process != null)
                    {
                        // MainModule.FileName is the full path of the client's executable. If
                        // reading it throws, for example when access is denied, the catch below
                        // sets the result to null.
                        fileName = process.MainModule.FileName;
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetNamedPipeClientInfo", "Exception={0}", ex.Message);
                fileName = null;
            }

            Logger.Instance.Info(ClassName, "GetNamedPipeClientInfo", "NamedPipeClient's FileName={0}", fileName);
            return fileName;
        }

        private string GetFileHash(string filePath)
        {
            try
            {
                using (var sha256 = SHA256.Create())
                {
                    using (var fileStream = File.OpenRead(filePath))
                    {
                        var hashBytes = sha256.ComputeHash(fileStream);
                        // BitConverter gives "AB-12-…"; removing the dashes leaves 64 uppercase
                        // hex characters for the 32-byte SHA-256 digest.
                        return BitConverter.ToString(hashBytes).Replace("-", string.Empty);
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetFileHash", "Exception=" + ex.Message);
            }
            return null;
        }
    }
}
