using System.Runtime.Serialization;

namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// 字体颜色
    /// </summary>
    [DataContract]
    public enum E_SubtileFontColor
    {
        /// <summary>
        /// 银灰
        /// </summary>
        [EnumMember]
        SilverGray,

        /// <summary>
        /// 绿色
        /// </summary>
        [EnumMember]
        Green, 

        /// <summary>
        /// 天蓝
        /// </summary>
        [EnumMember]
        BlueSky,

        /// <summary>
        /// 红色
        /// </summary>
        [EnumMember]
        Red,

        /// <summary>
        /// 粉色
        /// </summary>
        [EnumMember]
        Pink,

        /// <summary>
        /// 黄色
        /// </summary>
        [EnumMember]
        Yellow
    }
}
