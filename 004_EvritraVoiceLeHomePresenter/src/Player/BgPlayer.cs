/*
 * Wraps one Windows MediaPlayer for background audio and turns its session events into
 * PLAYER_STATE, position and duration callbacks for listeners. Init must run before any other
 * member, because it creates the player, hooks its events and registers this instance with
 * PlayerMgr as the audio player. PlayAudio keeps the AudioInfo it is given, and the duration
 * handler writes the detected length back into that object. Volume has two layers: SetVolume
 * records the user level and applies it only while no interrupt is active, and the interrupt calls
 * switch to a fixed volume and back.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Evritra.Voice.Common;
using Windows.Media.Core;
using Windows.Media.Playback;

namespace Evritra.Voice.LeHomePresenter.Player
{
    public class BgPlayer : IMsgInterrupt
    {
        private static readonly string TAG = typeof(BgPlayer).Name;
        // Callback
        public delegate void PlayStateChanged(PLAYER_STATE state, TimeSpan time);
        /// <summary>
        /// Raised with PREPARE on a source change, PLAYING or PAUSEED only when the session state
        /// really changes, FAILED on media failure and ENDED at the end of the media; the TimeSpan
        /// is the session position at that moment.
        /// </summary>
        public event PlayStateChanged EStateChanged;
        
        public delegate void PositionChanged(TimeSpan time, uint percent);
        /// <summary>
        /// Raised at most once per whole-second change of position, together with the percent of
        /// the natural duration.
        /// </summary>
        public event PositionChanged EPositionChanged;

        public delegate void DurationChanged(TimeSpan time);
        public event DurationChanged EDurationChanged;
        
        // Private and Static members ...
        private static BgPlayer mInstance = null;
        /// <summary>
        /// Null until Init runs; every playback call dereferences it.
        /// </summary>
        private MediaPlayer mMediaPlayer;
        /// <summary>
        /// Whole-second position last reported, used to throttle EPositionChanged.
        /// </summary>
        private uint lastSecond = 0;
        /// <summary>
        /// Previous session state, so repeated Paused or Playing notifications do not raise
        /// EStateChanged twice.
        /// </summary>
        private MediaPlaybackState lastState = MediaPlaybackState.None;
        private AudioInfo mCurAudioInfo = null;
        private bool isInterrupt = false;
        private readonly double InterruptVolume; // 打断时固定的播放音量
        /// <summary>
        /// User-chosen level, restored when an interrupt ends; starts at full volume.
        /// </summary>
        private double mCurrentVolume = 1.0;

        /// <summary>
        /// Created once under a lock on first access; the constructor is public, so other instances
        /// can still be made directly.
        /// </summary>
        public static BgPlayer Instance
        {
            get
            {
                lock (TAG)
                {
                    if (mInstance == null)
                    {
                        mInstance = new BgPlayer();
                    }
                }
                return mInstance;
            }
        }

        public BgPlayer()
        {
        }

        /// <summary>
        /// A null info throws at the log line, and the Uri constructor throws on a null or
        /// malformed uri, so nothing is played in those cases.
        /// </summary>
        public void PlayAudio(AudioInfo info)
        {
            mCurAudioInfo = info;
            Logger.Instance.Info(TAG, "PlayAudio():" + mCurAudioInfo.uri);
            mMediaPlayer.Source = MediaSource.CreateFromUri(new Uri(mCurAudioInfo.uri));
            mMediaPlayer.Play();
        }

        public void Pause()
        {
            Logger.Instance.Info(TAG, "Pause");
            mMediaPlayer.Pause();
        }

        public void Play()
        {
            Logger.Instance.Info(TAG, "Play");
            mMediaPlayer.Play();
        }

        public PLAYER_STATE GetPlayState()
        {
            var state = mMediaPlayer.PlaybackSession.PlaybackState;
            // Opening and Buffering both map to PREPARE; None and any other state fall through to
            // NONE.
            if (state == MediaPlaybackState.Opening || state == MediaPlaybackState.Buffering)
            {
                return PLAYER_STATE.PREPARE;
            }
            else if(state == MediaPlaybackState.Playing)
            {
                return PLAYER_STATE.PLAYING;
            }
            else if(state == MediaPlaybackState.Paused)
            {
                return PLAYER_STATE.PAUSEED;
            }
            return PLAYER_STATE.NONE;
        }
        
        // 设置播放时间
        public void SetTime(double seconds)
        {
            Logger.Instance.Info(TAG, "SetTime:" + seconds);
            mMediaPlayer.PlaybackSession.Position = TimeSpan.FromSeconds(seconds);
        }

        // 进入打断状态
        public void OnInterruptIn()
        {
            Logger.Instance.Info(TAG, "OnInterruptIn");
            // mCurrentVolume is left untouched here so that OnInterruptOut can restore it.
            mMediaPlayer.Volume = InterruptVolume;
            isInterrupt = true;
        }
        // 退出打断状态
        public void OnInterruptOut()
        {
            Logger.Instance.Info(TAG, "OnInterruptOut");
            mMediaPlayer.Volume = mCurrentVolume;
            isInterrupt = false;
        }

        public void SetVolume(double volume)
        {
            Logger.Instance.Info(TAG, "SetVolume");
            // Accepts 0.0 to 1.0 inclusive; values outside this range are logged and change
            // neither the stored nor the applied volume.
            if (volume >= 0.0 && volume <= 1.0)
            {
                mCurrentVolume = volume;
                // During an interrupt only the stored level changes. For example, SetVolume(0.3)
                // while interrupted keeps the interrupt volume, and playback moves to 0.3 once
                // OnInterruptOut runs.
                if (isInterrupt == false)
                {
                    Logger.Instance.Info(TAG, "Volume=" + volume);
                    mMediaPlayer.Volume = volume;
                }
            }
            else
            {
                Logger.Instance.Error(TAG, "SetVolume parame error !");
            }
        }

        public void SetMute(bool mute)
        {
            mMediaPlayer.IsMuted = mute;
        }

        public AudioInfo GetAudioInfo()
        {
            return mCurAudioInfo;
        }

        public void Init()
        {
            Logger.Instance.Info(TAG, "Init Start... ");
            mMediaPlayer = new MediaPlayer();
            mMediaPlayer.MediaEnded += OnPlayerMediaEnded;
            mMediaPlayer.MediaFailed += OnPlayerMediaFailed;
            mMediaPlayer.SourceChanged += OnPlayerSourceChanged;
            mMediaPlayer.PlaybackSession.PositionChanged += OnPositionChanged;
            mMediaPlayer.PlaybackSession.NaturalDurationChanged += OnNaturalDurationChanged;
            mMediaPlayer.PlaybackSession.PlaybackStateChanged += OnPlaybackStateChanged;

            mMediaPlayer.IsMuted = false;

            // PlayerMgr later drives this player's OnInterruptIn and OnInterruptOut through
            // IMsgInterrupt.
            PlayerMgr.Instance.RegAudioPlayer(this);
            Logger.Instance.Info(TAG, "Init End ... ");
        }

        private void OnPositionChanged(MediaPlaybackSession sender, object args)
        {
            // Truncating to whole seconds makes the event fire once per second change: positions
            // 12.1 and 12.9 both give 12, so only the first is reported. A backward seek also
            // counts as a change.
            if ((uint)sender.Position.TotalSeconds != lastSecond)
            {
                // Percent is the position over the duration. For example, 45 s of 180 s gives 25.
                // While the duration is still zero the percent is reported as 0.
                double duration = sender.NaturalDuration.TotalSeconds;
                // The cast truncates rather than rounds, so 59.9 s of 120 s gives 49.
                uint percent = duration > 0 ? (uint)(sender.Position.TotalSeconds * 100 / duration) : 0;
                EPositionChanged?.Invoke(sender.Position, percent);
                lastSecond = (uint)sender.Position.TotalSeconds;
            }
        }

        private void OnNaturalDurationChanged(MediaPlaybackSession sender, object args)
        {
            Logger.Instance.Info(TAG, "OnNaturalDurationChanged : " + sender.NaturalDuration);
            EDurationChanged?.Invoke(sender.NaturalDuration);
            // Requires PlayAudio to have set mCurAudioInfo first; otherwise this line dereferences
            // null.
            mCurAudioInfo.time = sender.NaturalDuration;
        }

        private void OnPlaybackStateChanged(MediaPlaybackSession sender, object args)
        {
            Logger.Instance.Info(TAG, "OnPlaybackStateChanged : " + lastState + " -> " + sender.PlaybackState);
            // Only Paused and Playing are reported here; PREPARE comes only from the source-change
            // handler.
            switch (sender.PlaybackState)
            {
                case MediaPlaybackState.Paused:
                    {
                        if (lastState != sender.PlaybackState)
                        {
                            Logger.Instance.Info(TAG, "EStateChanged : " + PLAYER_STATE.PAUSEED);
                            EStateChanged?.Invoke(PLAYER_STATE.PAUSEED, sender.Position);
                        }
                        break;
                    }
                case MediaPlaybackState.Playing:
                    {
                        if (lastState != sender.PlaybackState)
                        {
                            Logger.Instance.Info(TAG, "EStateChanged : " + PLAYER_STATE.PLAYING);
                            EStateChanged?.Invoke(PLAYER_STATE.PLAYING, sender.Position);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Updated for every state, including the ones that are not reported, so the sequence
            // Paused, Buffering, Paused reports Paused a second time.
            lastState = sender.PlaybackState;
        }
        
        private void OnPlayerSourceChanged(MediaPlayer sender, object args)
        {
            Logger.Instance.Info(TAG, "MMediaPlayer_SourceChanged");
            EStateChanged?.Invoke(PLAYER_STATE.PREPARE, sender.PlaybackSession.Position);
        }

        private void OnPlayerMediaFailed(MediaPlayer sender, MediaPlayerFailedEventArgs args)
        {
            Logger.Instance.Info(TAG, "MMediaPlayer_MediaFailed");
            EStateChanged?.Invoke(PLAYER_STATE.FAILED, sender.PlaybackSession.Position);
        }

        private void OnPlayerMediaEnded(MediaPlayer sender, object args)
        {
            Logger.Instance.Info(TAG, "OnPlayerMediaEnded");
            EStateChanged?.Invoke(PLAYER_STATE.ENDED, sender.PlaybackSession.Position);
        }
    }

    /// <summary>
    /// Describes one track. uri is what PlayAudio plays, and time stays zero until the player
    /// reports the natural duration.
    /// </summary>
    public class AudioInfo
    {
        public string image { get; set; }

        public string title { get; set; }

        public string uri { get; set; }

        public TimeSpan time { get; set; }

        public AudioInfo(string image, string title, string uri)
        {
            this.image  = image;
            this.title  = title;
            this.uri    = uri;
            this.time   = TimeSpan.Zero;
        }
    }
}
