using Newtonsoft.Json;

namespace Evritra.Voice.VoiceViewModel.ViewModel.common
{
    /// <summary>
    /// One balance entry of a service ("balList"), in seconds: paid and free.
    /// </summary>
    public class BalInformation
    {
        [JsonProperty(PropertyName = "balValue")]
        public int BalValue { get; set; }

        [JsonProperty(PropertyName = "freeBalValue")]
        public int FreeBalValue { get; set; }
    }

    /// <summary>
    /// The kind of plan a service balance is used under.
    /// </summary>
    public enum SetMealType
    {
        None
    }
}
