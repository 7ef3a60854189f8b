using System;
using System.Globalization;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// The product's UI culture: the language chosen in the setting "Language" (e.g. "en" or
    /// "zh-CN", taken as its specific culture), or Windows' UI culture while none is set or the
    /// name is unknown.
    /// </summary>
    public static class CultureInfoManager
    {
        private static readonly string ClassName = "CultureInfoManager";

        public static CultureInfo CurrentUICulture
        {
            get
            {
                string language = ClientConfigManager.Instance.Read("setting", "Language");
                if (!string.IsNullOrWhiteSpace(language))
                {
                    try
                    {
                        CultureInfo culture = CultureInfo.CreateSpecificCulture(language.Trim());
                        if (!string.IsNullOrEmpty(culture.Name))
                        {
                            return culture;
                        }
                    }
                    catch (CultureNotFoundException ex)
                    {
                        Logger.Instance.Warn(ClassName, "CurrentUICulture", "Language={0}, {1}", language, ex.Message);
                    }
                }
                return CultureInfo.CurrentUICulture;
            }
        }
    }
}
