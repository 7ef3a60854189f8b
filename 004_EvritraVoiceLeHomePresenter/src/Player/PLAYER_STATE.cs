namespace Evritra.Voice.LeHomePresenter.Player
{
    /// <summary>
    /// Player lifecycle states; NONE means the player is inactive, not failed. PAUSEED is spelled
    /// as declared, so any text matched against the member name must use that spelling.
    /// </summary>
    public enum PLAYER_STATE
    {
        NONE, // 播放器非active状态
        FAILED, // 播放失败
        PREPARE, // 准备中 
        PLAYING, // 正在播放
        PAUSEED, // 暂停
        ENDED, // 播放完成 
    }
}
