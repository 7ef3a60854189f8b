// Stand-in for the OEM audio driver's microphone beamforming control, which can't be had: it only
// keeps the mode last set, as a driver without the hardware behind it would. The real driver
// reports the mode the microphone array is in.
namespace VendorAudio
{
    public static class MicBeamforming
    {
        private static readonly object _sLock = new object();
        private static uint? _mode;

        /// <summary>
        /// The mode last set, or null before any set.
        /// </summary>
        public static uint? GetMode()
        {
            lock (_sLock)
            {
                return _mode;
            }
        }

        public static bool SetMode(uint mode)
        {
            lock (_sLock)
            {
                _mode = mode;
            }
            return true;
        }
    }
}
