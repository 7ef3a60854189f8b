namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// Nothing in the shown code depends on these members' order.
    /// </summary>
    public enum ThemeType
    {
        Light,

        Dark,

        HighConstrast
    }

    /// <summary>
    /// Nothing in the shown code depends on these members' order.
    /// </summary>
    public enum FloatPointStatus
    {
        /// <summary>
        /// 界面启动会初始化为“待命”状态
        /// </summary>
        Standby,

        /// <summary>
        /// 接收到了switch_on信令，同时M-TRC的mic音量大于一定的值
        /// </summary>
        Listening,

        /// <summary>
        /// switch_off to processing
        /// </summary>
        Processing
    }

    /// <summary>
    /// None is the default value, so an unset payment type reads as None.
    /// </summary>
    public enum E_PaymentType
    {
        /// <summary>
        /// 未知 /本地数据 /错误
        /// </summary>
        None,

        Alipay,

        WeChat
    }
}
