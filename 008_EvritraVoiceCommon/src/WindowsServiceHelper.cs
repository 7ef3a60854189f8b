/*
 * Controls a Windows service and its installer. GetService finds a service by case-insensitive
 * name, and StartService and StopService act only on a Stopped or Running service and close the
 * controller afterwards. IsServiceUpdated and IsServiceCanInstallService_package compare the
 * bundled installer and fixed thresholds against the version recorded in the registry.
 * InstallServiceByClient copies the bundled installer into a new random folder under the app's
 * local storage and checks its signature trust. If no installer process of that name is running,
 * it launches the installer silently and raises an event when that process exits.
 */
using Evritra.CertificateValidation;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.ServiceProcess;
using Windows.Storage;

namespace Evritra.Voice.Common
{
    public class WindowsServiceHelper
    {
        /// <summary>
        /// Class name used as the source in log entries.
        /// </summary>
        private static string ClassName = typeof(WindowsServiceHelper).Name;

        /// <summary>
        /// Compares upper-cased names, so "welvoroservice" matches "WELVOROService". Returns null
        /// when no service matches; a null serviceName throws.
        /// </summary>
        public static ServiceController GetService(string serviceName)
        {
            ServiceController[] sers = ServiceController.GetServices();
            for (int i = 0; i < sers.Length; i++)
            {
                if (sers[i].ServiceName.ToUpper().Equals(serviceName.ToUpper()))
                {
                    return sers[i];
                }
            }

            return null;
        }

        public static bool StartService(string serviceName, string param)
        {
            // A name with no installed service throws when Status is read; that exception is
            // caught below and the method returns false.
            return StartService(new ServiceController(serviceName), param);
        }

        public static bool StartService(ServiceController service, string param)
        {
            try
            {
                // Only a Stopped service is started; pending states fall through to false. A
                // non-empty param is passed as the single start argument.
                if (service != null && service.Status == ServiceControllerStatus.Stopped)
                {
                    if (!string.IsNullOrEmpty(param))
                        service.Start(new string[] { param });
                    else
                        service.Start();

                    Logger.Instance.Info(ClassName, "StartService", "Start service: {0} - {1} - param={2}.", service.ServiceName, service.DisplayName, param);

                    // Returns once Start is issued, without waiting for the Running state. The
                    // finally block still closes the controller, so a controller passed in cannot
                    // be used after this call.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "StartService", "Exception occur, {0}", ex.Message);
                if (service != null)
                {
                    Logger.Instance.Info(ClassName, "StartService", "Release ServiceController instance");
                    service.Close();
                }
            }
            finally
            {
                if (service != null)
                {
                    Logger.Instance.Info(ClassName, "StartService", "Release ServiceController instance");
                    service.Close();
                }
            }

            return false;
        }

        public static bool StopService(string serviceName)
        {
            return StopService(new ServiceController(serviceName));
        }

        public static bool StopService(ServiceController service)
        {
            try
            {
                // Only a Running service is stopped. Like StartService, it returns without waiting
                // and closes the controller in the finally block.
                if (service != null && service.Status == ServiceControllerStatus.Running)
                {
                    service.Stop();
                    Logger.Instance.Info(ClassName, "StopService", "Stop service: {0} - {1}", service.ServiceName, service.DisplayName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "StopService", "Exception occur, {0}", ex.Message);
                if (service != null)
                {
                    Logger.Instance.Info(ClassName, "StopService", "Release ServiceController instance");
                    service.Close();
                }
            }
            finally
            {
                if (service != null)
                {
                    Logger.Instance.Info(ClassName, "StartService", "Release ServiceController instance");
                    service.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Pending states such as StartPending count as not running.
        /// </summary>
        public static bool IsVoiceAssistantServiceRunning()
        {
            ServiceController service = GetService("WELVOROService");

            if (service == null)
            {
                return false;
            }
            else
            {
                if (service.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Already running gives true without a start. Stopped is passed to StartService, and any
        /// pending state gives false.
        /// </summary>
        public static bool StartVoiceAssistantService(string param = null)
        {
            ServiceController service = GetService("WELVOROService");

            if (service == null)
            {
                return false;
            }
            else
            {
                if (service.Status == ServiceControllerStatus.Running)
                    return true;
                else if (service.Status == ServiceControllerStatus.Stopped)
                    return StartService(service, param);
            }

            return false;
        }

        public static bool IsServiceInstalled()
        {
            return RegistryManager.IsServiceInstalled();
        }

        /// <summary>
        /// True only when the bundled installer exists and either no version is recorded in the
        /// registry or the file's product version is higher. For example, file 1.4.0 against
        /// installed 1.3.10 gives true. An unparsable product version gives false.
        /// </summary>
        public static bool IsServiceUpdated()
        {
            bool result = false;
            string path = AppDomain.CurrentDomain.BaseDirectory;

            string fileName = WELVOROMessage.WELVOROServicePackageName + ".exe";
            string filePath = path + fileName;

            Logger.Instance.Info("WindowsServiceHelper", "IsServiceUpdated", "Begin and file path is {0}", filePath);
            if (File.Exists(filePath))
            {
                FileVersionInfo version = FileVersionInfo.GetVersionInfo(filePath);
                string fileVersion = version.ProductVersion;
                if (version != null)
                {
                    Version existedVersion = RegistryManager.GetServiceVersion();
                    if (existedVersion != null)
                    {
                        Version fileExistVersion;
                        if (Version.TryParse(version.ProductVersion, out fileExistVersion))
                        {
                            Logger.Instance.Info("WindowsServiceHelper", "IsServiceUpdated", string.Format("Installed service version is {0},\nfile {1} version is {2}", existedVersion, filePath, fileExistVersion));
                            if (fileExistVersion.CompareTo(existedVersion) > 0)
                            {
                                result = true;
                            }
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
            }

            Logger.Instance.Info("WindowsServiceHelper", "IsServiceUpdated", "End and result is {0}", result);
            return result;
        }

        public static bool IsServiceCanInstallService_package()
        {
            bool result = false;
            try
            {
                Logger.Instance.Info("WindowsServiceHelper", "IsServiceCanInstallService_package", "Begin");
                Version existedVersion = RegistryManager.GetServiceVersion();  //对比新老service版本 ，然后决定允不允许升级
                bool isChineseVersion = false;
                isChineseVersion = false;
                Version specifiedInstallVersion = new Version(1, 3, 10, 0);        //1.3.10版本，开始支持升级
                Version specifiedInstallVersion_cn = new Version(2, 2, 6, 0);    //国内版2.2.6版本，开始支持升级
                if (existedVersion != null)
                {
                    if ((existedVersion.CompareTo(specifiedInstallVersion) > 0 && !isChineseVersion) || (existedVersion.CompareTo(specifiedInstallVersion_cn) > 0 && isChineseVersion))           //大于开始支持的版本，才可以允许升级 
                    {
                        result = true;
                    }
                }
                Logger.Instance.Info("WindowsServiceHelper", "IsServiceCanInstallService_package", $"End and result is {result}");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("WindowsServiceHelper", "InstallService", "install service failed for {0}", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns true as soon as the installer process starts, not when installation finishes;
        /// completion is signalled through InstallServiceProcessExited.
        /// </summary>
        public static bool InstallServiceByClient()
        {
            try
            {
                ProcessStartInfo info = GetServicePackageStartInfo();

                if (info != null)
                {
                    Process p = new Process
                    {
                        EnableRaisingEvents = true
                    };
                    // Exited fires only because EnableRaisingEvents is set, and the handler is
                    // attached before Start so an early exit is not missed.
                    p.Exited += InstallServiceProcessExited;
                    p.StartInfo = info;
                    p.Start();

                    return true;
                }

                Logger.Instance.Info("WindowsServiceHelper", "InstallServiceByClient", "End with installing service");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("WindowsServiceHelper", "InstallServiceByClient", "install service failed for {0}", ex.Message);
            }

            return false;
        }

        static void InstallServiceProcessExited(object sender, EventArgs e)
        {
            Logger.Instance.Info(ClassName, "InstallServiceProcessExited", "Receive Event.");
            // Raised on exit whatever the installer's exit code, and only if something has
            // subscribed.
            WELVOROMessageRiser.WELVOROServiceInstalledEvent?.Invoke();
        }

        static ProcessStartInfo GetServicePackageStartInfo()
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory;
                string fileName = WELVOROMessage.WELVOROServicePackageName + ".exe";
                string filePath = path + fileName;
                // Command-line arguments for the installer's silent run without a restart, with a
                // channel value.
                string silent = "/VERYSILENT /NORESTART Channel=Winstore";

                if (File.Exists(filePath))
                {
                    // ApplicationData.Current needs package identity; without it this throws, and
                    // the outer catch returns null.
                    StorageFolder localfolder = Windows.Storage.ApplicationData.Current.LocalFolder;
                    // A random folder name gives each call a fresh directory, so the copy does not
                    // meet an earlier one.
                    string folderName = Path.GetRandomFileName();

                    string targetFolder = Directory.CreateDirectory(localfolder.Path + "\\" + folderName).FullName;

                    File.Copy(filePath, targetFolder + "\\" + fileName, true);

                    filePath = targetFolder + "\\" + fileName;
                    // Trust is checked on the copy that will actually run, not on the bundled
                    // original.
                    TrustStatus status = FileValidator.GetTrustStatus(filePath);

                    // Any failed condition (missing copy, untrusted signature or an installer
                    // process with the same name already running) ends in null.
                    if (File.Exists(filePath) && status == TrustStatus.Trusted && !IsInstallerRunning(Path.GetFileNameWithoutExtension(fileName)))
                    {
                        Logger.Instance.Info("WindowsServiceHelper", "GetServicePackageStartInfo", "the actrual install package path is {0}", filePath);
                        try
                        {
                            ProcessStartInfo info = new ProcessStartInfo();
                            info.FileName = filePath;
                            info.Arguments = silent;
                            // UseShellExecute must be false for RedirectStandardOutput to be
                            // allowed.
                            info.UseShellExecute = false;
                            info.RedirectStandardOutput = true;
                            Logger.Instance.Info("WindowsServiceHelper", "GetServicePackageStartInfo", "End with installing service");
                            return info;
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error("WindowsServiceHelper", "GetServicePackageStartInfo", "install service failed for {0}", ex.Message);
                        }
                    }
                }
                else
                {
                    Logger.Instance.Error("WindowsServiceHelper", "GetServicePackageStartInfo", "failed for file {0} is not exist", filePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("WindowsServiceHelper", "GetServicePackageStartInfo", "install service failed for {0}", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// processName is the file name without ".exe", the form GetProcessesByName matches. Lookup
        /// errors are logged and count as not running.
        /// </summary>
        private static bool IsInstallerRunning(string processName)
        {
            bool result = false;

            try
            {
                Process[] processes = Process.GetProcessesByName(processName);
                if (processes != null && processes.Count() > 0)
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error("App.cs", "IsInstallarRunning", "Failed for " + e.Message);
            }

            return result;
        }
    }
}
