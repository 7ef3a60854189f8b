using Evritra.Voice.Common;
using System;
using System.Threading.Tasks;

namespace Evritra.Voice.ActionEngine
{
    partial class BluetoothChangedNotifier
    {
        /// <summary>
        /// Follows the state of the first Bluetooth radio; false when radio access is denied or
        /// there is no Bluetooth radio. The radio is looked up on the thread pool and waited for,
        /// so a caller on a UI thread does not block its own continuation.
        /// </summary>
        public override bool Register()
        {
            try
            {
                if (IsRegistered)
                {
                    return true;
                }

                _radio = Task.Run(() => GetBluetoothRadio()).GetAwaiter().GetResult();
                if (_radio != null)
                {
                    _radio.StateChanged += OnStateChanged;
                    IsRegistered = true;
                    return true;
                }
                Logger.Instance.Warn(ClassName, "Register", "No Bluetooth radio available");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "Register", "Exception={0}", ex.Message);
            }

            IsRegistered = false;
            return false;
        }

        public override void Unregister()
        {
            try
            {
                if (!IsRegistered)
                {
                    return;
                }

                if (_radio != null)
                {
                    _radio.StateChanged -= OnStateChanged;
                }
                IsRegistered = false;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "Unregister", "Exception={0}", ex.Message);
            }
        }
    }
}
