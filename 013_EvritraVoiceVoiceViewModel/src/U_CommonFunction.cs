using System;

namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// Values are sent as the header's one-byte type field, so each must stay within 0 to 255.
    /// </summary>
    enum PackageType : int
    {
        //请求包
        Request = 0,

        //响应包
        Response = 1,

        //加密请求包
        RequestEncrypt = 2,

        //加密响应包
        ResponseEncrypt = 3,
    }

    /// <summary>
    /// Field order and widths define the header layout, so reordering or resizing them changes the
    /// packet format.
    /// </summary>
    struct ChannelPackageHeader
    {
        public byte flag;

        //包类型 0:请求包 1:响应包
        public byte type;

        //序列号
        public UInt16 serialnum;

        //包含内容的长度
        public Int32 contentLength;
    }
}
