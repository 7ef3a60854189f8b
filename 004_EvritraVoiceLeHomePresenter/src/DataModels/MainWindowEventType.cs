/*
 * Main window event kinds; CloseClient is the only value, numbered 0.
 */
namespace Evritra.Voice.LeHomePresenter.DataModels
{
    public enum MainWindowEventType
    {
        /// <summary>
        /// 关闭电脑管家端
        /// </summary>
        CloseClient
    }
}
