using Evritra.Voice.Common;
using Evritra.Voice.Localization.PresenterDisplay;
using Evritra.Voice.VoiceViewModel.Model;
using System.Collections.Generic;

namespace Evritra.Voice.VoiceViewModel.ViewModel.common
{
    /// <summary>
    /// The account balance the translation features draw on, and the way to buy more. No account
    /// reply is read, so the balance stays empty (nothing paid).
    /// </summary>
    public class BalanceManager
    {
        private const string ClassName = "BalanceManager";
        private static readonly BalanceManager _sInstance = new BalanceManager();

        public static BalanceManager Instance
        {
            get { return _sInstance; }
        }

        private BalanceManager()
        {
            CurrentAccount = new BalanceServiceInfo { BalInfos = new List<BalInformation>() };
        }

        public BalanceServiceInfo CurrentAccount { get; private set; }

        /// <summary>
        /// Tells the user the balance is used up and offers the purchase; fromView is the mode the
        /// prompt is shown for (subtitle or voice).
        /// </summary>
        public void PromptForNoBalance(ViewType fromView)
        {
            Logger.Instance.Info(ClassName, "PromptForNoBalance", "Begin, fromView={0}", fromView);
            bool? buy = ViewModelManager.Instance.ShowMessageDialogEvent?.Invoke(new ChangeViewEventArgs
            {
                FromView = fromView,
                ToView = ViewType.StoreProduct,
                Title = StringResources.ContextMenu_Title,
                MainMessage = StringResources.Setting_PurchaseTranslateBalance,
                YesBtn_Text = StringResources.Dialog_BuyNow,
                NoBtn_Text = StringResources.Dialog_BuyNowCancel
            });
            if (buy == true)
            {
                StartPurchase();
            }
            Logger.Instance.Info(ClassName, "PromptForNoBalance", "End");
        }

        /// <summary>
        /// Opens the store view, where the add-ons are bought.
        /// </summary>
        public void StartPurchase()
        {
            Logger.Instance.Info(ClassName, "StartPurchase", "Begin");
            ViewModelManager.Instance.ShowStoreProduct();
            Logger.Instance.Info(ClassName, "StartPurchase", "End");
        }
    }
}
