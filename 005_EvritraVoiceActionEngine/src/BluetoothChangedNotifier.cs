/*
 * Finds the machine's Bluetooth radio and reports its state changes as the "bluetooth" system
 * property through the shared SystemPropertyChangedEvent.
 */
using Evritra.Voice.ActionEngine.DesktopSettings;
using System;
using System.Threading.Tasks;
using Windows.Devices.Radios;
using Evritra.Voice.Common;

namespace Evritra.Voice.ActionEngine
{
    partial class BluetoothChangedNotifier : SystemPropertyChangedNotifier
    {
        private static readonly string ClassName = "BluetoothChangedNotifier";

        public override string PropertyName => $"BluetoothRadioOnOff";

        private Radio _radio;

        async Task<Radio> GetBluetoothRadio()
        { 
            // Returns null without listing radios when radio access is not granted, so callers
            // must handle a missing radio.
            if (!await BluetoothRadioController.Instance.CheckRadioAccess())  return null;

            var radios = await Radio.GetRadiosAsync();
            // Returns the first radio of kind Bluetooth, or null when none is present.
            foreach (Radio _radio in radios)
            {
                if (_radio.Kind == RadioKind.Bluetooth)
                {
                    return _radio;
                }
            }
            return null;
        }

        void OnStateChanged(Radio sender, object args)
        {
            // The RadioState is sent as its integer value, so listeners receive a number rather
            // than the enum.
            global::Evritra.Voice.Common.SystemPropertyChangedRiser.SystemPropertyChangedEvent?.Invoke("bluetooth", (int)sender.State);
        }

    }   
}
