// Stand-in for the HID headset of the voice client (Evritra.Voice.VoiceEngine.Device): no headset
// is attached, so no button event is ever raised.
using System;

namespace Evritra.Voice.VoiceEngine.Device
{
    public enum HidEventType
    {
        DEVICE
    }

    public class MeetingDeviceController
    {
        private static readonly MeetingDeviceController _sInstance = new MeetingDeviceController();

        public static MeetingDeviceController Instance
        {
            get { return _sInstance; }
        }

        /// <summary>
        /// A headset event and its value (DEVICE 254 is the headset key).
        /// </summary>
        public event Action<HidEventType, int> HidEvent;

        public void Initial()
        {
        }
    }
}
