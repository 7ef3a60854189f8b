/*
 * Coordinates ducking between four players registered through IMsgInterrupt: audio, video, tone
 * and text-to-speech. Wake-up, TTS and tone each set their own bit in BitAudioBreak when they
 * begin and clear it when they end. The audio and video players leave the interrupt state only
 * when no bit is set, so when several sources overlap the volume returns only after the last one
 * finishes. This class also owns the user volume: SetVolume applies it to BgPlayer, saves it
 * through LeLocal and notifies listeners, and Init restores the saved value once at startup. All
 * four Reg methods must be called before any begin or end call, because those calls dereference
 * the players without checks.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Lib;

namespace Evritra.Voice.LeHomePresenter.Player
{
    public class PlayerMgr
    {
        private static readonly string TAG = typeof(PlayerMgr).Name;
        private static readonly string VOLUME_KEY   = "PlayerVolume";

        /// <summary>
        /// One bit per interrupt source so the sources can overlap: wake is 1, TTS is 2 and tone is
        /// 4.
        /// </summary>
        private static readonly byte BIT_WAKE = 0x01;
        private static readonly byte BIT_TTS  = 0x02;
        private static readonly byte BIT_TONE = 0x04;
        
        public delegate void VolumeChanged(double vol);
        public event VolumeChanged EVolumeChanged;
        private static PlayerMgr mInstance = null;
        private IMsgInterrupt mAudioPlayer;
        private IMsgInterrupt mTonePlayer;
        private IMsgInterrupt mTTSPlayer;
        private IMsgInterrupt mVideoPlayer;
        /// <summary>
        /// Bits of the interrupt sources that are still active; zero means nothing is interrupting.
        /// </summary>
        private byte BitAudioBreak = 0;

        /// <summary>
        /// Static, so Init runs at most once per process even if more instances are created.
        /// </summary>
        private static bool Initialized = false;

        public static PlayerMgr Instance
        {
            get
            {
                lock (TAG)
                {
                    if (mInstance == null)
                    {
                        mInstance = new PlayerMgr();
                    }
                }
                return mInstance;
            }
        }
        public PlayerMgr()
        {
        }
        #region 打断管理和声音管理功能
        /// <summary>
        /// Wake-up interrupts all four players, including TTS and tone.
        /// </summary>
        public void WakeupBegin()
        {
            BitAudioBreak |= BIT_WAKE;
            Logger.Instance.Info(TAG, "OnInterruptIn by WakeupBegin :" + BitAudioBreak);
            mAudioPlayer.OnInterruptIn();
            mVideoPlayer.OnInterruptIn();
            mTTSPlayer.OnInterruptIn();
            mTonePlayer.OnInterruptIn();
        }

        public void WakeupEnd()
        {
            // ~BIT_WAKE is an int, so the cast back to byte is needed. For example, with wake and
            // TTS both active (3), clearing wake leaves 2, and audio and video stay interrupted
            // until TTSPlayEnd clears bit 2.
            BitAudioBreak &= (byte)(~BIT_WAKE);
            Logger.Instance.Info(TAG, "OnInterruptOut by WakeupEnd:" + BitAudioBreak);
            // Only audio and video are released here; no method in this class sends OnInterruptOut
            // to the TTS or tone player.
            if (BitAudioBreak == 0)
            {
                mAudioPlayer.OnInterruptOut();
                mVideoPlayer.OnInterruptOut();
            }
        }

        /// <summary>
        /// TTS interrupts audio, video and the tone player, but not itself.
        /// </summary>
        public void TTSPlayBegin()
        {
            BitAudioBreak |= BIT_TTS;
            Logger.Instance.Info(TAG, "OnInterruptIn by TTSPlayBegin :" + BitAudioBreak);
            mAudioPlayer.OnInterruptIn();
            mVideoPlayer.OnInterruptIn();
            mTonePlayer.OnInterruptIn();
        }

        public void TTSPlayEnd()
        {
            BitAudioBreak &= (byte)(~BIT_TTS);
            Logger.Instance.Info(TAG, "OnInterruptOut by TTSPlayEnd:" + BitAudioBreak);
            if (BitAudioBreak == 0)
            {
                mAudioPlayer.OnInterruptOut();
                mVideoPlayer.OnInterruptOut();
            }
        }

        /// <summary>
        /// Interrupts only the TTS player and leaves BitAudioBreak untouched, so no matching end
        /// call is needed.
        /// </summary>
        public void AbortTTSPlay()
        {
            Logger.Instance.Info(TAG, "AbortTTSPlay");
            mTTSPlayer.OnInterruptIn();
        }

        /// <summary>
        /// Tone interrupts audio, video and the TTS player, but not itself.
        /// </summary>
        public void TonePlayBegin()
        {
            BitAudioBreak |= BIT_TONE;
            Logger.Instance.Info(TAG, "OnInterruptIn by TonePlayBegin :" + BitAudioBreak);
            mAudioPlayer.OnInterruptIn();
            mVideoPlayer.OnInterruptIn();
            mTTSPlayer.OnInterruptIn();
        }

        public void TonePlayEnd()
        {
            BitAudioBreak &= (byte)(~BIT_TONE);
            Logger.Instance.Info(TAG, "OnInterruptOut by TonePlayEnd:" + BitAudioBreak);
            if (BitAudioBreak == 0)
            {
                mAudioPlayer.OnInterruptOut();
                mVideoPlayer.OnInterruptOut();
            }
        }

        /// <summary>
        /// Each Reg method replaces any earlier player. BgPlayer registers itself here during its
        /// own Init.
        /// </summary>
        public void RegAudioPlayer(IMsgInterrupt audio)
        {
            mAudioPlayer = audio;
        }

        public void RegVideoPlayer(IMsgInterrupt video)
        {
            mVideoPlayer = video;
        }

        public void RegTonePlayer(IMsgInterrupt tone)
        {
            mTonePlayer = tone;
        }

        public void RegTTSPlayer(IMsgInterrupt tts)
        {
            mTTSPlayer = tts;
        }

        public void SetVolume(double volume)
        {
            // Uses the same 0.0 to 1.0 inclusive range as BgPlayer.SetVolume. A valid value is
            // applied, saved and then announced, and an out-of-range value does none of these.
            if (volume >= 0.0 && volume <= 1.0)
            {
                BgPlayer.Instance.SetVolume(volume);
                SetLocalVolume(volume);
                EVolumeChanged?.Invoke(volume);
            }
            else
            {
                Logger.Instance.Error(TAG, "SetVolume parame error !");
            }
        }

        /// <summary>
        /// Reads the saved value rather than the player.
        /// </summary>
        public double GetVolume()
        {
            return GetLocalVolume();
        }

        public void SetMute(bool mute)
        {
            Logger.Instance.Info(TAG, "SetMute");
            BgPlayer.Instance.SetMute(mute);
        }
        #endregion

        public void Init()
        {
            if (Initialized)
            {
                return;
            }
            Initialized = true;
            Logger.Instance.Info(TAG, "Init Start... ");
            // BgPlayer must be initialized before its volume is set, because SetVolume writes to
            // the MediaPlayer that BgPlayer.Init creates.
            BgPlayer.Instance.Init();
            double vol = GetLocalVolume();
            BgPlayer.Instance.SetVolume(vol);
        }

        private double GetLocalVolume()
        {
            if (LeLocal.Get(VOLUME_KEY) == null) {
                return 1.0;
            }
            // The unboxing cast works because LeLocal returns the Settings value for this key as a
            // boxed double.
            return (double)LeLocal.Get(VOLUME_KEY);
        }
        private void SetLocalVolume(double volume)
        {
            LeLocal.Set(VOLUME_KEY, volume);
        }

        /// <summary>
        /// These private handlers map events to the begin and end calls: a trigger word begins
        /// wake-up and the end of the stream ends it, stream playback starts and ends TTS, and the
        /// tone player starts and ends tone.
        /// </summary>
        private void OnVoiceTriggerHandler(string word)
        {
            WakeupBegin();
        }

        private void OnStreamEndHandler()
        {
            WakeupEnd();
        }

        private void OnStreamPlayEnded()
        {
            TTSPlayEnd();
        }

        private void OnStreamPlayStarted()
        {
            TTSPlayBegin();
        }

        private void OnTonePlayerStarted()
        {
            TonePlayBegin();
        }

        private void OnTonePlayerEnded()
        {
            TonePlayEnd();
        }
    }
}
