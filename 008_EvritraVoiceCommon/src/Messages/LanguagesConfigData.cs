using System;
using System.Collections.Generic;

namespace Evritra.Voice.Common
{
    [Serializable]
    public class LanguagesConfigItem
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string NativeName { get; set; }
    }

    /// <summary>
    /// One translation service offered by the engine: a source and a target language.
    /// </summary>
    public class TransServiceItem
    {
        public string srcLang { get; set; }
        public string dstlang { get; set; }
        public string description { get; set; }
    }

    /// <summary>
    /// The languages the speech engine supports.
    /// </summary>
    public class LanguagesConfigData
    {
        public List<LanguagesConfigItem> FromLanguages { get; set; }
        public List<LanguagesConfigItem> ToLanguages { get; set; }
        public List<TransServiceItem> TransServices { get; set; }
    }
}
