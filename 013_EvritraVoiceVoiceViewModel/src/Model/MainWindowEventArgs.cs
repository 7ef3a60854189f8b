/*
 * Event arguments that pair a MainWindowEventType with an untyped Args payload.
 */
using System;

namespace Evritra.Voice.VoiceViewModel.Model
{
    public class MainWindowEventArgs : EventArgs 
    {
        public MainWindowEventType Type { get; set; }

        public object Args { get; set; }
    }
}
