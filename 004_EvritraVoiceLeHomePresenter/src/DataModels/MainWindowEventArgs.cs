/*
 * Event arguments carrying a MainWindowEventType and an untyped Args object for extra data.
 */
using Evritra.Voice.DataModels;
using System;

namespace Evritra.Voice.LeHomePresenter.DataModels
{
    public class MainWindowEventArgs : EventArgs
    {
        public MainWindowEventType Type { get; set; }
        public object Args { get; set; }
    }
}
