/*
 * Event data for play events, carrying an optional playback position that may be null.
 */
using System;

namespace Evritra.Voice.VoiceViewModel.ViewModel.TranscribeMain
{
    public class PlayEventArgs : EventArgs
    {
        public TimeSpan? PlayPosition { get; set; }

        public PlayEventArgs(TimeSpan? position)
        {
            PlayPosition = position;
        }
    }
}
