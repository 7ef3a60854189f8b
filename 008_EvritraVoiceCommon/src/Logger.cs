/*
 * Wraps log4net in a process-wide singleton that callers reach through Instance. A load method
 * must succeed before anything is written. It builds a size-rolling UTF-8 file appender and
 * creates a named repository. It then sets the repository's threshold from a registry override or
 * a default level, and sets the loaded flag only at the end. Every level has a class-and-method
 * overload and a shorter tag overload that forwards with an empty method name. Both format the
 * caller's message, wrap it in a shared header and catch exceptions raised while formatting or
 * writing.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;

namespace Evritra.Voice.Common
{
    public class Logger
    {
        /// <summary>
        /// Guards only the creation of the singleton; writes take no lock.
        /// </summary>
        private static readonly object _slock = new object();
        /// <summary>
        /// Header for every entry: class, method, then the message on its own line, so "Net",
        /// "Send" and "ok" give "Net::Send:", a line break, then "ok".
        /// </summary>
        private static readonly string messageFormat = "{0}::{1}:\r\n{2}";
        private static readonly string messageFormatWithExceptinCallStack = "{0}::{1}:\r\n{2}\r\n\tException:\t{3}\r\n\tMessage:\t{4}\r\n\tCallStack:\r\n\t{5}";
        private static readonly string messageFormatWithInnerExceptinCallStack = "{0}::{1}:\r\n{2}\r\n\tException:\t{3}\r\n\tMessage:\t{4}\r\n\tCallStack:\r\n\t{5}\r\n\tInner Ex:\t{6}\r\n\tMessage:\t{7}\r\n\tCallStack:\r\n\t{8}";

        /// <summary>
        /// Set only by LoadConfig, from GetLogPath.
        /// </summary>
        private string _logPath;

        private static Logger _sInstance;

        private ILog _log;

        /// <summary>
        /// Gate checked by every write method; it is false until a load succeeds and is reset at
        /// the start of each load, so a failed reload leaves logging off.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Repository and level string from the last file-based load, kept so RefreshLogLevel can
        /// reapply the threshold later.
        /// </summary>
        private ILoggerRepository _repository;

        private string _defaultLevel;
        /// <summary>
        /// Sends text to an attached debugger; the DLL is looked up only in System32.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "OutputDebugString", CharSet = CharSet.Auto)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern void OutputDebugString([MarshalAs(UnmanagedType.LPTStr)] string message);
        /// <summary>
        /// Created lazily on first access; creation loads no configuration, so writes stay silent
        /// until LoadConfig or LoadConfig2 succeeds.
        /// </summary>
        public static Logger Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    // prevent race latency error
                    lock (_slock)
                    {
                        // ensures that the member is still not initialized. 
                        if (_sInstance == null)
                        {
                            _sInstance = new Logger();
                        }
                    }
                }
                return _sInstance;
            }
        }

        /// <summary>
        /// Tag overload: the tag fills the class slot and the method slot is empty, so tag "Net"
        /// produces the header "Net:::".
        /// </summary>
        public void Warn(string logTag, string message, params object[] args)
        {
            if (_isLoaded)
            {
                Warn(logTag, string.Empty, message, args);
            }
        }
        /// <summary>
        /// The loaded flag is checked before _log is touched, since _log is null until a load;
        /// IsWarnEnabled follows the repository threshold, so at ERROR or OFF nothing is formatted
        /// or written, and any exception here is swallowed.
        /// </summary>
        public void Warn(string className, string methodName, string message, params object[] args)
        {
            try
            {
                if (_isLoaded && _log.IsWarnEnabled)
                {
                    string formatedMessage = FormatMessage(message, args);
                    // The formatted text goes in as an argument, not as the template, so braces it
                    // contains are not parsed a second time.
                    _log.WarnFormat(messageFormat, className, methodName, formatedMessage);
                }
            }
            catch
            {
            }
        }

        public void Fatal(string logTag, string message, params object[] args)
        {
            if (_isLoaded)
            {
                Fatal(logTag, string.Empty, message, args);
            }
        }
        /// <summary>
        /// Also the level the unhandled-exception handler writes at, so crash entries appear at
        /// every threshold except OFF.
        /// </summary>
        public void Fatal(string className, string methodName, string message, params object[] args)
        {
            try
            {
                if (_isLoaded && _log.IsFatalEnabled)
                {
                    string formatedMessage = FormatMessage(message, args);
                    _log.FatalFormat(messageFormat, className, methodName, formatedMessage);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes only when the threshold is INFO or DEBUG.
        /// </summary>
        public void Info(string className, string methodName, string message, params object[] args)
        {
            try
            {
                if (_isLoaded && _log.IsInfoEnabled)
                {
                    string formatedMessage = FormatMessage(message, args);

                    _log.InfoFormat(messageFormat, className, methodName, formatedMessage);
                }
            }
            catch
            {
            }
        }
        public void Info(string logTag, string message, params object[] args)
        {
            if (_isLoaded)
            {
                Info(logTag, string.Empty, message, args);
            }
        }
        /// <summary>
        /// Written at every threshold except FATAL and OFF; ERROR is also the threshold used for
        /// unrecognised level strings.
        /// </summary>
        public void Error(string className, string methodName, string message, params object[] args)
        {
            try
            {
                if (_isLoaded && _log.IsErrorEnabled)
                {
                    string formatedMessage = FormatMessage(message, args);
                    _log.ErrorFormat(messageFormat, className, methodName, formatedMessage);
                }
            }
            catch
            {
            }
        }
        public void Error(string logTag, string message, params object[] args)
        {
            if (_isLoaded)
            {
                Error(logTag, string.Empty, message, args);
            }
        }


        /// <summary>
        /// Passes only at the DEBUG threshold, the most verbose level ApplyLogLevel sets.
        /// </summary>
        public void Debug(string className, string methodName, string message, params object[] args)
        {
            try
            {
                if (_isLoaded && _log.IsDebugEnabled)
                {
                    string formatedMessage = FormatMessage(message, args);
                    _log.DebugFormat(messageFormat, className, methodName, formatedMessage);
                }
            }
            catch
            {
            }
        }
        public void Debug(string logTag, string message, params object[] args)
        {
            if (_isLoaded)
            {
                Debug(logTag, string.Empty, message, args);
            }
        }

        /// <summary>
        /// Logs the target's ToString and then each readable public instance property, one per
        /// indented line; a null target or a non-debug threshold produces nothing.
        /// </summary>
        public void DumpObject(string className, string methodName, object target)
        {
            if (_isLoaded && _log.IsDebugEnabled && target != null)
            {
                StringBuilder stringForOutPut = new StringBuilder();
                stringForOutPut.AppendFormat("{0}:{1}", "DumpObject", target);
                try
                {
                    PropertyInfo[] properties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

                    // An empty index array suits ordinary properties; an indexer needs arguments,
                    // so its GetValue throws and the inner catch writes the placeholder instead.
                    object[] index = new object[0];

                    foreach (PropertyInfo property in properties)
                    {
                        if (property.CanRead)
                        {
                            try
                            {
                                stringForOutPut.AppendFormat("\r\n\t{0}:{1}", property.Name, property.GetValue(target, index));
                            }
                            catch
                            {
                                // skip if exception occurred 
                                stringForOutPut.AppendFormat("\r\n\t{0}:{1}", property.Name, "Faied to get property value");
                            }
                        }
                    }
                    _log.DebugFormat(messageFormat, className, methodName, stringForOutPut);
                }
                catch
                {
                    stringForOutPut.Append("\r\n\tFailed to dump object");
                }
            }
        }

        /// <summary>
        /// Conditional on DEBUG: the compiler drops calls to these overloads, including their
        /// argument expressions, from callers built without that symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Assert(bool condition)
        {

            if (_isLoaded && _log.IsDebugEnabled)
            {
            }
        }


        [System.Diagnostics.Conditional("DEBUG")]
        public void Assert(bool condition, string message)
        {

            if (_isLoaded && _log.IsDebugEnabled)
            {
            }
        }


        [System.Diagnostics.Conditional("DEBUG")]
        public void Assert(bool condition, string message, string detailMessage)
        {
            if (_isLoaded && _log.IsDebugEnabled)
            {
            }
        }

        #region helpers 

        /// <summary>
        /// Arguments go through string.Format only when present, so a message with literal braces
        /// and no arguments passes unchanged; a bad template, such as "{1}" with one argument,
        /// makes Format throw and the raw template is returned.
        /// </summary>
        private string FormatMessage(string message, params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return message;
            }
            else
            {
                try
                {
                    return string.Format(message, args);
                }
                catch
                {
                    return message;
                }
            }
        }

        #endregion

        /// <summary>
        /// Private so that the only instance comes from Instance.
        /// </summary>
        private Logger()
        {

        }
        /// <summary>
        /// Builds per-user file logging under the local application data folder; a null logFile
        /// instead takes a logger from the executing assembly's default log4net repository.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        public void LoadConfig(string appName, string logFile, string logRepository = null, string defaultLevel = "OFF")
        {
            // Cleared first so that writes stop during reconfiguration and stay off if any step
            // below fails or returns early.
            _isLoaded = false;
            _repository = null;
            if (logRepository == null)
            {
                // Without an explicit name the repository takes the log file's name.
                logRepository = logFile;
            }
            try
            {
                if (logFile == null)
                {
                    // load default log4net configuration 
                    _log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), "Log4net.Default");
                    _isLoaded = true;
                    return;
                }
                RollingFileAppender fileAppender = new RollingFileAppender();
                // Each load truncates the current file; with 5 MB files and three backups the log
                // holds at most four files, about 20 MB.
                fileAppender.AppendToFile = false;
                fileAppender.MaxFileSize = 5 * 1024 * 1024;// 5MB
                fileAppender.Encoding = Encoding.UTF8;
                fileAppender.MaxSizeRollBackups = 3;
                fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
                _logPath = GetLogPath(appName, "log");
                // An empty path means the folder could not be built; returning here leaves
                // _isLoaded false and logging silent.
                if (string.IsNullOrEmpty(_logPath))
                {
                    return;
                }
                // The user name is in the file name so that users sharing a machine write to
                // separate files, for example
                // "<LocalAppData>\Evritra\<appName>\log\setup.alice.DotNet.log".
                fileAppender.File = _logPath + Path.DirectorySeparatorChar + logFile + "." + Environment.UserName + ".DotNet.log";
                // Each line carries the time, thread and level padded to five characters, then the
                // entry.
                fileAppender.Layout = new PatternLayout("%date [%thread] %-5level - %message%newline");
                fileAppender.ImmediateFlush = true;
                // Must follow the property setters, because log4net applies these settings and
                // opens the file only when ActivateOptions runs.
                fileAppender.ActivateOptions();

                var logRep = LogManager.CreateRepository(logRepository);
                // The threshold is set on the repository before the appender is attached, and the
                // name and default level are saved so RefreshLogLevel can repeat the registry
                // lookup.
                ApplyLogLevel(logRep, defaultLevel);
                _repository = logRep;
                _defaultLevel = defaultLevel;
                BasicConfigurator.Configure(logRep, fileAppender);
                // Fetched by repository name, so the logger inherits the threshold and appender
                // configured above.
                _log = LogManager.GetLogger(logRepository, "Logger");

                // Subscribed only after the repository is ready, so a crash entry has a configured
                // file to go to.
                AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
                _isLoaded = true;
            }
            catch (Exception)
            {
                // Any failure, including from log4net, disables logging instead of reaching the
                // caller.
                _isLoaded = false;
            }
        }



        /// <summary>
        /// Same setup as LoadConfig, but writes to the exact path given and uses a fixed repository
        /// name when none is supplied.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        public void LoadConfig2(string logFullname, string logRepository = null, string defaultLevel = "OFF")
        {
            _isLoaded = false;
            _repository = null;
            if (logRepository == null)
            {
                logRepository = "QuatavikLog";
            }
            try
            {
                if (logRepository == null)
                {
                    // load default log4net configuration 
                    _log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), "Log4net.Default");
                    _isLoaded = true;
                    return;
                }
                RollingFileAppender fileAppender = new RollingFileAppender();
                fileAppender.AppendToFile = false;
                fileAppender.MaxFileSize = 5 * 1024 * 1024;// 5MB
                fileAppender.Encoding = Encoding.UTF8;
                fileAppender.MaxSizeRollBackups = 3;
                fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
                // The path is used as given; unlike LoadConfig, no user name or suffix is added.
                fileAppender.File = logFullname;
                fileAppender.Layout = new PatternLayout("%date [%thread] %-5level - %message%newline");
                fileAppender.ImmediateFlush = true;
                fileAppender.ActivateOptions();

                var logRep = LogManager.CreateRepository(logRepository);
                ApplyLogLevel(logRep, defaultLevel);
                _repository = logRep;
                _defaultLevel = defaultLevel;
                BasicConfigurator.Configure(logRep, fileAppender);
                _log = LogManager.GetLogger(logRepository, "Logger");

                AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
                _isLoaded = true;
            }
            catch (Exception)
            {
                _isLoaded = false;
            }
        }

        /// <summary>
        /// Re-reads the level override and applies it to the repository that the last load
        /// created, so a level changed in the registry takes effect without a restart. Nothing
        /// happens before a load.
        /// </summary>
        public void RefreshLogLevel()
        {
            if (_isLoaded && _repository != null)
            {
                ApplyLogLevel(_repository, _defaultLevel);
            }
        }

        /// <summary>
        /// Sets the repository's threshold from the registry override or defaultLevel.
        /// </summary>
        private static void ApplyLogLevel(ILoggerRepository logRep, string defaultLevel)
        {
            // The default stands unless the registry supplies a string value.
            var levelString = defaultLevel;

            try
            {
                // Machine-wide override under HKEY_LOCAL_MACHINE; a missing key, a non-string
                // value such as a DWORD, or an access error all leave the default in place.
                var regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Evritra\quatavik");
                if (regKey != null)
                {
                    string value = regKey.GetValue("logLevel") as string;
                    if (value != null)
                    {
                        levelString = value;
                    }
                    regKey.Close();
                }
            }
            catch (Exception)
            {
            }

            // Matching is exact and case-sensitive, so "Debug" or any unknown text falls to ERROR;
            // a default of "OFF" with a registry value "INFO" yields an Info threshold.
            switch (levelString)
            {
                case "DEBUG": logRep.Threshold = Level.Debug; break;
                case "ERROR": logRep.Threshold = Level.Error; break;
                case "FATAL": logRep.Threshold = Level.Fatal; break;
                case "WARN": logRep.Threshold = Level.Warn; break;
                case "INFO": logRep.Threshold = Level.Info; break;
                case "OFF": logRep.Threshold = Level.Off; break;
                default: logRep.Threshold = Level.Error; break;
            }
        }

        /// <summary>
        /// Runs for unhandled exceptions in the current domain once a load has subscribed it; the
        /// entry goes through Fatal and its usual checks.
        /// </summary>
        private void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            // The whole exception goes in as the argument: its type, message and call stack.
            _sInstance.Fatal("App", "UnhandledExceptionHandler", "Applicaton crash!!! {0}", e);
        }

        private string GetLogPath(string appName, string folder)
        {
            try
            {
                // Builds LocalApplicationData\Evritra\appName\folder and creates the whole chain
                // if missing; a null appName or an IO or permission error lands in the catch and
                // yields an empty string.
                string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", appName, folder);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                return path;
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }


        /// <summary>
        /// Bypasses log4net entirely, with no loaded check, level or formatting, so it works before
        /// any load.
        /// </summary>
        public void OutputParamString(string message)
        {
            OutputDebugString(message);
        }
    }
}
