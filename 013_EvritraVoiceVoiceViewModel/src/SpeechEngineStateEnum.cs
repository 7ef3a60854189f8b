using System.Runtime.Serialization;

namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// Data contract members are serialized by name, so renaming one breaks data exchanged with
    /// other parties.
    /// </summary>
    [DataContract]
    public enum SpeechEngineStateEnum
    {
        /// <summary>
        /// None is the default value, so an unset engine state reads as None.
        /// </summary>
        [EnumMember]
        None,

        /// <summary>
        /// 开始启动
        /// </summary>
        [EnumMember]
        Begining,

        /// <summary>
        /// 已启动
        /// </summary>
        [EnumMember]
        Started,

        /// <summary>
        /// 停止中
        /// </summary>
        [EnumMember]
        Stopping,

        /// <summary>
        /// 识别中
        /// </summary>
        [EnumMember]
        Analysing,

        /// <summary>
        /// 就绪状态，但不表示可以工作，例如麦克风未连接
        /// </summary>
        [EnumMember]
        Ready,
    }
}
