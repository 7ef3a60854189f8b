namespace Evritra.Voice.VoiceViewModel.Model.NoteEditor
{
    /// <summary>
    /// The note open in the note editor: a saved transcript and, where the session kept one, its
    /// recording.
    /// </summary>
    public class NoteDetail
    {
        public string TextName { get; set; }

        public string TextPath { get; set; }

        public string AudioPath { get; set; }

        /// <summary>
        /// There is a recording to play.
        /// </summary>
        public bool IsSupportAudio { get; set; }

        /// <summary>
        /// There is a recording but no transcript.
        /// </summary>
        public bool IsOnlyAudio { get; set; }
    }
}
