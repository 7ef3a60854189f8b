using System.Collections.Generic;
using System.Linq;
using Evritra.Voice.Common;

namespace Evritra.Voice.VoiceViewModel.Model.Translator
{
    /// <summary>
    /// A translation the speech service offers, from Source to Target, as the translator window's
    /// language selector lists it.
    /// </summary>
    public class TranslateLanguagePair
    {
        public LanguagesConfigItem Source { get; set; }

        public LanguagesConfigItem Target { get; set; }

        /// <summary>
        /// The target language's name, shown under the selector.
        /// </summary>
        public string TargetDescription
        {
            get { return Target?.Name; }
        }

        public override string ToString()
        {
            return Source?.Name + " → " + Target?.Name;
        }

        /// <summary>
        /// The service's translations whose two languages are both in the supported lists, in the
        /// service's order; none when the service lists none.
        /// </summary>
        public static List<TranslateLanguagePair> FromServices(IEnumerable<TransServiceItem> services, IEnumerable<LanguagesConfigItem> sources, IEnumerable<LanguagesConfigItem> targets)
        {
            var pairs = new List<TranslateLanguagePair>();
            foreach (TransServiceItem service in services ?? Enumerable.Empty<TransServiceItem>())
            {
                LanguagesConfigItem source = sources?.FirstOrDefault(l => l.ID == service.srcLang);
                LanguagesConfigItem target = targets?.FirstOrDefault(l => l.ID == service.dstlang);
                if (source != null && target != null)
                {
                    pairs.Add(new TranslateLanguagePair { Source = source, Target = target });
                }
            }
            return pairs;
        }
    }
}
