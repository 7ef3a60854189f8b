using System;
using System.Windows.Markup;
using Evritra.Voice.Localization.PresenterDisplay;

namespace Evritra.Voice.Localization
{
    /// <summary>
    /// {l:Lang Key} in XAML: the localized string of Key from StringResources, in the culture
    /// StringResources.Culture sets; the key itself when the table has no such string.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class LangExtension : MarkupExtension
    {
        public string Key { get; set; }

        public LangExtension()
        {
        }

        public LangExtension(string key)
        {
            Key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            string key = Key?.Trim();
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            return StringResources.ResourceManager.GetString(key, StringResources.Culture) ?? key;
        }
    }
}
