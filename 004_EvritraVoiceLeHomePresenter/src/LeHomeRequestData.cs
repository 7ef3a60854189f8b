namespace Evritra.Voice.LeHomePresenter
{
    /// <summary>
    /// A card element (or the refresh button) chosen on a template.
    /// </summary>
    public class ElementSelectRequestData
    {
        public string TemplateToken { get; set; }
        public string ElementToken { get; set; }
    }

    /// <summary>
    /// A tip query chosen on a template; the service handles it as if it had been spoken.
    /// </summary>
    public class QueryElementSelectRequestData
    {
        public string TemplateToken { get; set; }
        public string Query { get; set; }
    }

    /// <summary>
    /// The card left and the card entered, reported when the shown template changes.
    /// </summary>
    public class SwitchTemplateRequestData
    {
        public string FromToken { get; set; }
        public string ToToken { get; set; }
    }

    /// <summary>
    /// Options for the speech engine; AudioPlayer.EventAudioPlayBack creates one and sets none.
    /// </summary>
    public class CuiOptionData
    {
    }
}
