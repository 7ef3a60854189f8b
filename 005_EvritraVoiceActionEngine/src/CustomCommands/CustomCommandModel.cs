/*
 * Data shapes for custom voice commands that Newtonsoft.Json reads and writes: a shortcut record
 * with explicit lowercase JSON names, and a command holding its invocation names and a list of
 * actions.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evritra.Voice.ActionEngine.CustomCommands
{
    public class VSIShortcutsData
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("invocationName")]
        public string[] InvocationName { get; set; }
    }

    public class CustomCommandData
    {
        /// <summary>
        /// A bare JsonProperty keeps the C# property name as the JSON key, so these keys stay
        /// PascalCase, unlike the lowercase ones above.
        /// </summary>
        [JsonProperty]
        public List<string> InvocationNames { get; set; }

        [JsonProperty]
        public string Id { get; set; }

        [JsonProperty]
        public List<CustomCommandActionData> Actions { get; set; }
    }

    public class CustomCommandActionData
    {
        [JsonProperty]
        public string Type { get; set; }

        [JsonProperty]
        public string Argument { get; set; }

        [JsonProperty]
        public string SubType { get; set; }

        /// <summary>
        /// This has no JsonProperty attribute, but Newtonsoft still handles public properties by
        /// default; when the JSON omits it, the initializer leaves it true.
        /// </summary>
        public bool IsTrusted { get; set; } = true;
    }
}
