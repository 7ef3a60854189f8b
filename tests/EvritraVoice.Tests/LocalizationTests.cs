/*
 * Checks that the generated resource classes for the main display, the language list and OOBE
 * return their English text, and that Main's static Culture steers lookup, with fr-FR falling back
 * to the neutral table.
 */
using System.Globalization;
using Xunit;
using Main = Evritra.Voice.Localization.PresenterDisplay.StringResources;
using LanguageList = Evritra.Voice.Localization.PresenterDisplay.LanguageList.StringResources;
using OOBE = Evritra.Voice.Localization.PresenterDisplay.OOBE.StringResources;

namespace EvritraVoice.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void EachDesignerReadsItsEmbeddedEnglishTextUnderTheCultureSet()
        {
            Main.Culture = CultureInfo.InvariantCulture;
            Assert.Equal("Maximize", Main.MaxSizeWindow);
            Assert.Equal(" Hr", Main.HourStr);
            // ServiceExpiredReminder is a format string, and its placeholder is filled with 5
            // here.
            Assert.Equal("Your next renewal time will be 5.", string.Format(Main.ServiceExpiredReminder, 5));
            Assert.Equal("English (United States)", LanguageList.en_US);
            Assert.Equal("Japanese", OOBE.Language_Japanese);

            // The lookup follows Culture: a culture without its own table falls back to the neutral English one.
            Main.Culture = new CultureInfo("fr-FR");
            Assert.Equal("Maximize", Main.MaxSizeWindow);
            Assert.Equal("Maximize", Main.ResourceManager.GetString("MaxSizeWindow", Main.Culture));
            // Culture is static, so it is reset to keep other tests on the default lookup.
            Main.Culture = null;
        }
    }
}
