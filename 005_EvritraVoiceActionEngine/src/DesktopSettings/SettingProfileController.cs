/*
 * Keeps a named set of desktop setting profiles, seeds it with localized defaults and stores it as
 * JSON in the settings profiles file. It also captures or reapplies the machine's volume,
 * brightness, speaker, microphone, beamforming, camera privacy, night light and power mode.
 * Initialize must run first: it creates the dictionary, adds the defaults without saving, then
 * replaces them with the file's contents when the file loads. AddProfile writes the whole
 * dictionary back to disk unless told not to. Each SettingProfile pairs an apply flag with a
 * nullable value per setting: Create fills the values from the current system state, and
 * RestoreSettings applies only the settings whose flag is set and whose value is present.
 */
using Evritra.Voice.Common;
using Evritra.Voice.Localization.Skills;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public class SettingProfileController
    {
        private const String className = "SettingProfileController";

        private static SettingProfileController? _instance;
        /// <summary>
        /// Single shared controller, created on the first read of Instance; creating it loads
        /// nothing, so Initialize is what fills the profiles.
        /// </summary>
        public static SettingProfileController Instance
        {
            get
            {
                if (_instance == null) {

                    _instance = new SettingProfileController();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Keyed by profile name, so adding a name that already exists replaces its profile. It
        /// stays null until Initialize runs, so AddProfile must not be called before that.
        /// </summary>
        public Dictionary<String, SettingProfile> ProfileList {  get; protected set; }

        public String Language { get; private set; }

        public void Initialize(string language)
        {
            Language = language;

            // Start from the default profiles, so that a missing file leaves the defaults.
            ProfileList = new Dictionary<String, SettingProfile>();
            CreateDefaultProfiles();

            // When the file loads, LoadProfileList swaps in a new dictionary. When the file is
            // empty, or reading or parsing throws, the defaults built above stay in place.
            if (File.Exists(Paths.SettingsProfilesFilename))
            {
                LoadProfileList();
            }
            else
            {
                Logger.Instance.Info(className, "Initialize", $"{Paths.SettingsProfilesFilename} does not exist...");
            }

        }

        public void AddProfile(SettingProfile profile, String profileName, Boolean save = true)
        {
            // A null name is logged and ignored; nothing is stored or saved.
            if (profileName == null) {
                Logger.Instance.Error(className, nameof(AddProfile), "Setting profile name is null. How did this happen?");
                return;
            }

            ProfileList[profileName] = profile;

            // Each save rewrites the entire file from the whole dictionary, so defaults added with
            // save false are also written out the next time any profile is saved with save true.
            if (save) {
                SaveProfileList();
            }
        }

        // Setting Profile storage
        private void SaveProfileList()
        {
            // Errors from serializing or writing are logged and swallowed. A caller of AddProfile
            // gets no sign that the save failed, and the in-memory dictionary still holds the new
            // profile.
            try {
                var fileContents = JsonConvert.SerializeObject(ProfileList);

                File.WriteAllText(Paths.SettingsProfilesFilename, fileContents);
            }
            catch (Exception e) {
                Logger.Instance.Error(className, nameof(SaveProfileList), $"Exception while saving profiles {e.Message}");
            }
        }
        private void LoadProfileList()
        {
            try {
                var fileContents = File.ReadAllText(Paths.SettingsProfilesFilename);
                // An empty file is treated like a missing one: a warning is logged and the
                // defaults stay.
                if(string.IsNullOrEmpty(fileContents))
                {
                    Logger.Instance.Warn(className, nameof(LoadProfileList), "Setting Profile file cameback empty");
                    return;
                }
                // The deserialized dictionary replaces ProfileList entirely. The stored names and
                // values win over the defaults added in Initialize.
                ProfileList = JsonConvert.DeserializeObject<Dictionary<String,SettingProfile>>(fileContents);
            }
            catch (Exception e) {
                Logger.Instance.Error(className, nameof(LoadProfileList), $"Exception while loading profiles {e.Message}");
            }
        }

        /// <summary>
        /// Builds the two built-in profiles, named from localized display strings, so their keys
        /// depend on the current localization. Each is added with save false, so building them
        /// never touches the file. A false ...Set flag means RestoreSettings leaves that setting
        /// alone whatever its value. For example, the reading profile sets brightness to 80, turns
        /// the speaker on, enables night light and picks battery saver, but leaves volume,
        /// microphone, beamforming and camera privacy untouched.
        /// </summary>
        private void CreateDefaultProfiles() {
            {
                String? profileName = DisplayStrings.SettingProfile_DefaultNameReading;

                if (profileName != null) {

                    SettingProfile profile = new SettingProfile() {
                        VolumeSet = false,
                        VolumeValue = 0,

                        BrightnessSet = true,
                        BrightnessValue = 80,

                        SpeakerOnOffSet = true,
                        SpeakerOnOffValue = false,

                        MicrophoneOnOffSet = false,
                        MicrophoneOnOffValue = false,

                        MicrophoneBeamformingSet = false,
                        MicrophoneBeamformingValue = BeamformingController.BeamformingMode.Normal,

                        CameraPrivacySet = false,
                        CameraPrivacyValue = false,

                        EyecareModeSet = true,
                        EyecareModeValue = true,

                        PowerModeSet = true,
                        PowerModeValue = PerformanceMode.BatterySaver
                    };

                    AddProfile(profile, profileName, false);
                }
            }


            {
                // The video call profile sets volume to 60, turns speaker and microphone on, and
                // turns camera privacy and night light off, while brightness, beamforming and
                // power mode are left as they are.
                String? profileName = DisplayStrings.SettingProfile_DefaultNameVideoCall;

                if (profileName != null) {

                    SettingProfile profile = new SettingProfile() {
                        VolumeSet = true,
                        VolumeValue = 60,

                        BrightnessSet = false,
                        BrightnessValue = 100,

                        SpeakerOnOffSet = true,
                        SpeakerOnOffValue = true,

                        MicrophoneOnOffSet = true,
                        MicrophoneOnOffValue = true,

                        MicrophoneBeamformingSet = false,
                        MicrophoneBeamformingValue = BeamformingController.BeamformingMode.Normal,

                        CameraPrivacySet = true,
                        CameraPrivacyValue = false,

                        EyecareModeSet = true,
                        EyecareModeValue = false,

                        PowerModeSet = false,
                        PowerModeValue = PerformanceMode.BatterySaver
                    };

                    AddProfile(profile, profileName, false);
                } else {
                    Logger.Instance.Error(className, nameof(CreateDefaultProfiles), $"Somehow failed to get name for video call default profile");
                }



            }

        }

    }


    // Class which holds no more than a set of values which should represent the various settings we can control
    public class SettingProfile
    {
        /// <summary>
        /// Each setting is a pair: the ...Set flag says whether RestoreSettings should apply it,
        /// and the nullable ...Value holds what to apply. A null value is skipped even when the
        /// flag is true.
        /// </summary>
        public Boolean VolumeSet { get; set; }
        public Int32? VolumeValue { get; set; }

        public Boolean BrightnessSet { get; set; }
        public Byte? BrightnessValue { get; set; }

        public Boolean SpeakerOnOffSet { get; set; }
        public Boolean? SpeakerOnOffValue { get; set; }

        public Boolean MicrophoneOnOffSet { get; set; }
        public Boolean? MicrophoneOnOffValue { get; set; }

        public Boolean MicrophoneBeamformingSet { get; set; }
        public BeamformingController.BeamformingMode? MicrophoneBeamformingValue { get; set; }

        public Boolean CameraPrivacySet { get; set; }
        public Boolean? CameraPrivacyValue { get; set; }

        public Boolean EyecareModeSet { get; set; }
        public Boolean? EyecareModeValue { get; set; }

        public Boolean PowerModeSet { get; set; }
        public PerformanceMode? PowerModeValue {get; set; }


        /// <summary>
        /// The default flags apply volume, brightness, speaker, camera privacy, night light and
        /// power mode, but not microphone on/off or beamforming. A profile from Create therefore
        /// does not change those two on restore unless its flags are changed.
        /// </summary>
        public SettingProfile()
        {
            VolumeSet = true;
            BrightnessSet = true;
            SpeakerOnOffSet = true;

            MicrophoneOnOffSet = false;
            MicrophoneBeamformingSet = false;
            CameraPrivacySet = true;
            EyecareModeSet = true;

            PowerModeSet = true;
        }

        /// <summary>
        /// Returns a snapshot of the current system state, carrying the default apply flags set by
        /// the constructor.
        /// </summary>
        public static SettingProfile Create()
        {
            SettingProfile p = new SettingProfile();
            p.ReadCurrentValues();

            return p;
        }

        private void ReadCurrentValues()
        {
            VolumeValue = AudioDevices.GetPlaybackDeviceVolume();

            BrightnessValue = ScreenSettings.GetBrightness();

            SpeakerOnOffValue = AudioDevices.GetPlaybackDeviceOn();

            MicrophoneOnOffValue = AudioDevices.GetMicrophoneOn();

            MicrophoneBeamformingValue = BeamformingController.GetMicBeamforming();

            CameraPrivacyValue = CameraPrivacy.GetCameraPrivacyStatus();

            // No current night light state is read, so a snapshot keeps EyecareModeValue null, and
            // RestoreSettings skips night light for it even though EyecareModeSet is true.
            EyecareModeValue = null;

            // read the desktop mode
            PowerModeValue = WindowsPowerModeController.Instance.GetPowerManagementMode();

        }

        /// <summary>
        /// Applies the settings one at a time in the fixed order below; each call is made only when
        /// its flag is set and its value is not null.
        /// </summary>
        public void RestoreSettings()
        {
            if (VolumeValue != null && VolumeSet) {
                AudioDevices.SetPlaybackDeviceVolume((Int32)VolumeValue);
            }

            if (BrightnessValue != null && BrightnessSet) {
                ScreenSettings.SetBrightness((Byte)BrightnessValue);
            }

            if (SpeakerOnOffValue != null && SpeakerOnOffSet) {
                // SpeakerOnOffValue means "on" while the call takes a mute flag, so the value is
                // negated: true gives SetPlaybackDeviceMute(false), which leaves the speaker
                // unmuted.
                AudioDevices.SetPlaybackDeviceMute(!(Boolean) SpeakerOnOffValue);
            }

            if (MicrophoneOnOffValue != null && MicrophoneOnOffSet) {
                AudioDevices.MicrophoneToggle((Boolean) MicrophoneOnOffValue);
            }

            if (MicrophoneBeamformingValue != null && MicrophoneBeamformingSet) {
                BeamformingController.TrySetMicBeamforming((BeamformingController.BeamformingMode)MicrophoneBeamformingValue);
            }

            if (CameraPrivacyValue != null && CameraPrivacySet) {
                CameraPrivacy.SetCameraPrivacy((Boolean)CameraPrivacyValue);
            }

            if (EyecareModeValue != null && EyecareModeSet) {
                // This runs WindowsNightLight.SetNightLight, which opens the Settings app and
                // blocks while waiting for it; its result is discarded here.
                WindowsNightLight.SetNightLight((Boolean)EyecareModeValue);
            }

            // Set the desktop mode
            if (PowerModeValue != null && PowerModeSet) {
                WindowsPowerModeController.Instance.SetPowerManagementMode((PerformanceMode) PowerModeValue);
            } 
        }
    }
}
