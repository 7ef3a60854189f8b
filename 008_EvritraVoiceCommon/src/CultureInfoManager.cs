using System.Globalization;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// TODO(008): the product's UI culture (setting "Language").
    /// </summary>
    public static class CultureInfoManager
    {
        public static CultureInfo CurrentUICulture { get { return CultureInfo.CurrentUICulture; } }
    }
}
