namespace Evritra.Voice.LeHomePresenter.DataModels
{


    /// <summary>
    /// Reasons the command channel to the service went down.
    /// </summary>
    public enum ChannelDisconnectEventType
    {
        /// <summary>
        /// 命令通道服务端断开链接
        /// </summary>
        ServerDisconnect,

        /// <summary>
        /// 命令通道服务端未连接 
        /// </summary>
        ServerNotStarted,
    }
}
