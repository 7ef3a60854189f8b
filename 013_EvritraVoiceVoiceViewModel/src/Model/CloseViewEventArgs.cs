/*
 * Carries the view to close, the view it came from, the sender and one numeric value.
 */
using Evritra.Voice.VoiceViewModel.Model;

namespace Evritra.Voice.VoiceViewModel.Model
{
    public class CloseViewEventArgs
    {
        public ViewType CloseView { get; set; }

        public ViewType FromView { get; set; }

        public object Sender { get; set; }

        public double Data { get; set; }
    }
}
