/*
 * Gives callers one lazily created helper that passes app lookups by name or alias to the
 * AppCataloger singleton. Any exception from that call is logged as an error and turned into a
 * false result.
 */
using System;
using Evritra.Voice.Common;
using Evritra.Voice.ActionEngine.WindowManagement;

namespace Evritra.Voice.ActionEngine
{
    public class AppCatalogerHelper
    {
        private static AppCatalogerHelper _sInstance;
        private static readonly string ClassName = typeof(AppCatalogerHelper).Name;
        private static readonly object _sLock = new object();

        private AppCatalogerHelper()
        {

        }

        public static AppCatalogerHelper Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each building an
                // instance.
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new AppCatalogerHelper();
                        }
                    }
                }

                return _sInstance;
            }
        }

        public bool GetAppInfoFromNameOrAlias(string appOrAliasName, string appType, out string appName, out AppLaunchParams appInfo)
        {
            // Out parameters must be assigned before the try, because the catch path reaches the
            // final return without the inner call having completed.
            appName = null;
            appInfo = null;
            try
            {
                return AppCataloger.Instance.GetAppInfoFromNameOrAlias(appOrAliasName, appType, out appName, out appInfo);
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetAppInfoFromNameOrAlias", $"Exception={ex.Message}");
            }

            return false;
        }


    }
}
