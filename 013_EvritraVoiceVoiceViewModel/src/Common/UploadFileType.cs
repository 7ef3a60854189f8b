/*
 * Declares the upload file categories; Picture is the only member.
 */
namespace Evritra.Voice.VoiceViewModel.Common
{
    /// <summary>
    /// 文件分类，不同分类上报到不同的位置避免占用的源太多影响对端的处理。
    /// </summary>
    public enum UploadFileType
    {
        Picture
    }
}
