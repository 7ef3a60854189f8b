/*
 * Reports a template switch: it logs the two tokens, stores them as options, then posts the switch
 * event through UWPFramework.
 */
using Evritra.Voice.Common;

namespace Evritra.Voice.LeHomePresenter.XUI
{
    class XUIClient
    {
        private static readonly string TAG = nameof(XUIClient);
        private static XUIClient mInstance = null;

        /// <summary>
        /// Created lazily on first access under a lock, so only one instance exists.
        /// </summary>
        public static XUIClient Instance
        {
            get
            {
                lock (TAG)
                {
                    if (mInstance == null)
                    {
                        mInstance = new XUIClient();
                    }
                }
                return mInstance;
            }
        }

        public void EventTemplateSwitch(string fromToken, string toToken)
        {
            Logger.Instance.Info(TAG, "Swtich {0} -> {1}", fromToken, toToken);
            // Both tokens are stored before TemplateSwitch posts the event, so the event goes out
            // after the two options are set.
            LeHomeManager.Instance.VSIOpt_Helper(OptDef.FROM_TOKEN, fromToken);
            LeHomeManager.Instance.VSIOpt_Helper(OptDef.TO_TOKEN, toToken);
            UWP.UWPFramework.Instance.TemplateSwitch();
        }
    }
}
