/*
 * Turns audio start and stop directives into playback on the shared BgPlayer, and reports the
 * player's progress back as playback events. OnAudioStartPlayer either plays a unit at once or
 * parks it as the single backup unit. When the player raises ENDED, the backup is played; if there
 * is none, the class records that it is waiting, so the next enqueued item plays immediately. Init
 * subscribes to BgPlayer's position and state callbacks, and those callbacks become
 * EventAudioPlayBack calls. Each such call stores the current stream token and offset as options
 * and then notifies the UWP framework, so Init must run before playback starts.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI;
using Evritra.Voice.LeHomePresenter.Player;
using Evritra.Voice.LeHomePresenter.XUI;
using Evritra.Voice.LeHomePresenter.XUI.UWP;
using System;

namespace Evritra.Voice.LeHomePresenter.Directive
{
    public class AudioPlayer
    {
        private static readonly string TAG = "AudioPlayer";
        private static AudioPlayer mInstance;

        /// <summary>
        /// The instance is created on first access inside a lock on the TAG string, so every caller
        /// shares one instance and with it the current and backup units and the flags.
        /// </summary>
        public static AudioPlayer Instance
        {
            get
            {
                lock (TAG)
                {
                    if (mInstance == null)
                    {
                        mInstance = new AudioPlayer();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Keeps the dialog ID together with the start directive, so the stream token and song
        /// details stay available after playback begins.
        /// </summary>
        private class PlayUnit
        {
            public string dialogID { get; set; }
            public XUIAudioStartPlayer payLoad { get; set; }

            public PlayUnit(string dialogID, XUIAudioStartPlayer payLoad)
            {
                this.dialogID = dialogID;
                this.payLoad = payLoad;
            }
        }
        /// <summary>
        /// The unit currently handed to BgPlayer. GetCurToken reads its token, so events can only
        /// be reported once some unit has been played.
        /// </summary>
        private PlayUnit curPlayUnit;
        /// <summary>
        /// Holds at most one waiting unit; a later enqueue replaces it rather than forming a queue.
        /// </summary>
        private PlayUnit bakPlayUnit;
        /// <summary>
        /// Set once NEARLYFINISHED has been reported and cleared at PREPARE, so that event fires
        /// once per track.
        /// </summary>
        private bool isPostedNearly;
        /// <summary>
        /// Becomes true only after a track ends with no backup waiting, which lets the next ENQUEUE
        /// play at once instead of being parked; PlayCurPlayUnit clears it.
        /// </summary>
        private bool isWaittingNext;
        private uint lastPostOffsetMS;


        /// <summary>
        /// Each call attaches both handlers again, so DirMgr.Init runs this only once behind its
        /// Inited flag.
        /// </summary>
        public void Init()
        {
            Logger.Instance.Info(TAG, "Init Start... ");
            BgPlayer.Instance.EPositionChanged += OnBgPlayerPositionChanged;
            BgPlayer.Instance.EStateChanged += OnBgPlayerStateChanged;
            Logger.Instance.Info(TAG, "Init End ... ");
        }

        /// <summary>
        /// Example: while song A plays, ENQUEUE for B stores B as the backup and returns; a later
        /// REPLACE_ENQUEUED for C overwrites it with C, and C plays when A ends. Any other
        /// playBehavior, or an enqueue arriving after an ENDED found no backup, replaces the
        /// current unit, drops the backup and plays immediately.
        /// </summary>
        public void OnAudioStartPlayer(string dialogID, XUIAudioStartPlayer payload)
        {
            Logger.Instance.Info(TAG, "OnAudioStartPlayer ... ");
            if (payload == null)
            {
                return;
            }

            // string.Equals here is ordinal and case-sensitive, so a behavior such as "enqueue" in
            // lower case is treated as immediate play.
            if (string.Equals(payload.playBehavior, "ENQUEUE")
                || string.Equals(payload.playBehavior, "REPLACE_ENQUEUED"))
            {
                if (isWaittingNext == false)
                {
                    bakPlayUnit = new PlayUnit(dialogID, payload);
                    return;
                }
            }
            curPlayUnit = new PlayUnit(dialogID, payload);
            bakPlayUnit = null;
            PlayCurPlayUnit();
        }


        /// <summary>
        /// Only pauses the player; the STOPPED event, with its token and offset, comes from
        /// OnBgPlayerStateChanged when the player raises PAUSEED.
        /// </summary>
        public void OnAudioStopPlayer(string dialogID, XUIAudioStopPlayer payload)
        {
            Logger.Instance.Info(TAG, "AudioStopPlayer ... ");
            BgPlayer.Instance.Pause();
        }

        private void OnBgPlayerPositionChanged(TimeSpan time, uint percent)
        {
            // The first callback whose percent exceeds 70 (that is, 71 or more) reports
            // NEARLYFINISHED with the truncated offset.
            if (isPostedNearly == false && percent > 70u)
            {
                EventAudioPlayBack(EVENT_MSG.AUDIO_PLAYBACK_NEARLYFINISHED, GetOffsetMS(time), GetCurToken());
                isPostedNearly = true;
            }

            if ((GetOffsetMS(time) - lastPostOffsetMS) > 5000u)
            {
                EventAudioPlayBack(EVENT_MSG.AUDIO_PLAYBACK_REPORT, GetOffsetMS(time), GetCurToken());
            }
        }

        /// <summary>
        /// Maps player states to playback events; PREPARE only resets the per-track flags and
        /// reports nothing.
        /// </summary>
        private void OnBgPlayerStateChanged(PLAYER_STATE state, TimeSpan time)
        {
            switch (state)
            {
                case PLAYER_STATE.PREPARE:
                    isPostedNearly = false;
                    lastPostOffsetMS = 0;
                    break;
                case PLAYER_STATE.FAILED:
                    EventAudioPlayBack(EVENT_MSG.AUDIO_PLAYBACK_FAILED, GetOffsetMS(time), GetCurToken());
                    break;
                case PLAYER_STATE.PLAYING:
                    EventAudioPlayBack(EVENT_MSG.AUDIO_PLAYBACK_STARTED, GetOffsetMS(time), GetCurToken());
                    break;
                case PLAYER_STATE.PAUSEED:
                    EventAudioPlayBack(EVENT_MSG.AUDIO_PLAYBACK_STOPPED, GetOffsetMS(time), GetCurToken());
                    break;
                case PLAYER_STATE.ENDED:
                    // FINISHED is reported before the backup unit is swapped in, so the token sent
                    // belongs to the track that ended and not to the next one.
                    EventAudioPlayBack(EVENT_MSG.AUDIO_PLAYBACK_FINISHED, GetOffsetMS(time), GetCurToken());
                    // The template queue is launched on every end, whether or not a backup
                    // follows.
                    Template.Instance.LaunchAudioTemplateQueue();
                    if (bakPlayUnit != null)
                    {
                        curPlayUnit = bakPlayUnit;
                        bakPlayUnit = null;
                        PlayCurPlayUnit();
                    }
                    else
                    {
                        isWaittingNext = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes the token and then the offset as two separate options; the offset goes out as
        /// decimal text, e.g. 12000 becomes "12000".
        /// </summary>
        private void SetOpt_PlayController_TokenOffset(string token, uint offsetMS)
        {
            LeHomeManager.Instance.VSIOpt_Helper(OptDef.PLAYBACK_CONTROLLER_TOKEN, token);
            LeHomeManager.Instance.VSIOpt_Helper(OptDef.PLAYBACK_CONTROLLER_OFFSET, offsetMS.ToString());
        }


        /// <summary>
        /// Each of the five reportable messages logs, stores the token and offset, and only then
        /// calls the matching UWPFramework notifier, so the options are in place before the
        /// notification. REPORT is accepted and does nothing.
        /// </summary>
        public void EventAudioPlayBack(EVENT_MSG msg, uint offsetMS, string token)
        {
            CuiOptionData data = new CuiOptionData();

            switch (msg)
            {
                case EVENT_MSG.AUDIO_PLAYBACK_STARTED:
                    Logger.Instance.Info(TAG, "Event :AudioPlaybackStarted offset = {0}, token = {1}", offsetMS, token);
                    SetOpt_PlayController_TokenOffset(token, offsetMS);
                    UWPFramework.Instance.AudioPlaybackStarted();
                    break;
                case EVENT_MSG.AUDIO_PLAYBACK_FINISHED:
                    Logger.Instance.Info(TAG, "Event :AudioPlaybackFinished offset = {0}, token = {1}", offsetMS, token);
                    SetOpt_PlayController_TokenOffset(token, offsetMS);
                    UWPFramework.Instance.AudioPlaybackFinished();
                    break;
                case EVENT_MSG.AUDIO_PLAYBACK_NEARLYFINISHED:
                    Logger.Instance.Info(TAG, "Event :AudioPlaybackNearlyFinished offset = {0}, token = {1}", offsetMS, token);
                    SetOpt_PlayController_TokenOffset(token, offsetMS);
                    UWPFramework.Instance.AudioPlaybackNearlyFinished();
                    break;
                case EVENT_MSG.AUDIO_PLAYBACK_STOPPED:
                    Logger.Instance.Info(TAG, "Event :AudioPlaybackStopped offset = {0}, token = {1}", offsetMS, token);
                    SetOpt_PlayController_TokenOffset(token, offsetMS);
                    UWPFramework.Instance.AudioPlaybackStopped();
                    break;
                case EVENT_MSG.AUDIO_PLAYBACK_FAILED:
                    Logger.Instance.Info(TAG, "Event :AudioPlaybackFailed offset = {0}, token = {1}", offsetMS, token);
                    SetOpt_PlayController_TokenOffset(token, offsetMS);
                    UWPFramework.Instance.AudioPlaybackFailed();
                    break;
                case EVENT_MSG.AUDIO_PLAYBACK_REPORT:
                    break;
                default:
                    Logger.Instance.Error(TAG, "Unsupport Audio PlayBack Event :", msg);
                    break;
            }

        }

        //播放当前Uint

        private void PlayCurPlayUnit()
        {
            // Builds the display line as "song - artist" and hands the cover, the line and the
            // song URL to BgPlayer. The payload must carry audioItem.cpInfo.content; a null on
            // that path throws NullReferenceException.
            String infoLine = curPlayUnit.payLoad.audioItem.cpInfo.content.songName + " - " +
                    curPlayUnit.payLoad.audioItem.cpInfo.content.artistName;
            AudioInfo info = new AudioInfo(curPlayUnit.payLoad.audioItem.cpInfo.content.coverUrl,
                infoLine, curPlayUnit.payLoad.audioItem.cpInfo.content.songUrl);
            BgPlayer.Instance.PlayAudio(info);
            if (curPlayUnit.payLoad.audioItem.stream.offsetInMilliseconds > 0)
            {
                // The cast applies before the division, so this is integer division to whole
                // seconds: an offset of 65500 ms gives 65, and playback starts at 65 s rather than
                // 65.5 s.
                BgPlayer.Instance.SetTime((uint)curPlayUnit.payLoad.audioItem.stream.offsetInMilliseconds / 1000);
            }
            // Cleared here so that an ENQUEUE arriving while this unit plays is parked as the
            // backup.
            isWaittingNext = false;
        }

        private uint GetOffsetMS(TimeSpan time)
        {
            // Truncates to whole seconds before scaling: 12.7 s gives 12 and then 12000 ms, so
            // reported offsets are always multiples of 1000.
            return ((uint)time.TotalSeconds) * 1000;
        }

        private string GetCurToken()
        {
            // Requires that a unit has been played; before that, curPlayUnit is null.
            return curPlayUnit.payLoad.audioItem.stream.token;
        }
    }
}
