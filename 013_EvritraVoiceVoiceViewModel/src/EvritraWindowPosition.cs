namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// 控制窗口放置的位置
    /// 
    /// Ball代表球体的中心点
    /// 
    /// </summary>
    public enum EM_Placement
    {
        // 屏幕
        Screen,
        // 球的中心点
        Ball,
         // 球的右上角
        VoicePanel,
        // 屏幕的右下角
        BottomRightScreen,
        // 坐标
        Coord,
         // Owner 中间
        CenterOwner,
        // 屏幕的左上角
        LeftTop,
        // 屏幕中间
        Center,
        // 不指定
        None
    }

    /// <summary>
    /// 相对球的位置
    /// </summary>
    public enum PositionRelativeToBall
    {
        /// <summary>
        /// Nothing in the shown code depends on these members' order.
        /// </summary>
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft
    }
}
