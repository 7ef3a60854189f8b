/*
 * Maps template playback events and template switches to calls on LeHomeManager through one shared
 * instance. Each playback method posts its own fixed numeric code with VSIPost_Helper. SetVcnInfo
 * instead sets an option value under the VCNINFO key.
 */
namespace Evritra.Voice.LeHomePresenter.XUI.UWP
{
    public class UWPFramework : XUIInterface
    {
        private static readonly string TAG = nameof(UWPFramework);
        private static UWPFramework mInstance = null;
        
        /// <summary>
        /// Created lazily on first access. The lock is taken on every read, so only one instance is
        /// ever created.
        /// </summary>
        public static UWPFramework Instance
        {
            get
            {
                lock (TAG)
                {
                    if (mInstance == null)
                    {
                        mInstance = new UWPFramework();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Template Event:AudioPlaybackStarted
        /// </summary>
        public void AudioPlaybackStarted()
        {
            // Each event method only posts its fixed code and passes no payload, so any extra data
            // has to be set as an option beforehand.
            LeHomeManager.Instance.VSIPost_Helper(3009);
        }

        /// <summary>
        /// Template Event:AudioPlaybackStopped
        /// </summary>
        public void AudioPlaybackStopped()
        {
            LeHomeManager.Instance.VSIPost_Helper(3012);
        }

        /// <summary>
        /// Template Event:AudioPlaybackFinished
        /// </summary>
        public void AudioPlaybackFinished()
        {
            LeHomeManager.Instance.VSIPost_Helper(3010);
        }

        /// <summary>
        /// Template Event:AudioPlaybackNearlyFinished
        /// </summary>
        public void AudioPlaybackNearlyFinished()
        {
            LeHomeManager.Instance.VSIPost_Helper(3011);
        }

        /// <summary>
        /// Template Event:AudioPlaybackFailed
        /// </summary>
        public void AudioPlaybackFailed()
        {
            LeHomeManager.Instance.VSIPost_Helper(3038);
        }


        /// <summary>
        /// Template Event: SetVcnInfo
        /// </summary>
        public void SetVcnInfo(string VcnInfo)
        {
            // Stores the value under the VCNINFO key as an option and posts no event.
            LeHomeManager.Instance.VSIOpt_Helper(OptDef.VCNINFO, VcnInfo);
        }


        /// <summary>
        /// Template Switch
        /// </summary>
        public void TemplateSwitch()
        {
            // Posts the switch code. XUIClient sets the from and to tokens before calling this.
            LeHomeManager.Instance.VSIPost_Helper(3057);
        }
    }
}
