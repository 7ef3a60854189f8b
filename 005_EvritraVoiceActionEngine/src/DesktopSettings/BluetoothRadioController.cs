using System;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Radios;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public class BluetoothRadioController
    {
        private static BluetoothRadioController _sInstance;

        public static BluetoothRadioController Instance
        {
            // Lazily created on first access; the check and assignment are not locked, so
            // concurrent first calls can each create an instance.
            get { return _sInstance = _sInstance ?? new BluetoothRadioController(); }
        }

        /// <summary>
        /// Gets the Bluetooth device availability.
        /// </summary>
        /// <returns>returned true if available else false</returns>
        public async Task<bool> GetBluetoothCapability()
        {
            // Without radio access the radios are not listed and the result is false rather than
            // an exception.
            var hasRadioAccess = await CheckRadioAccess();
            if (hasRadioAccess)
            {
                var radios = await Radio.GetRadiosAsync();
                foreach (Radio radio in radios)
                {
                    // Only the first Bluetooth radio found is considered by every method here.
                    if (radio.Kind == RadioKind.Bluetooth)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the Bluetooth status.
        /// </summary>
        /// <returns>returned true if On else false</returns>
        public async Task<bool> GetBluetoothStatus()
        {
            // Unlike GetBluetoothCapability, this throws NotSupportedException when access is
            // denied or no Bluetooth radio exists, so callers must check capability first or catch
            // it.
            var hasRadioAccess = await CheckRadioAccess();
            if (!hasRadioAccess)
                throw new NotSupportedException();

            var radios = await Radio.GetRadiosAsync();
            foreach (Radio radio in radios)
            {
                if (radio.Kind == RadioKind.Bluetooth)
                {
                    // Any state other than On, including Disabled or Unknown, reports false.
                    if (radio.State == RadioState.On)
                        return true;
                    else
                        return false;
                }
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Checks the radio access.
        /// </summary>
        /// <returns>returns true if radio access is allowed else false</returns>
        public async Task<bool> CheckRadioAccess()
        {
            // Every public method here requests access again before acting; any status other than
            // Allowed counts as no access.
            RadioAccessStatus requestStatus = await Radio.RequestAccessAsync();
            switch (requestStatus)
            {
                case RadioAccessStatus.Allowed:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets the bluetooth status.
        /// </summary>
        /// <param name="status">if set to true turns bluetooth action ON else OFF</param>
        /// <returns>returns true if set bluetooth status action is success else false</returns>
        public async Task<bool> SetBluetoothStatus(bool status)
        {
            // Denied access, no Bluetooth radio and a refused state change all return false, so
            // the caller cannot tell them apart.
            var hasRadioAccess = await CheckRadioAccess();
            if (!hasRadioAccess)
                return false;

            var radios = await Radio.GetRadiosAsync();
            foreach (Radio radio in radios)
            {
                if (radio.Kind == RadioKind.Bluetooth)
                {
                    if (status)
                    {
                        // Success depends only on the access status returned; the radio's
                        // resulting state is not read back.
                        RadioAccessStatus accessStatus = await radio.SetStateAsync(RadioState.On);
                        return accessStatus == RadioAccessStatus.Allowed;
                    }
                    else
                    {
                        RadioAccessStatus accessStatus = await radio.SetStateAsync(RadioState.Off);
                        return accessStatus == RadioAccessStatus.Allowed;
                    }
                }
            }
            return false;
        }
    }
}
