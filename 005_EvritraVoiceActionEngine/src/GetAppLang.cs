/*
 * Picks a CultureInfo for the user interface. It prefers the Office 16.0 UI language from the
 * current user's registry, falls back to the OS UI language, and finally uses en-US.
 * GetOffice16Language calls GetOSLanguage for the fallback, and each step logs what it found or
 * why it gave up.
 */
using System;
using Microsoft.Win32;
using System.Globalization;
using Evritra.Voice.Common;

namespace Evritra.Voice.ActionEngine
{
    public class GetAppLang
    {
        private static readonly string className = $"{nameof(GetAppLang)}";

        public static CultureInfo GetOffice16Language()
        {
            Logger.Instance.Info(className, "GetOffice16Language", "entry");

            CultureInfo officeCultureInfo = null;

            // Opened read-only under HKEY_CURRENT_USER; a null key means the subkey is absent,
            // which is logged as an error before falling back.
            var officeLanguageTagRegistryKey =
                Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\16.0\Common\LanguageResources");
            if (officeLanguageTagRegistryKey != null)
            {
                // A missing UILanguageTag value is treated as normal and logged at Info level, not
                // as an error.
                var officeLanguageTagRegistryValue = officeLanguageTagRegistryKey.GetValue("UILanguageTag");

                if (officeLanguageTagRegistryValue != null)
                {
                    // The value can be stored in two forms: a DWORD holds a numeric locale
                    // identifier, for example 1033 for en-US, and a string holds a culture name
                    // such as "fr-FR". Any other kind is logged and ignored.
                    var officeLanguageValueKind = officeLanguageTagRegistryKey.GetValueKind("UILanguageTag");
                    if (officeLanguageValueKind == RegistryValueKind.DWord)
                    {
                        // A boxed DWORD unboxes as int, so this cast yields a value; null here
                        // means the stored object was not an int.
                        var officeLanguageCode = officeLanguageTagRegistryValue as int?;
                        if (officeLanguageCode.HasValue)
                        {
                            officeCultureInfo = new CultureInfo(officeLanguageCode.Value);
                        }
                        else
                        {
                            string errorDescription = "Error getting language code: could not convert to int";
                            Logger.Instance.Error(className, "GetOffice16Language", errorDescription);
                        }
                    }
                    else if (officeLanguageValueKind == RegistryValueKind.String)
                    {
                        var officeLanguageTag = officeLanguageTagRegistryValue as string;
                        if (officeLanguageTag != null)
                        {
                            officeCultureInfo = new CultureInfo(officeLanguageTag);
                        }
                        else
                        {
                            string errorDescription = "Error getting language code: could not convert to int";
                            Logger.Instance.Error(className, "GetOffice16Language", errorDescription);
                        }
                    }
                    else
                    {
                        string errorDescription =
                            $"Error getting language code: unexpected value kind: {officeLanguageValueKind}";
                        Logger.Instance.Error(className, "GetOffice16Language", errorDescription);
                    }
                }
                else
                {
                    Logger.Instance.Info(className, "GetOffice16Language", "No registry value for language code. This is okay.");
                }

                // Releases the registry handle after reading, whichever branch ran.
                officeLanguageTagRegistryKey.Close();
            }
            else
            {
                string errorDescription = "Error getting language code: could not open subkey. Is Office 16.0 installed?";
                Logger.Instance.Error(className, "GetOffice16Language", errorDescription);
            }

            // Falls back whenever the Office value was absent, unreadable or of an unexpected
            // kind.
            if (officeCultureInfo == null)
            {
                officeCultureInfo = GetOSLanguage();
            }

            if (officeCultureInfo == null)
            {
                officeCultureInfo = new CultureInfo("en-US");
                Logger.Instance.Info(className, "GetOffice16Language", "Final fallback to en-US...");
            }

            return officeCultureInfo;
        }

        public static CultureInfo GetOSLanguage()
        {
            Logger.Instance.Debug(className, "GetOSLanguage", "Entry");

            CultureInfo osUiLanguage = null;
            try
            {
                // The native call returns the user's default UI language ID, which is cast to int
                // and used as a culture identifier. If the culture constructor rejects that ID,
                // the exception is caught and logged at Debug level.
                osUiLanguage = new CultureInfo((int)Native.GetUserDefaultUILanguage());
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(className, "GetOSLanguage", "Error getting default OS UI Language: " + ex.Message);
            }

            // osUiLanguage is still null only when the try threw, so any failure ends in en-US and
            // this method never returns null.
            if (osUiLanguage == null)
            {
                osUiLanguage = new CultureInfo("en-US");
                Logger.Instance.Debug(className, "GetOSLanguage", "Final fallback to en-US...");
            }

            return osUiLanguage;
        }
    }
}
