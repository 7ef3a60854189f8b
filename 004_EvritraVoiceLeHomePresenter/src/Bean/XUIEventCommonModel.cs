namespace Evritra.Voice.LeHomePresenter.Bean
{
    /// <summary>
    /// Header通用类
    /// </summary>
    public class XUIEventHeader
    {
        /// <summary>
        /// 组件标识
        /// </summary>
        public string @namespace { get; set; }
        /// <summary>
        /// 事件名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 消息id
        /// </summary>
        public string messageId { get; set; }
        /// <summary>
        /// 会话id
        /// </summary>
        public string dialogRequestId { get; set; }
    }

    /// <summary>
    /// VCN结果类
    /// </summary>
    public class XUIVcnInfo
    {
        /// <summary>
        /// button列表
        /// </summary>
        public Button[] buttons { get; set; }
        /// <summary>
        /// item列表
        /// </summary>
        public Item[] items { get; set; }
        /// <summary>
        /// token标识
        /// </summary>
        public string templateToken { get; set; }

        /// <summary>
        /// A voice-addressable button on the current page, matched to its spoken name by
        /// elementToken.
        /// </summary>
        public class Button
        {
            /// <summary>
            /// 元素标识
            /// </summary>
            public string elementToken { get; set; }
            /// <summary>
            /// VCN名字
            /// </summary>
            public string name { get; set; }
        }

        /// <summary>
        /// A list entry the user can pick by voice, by name or by its number.
        /// </summary>
        public class Item
        {
            /// <summary>
            /// 元素标识
            /// </summary>
            public string elementToken { get; set; }
            /// <summary>
            /// VCN名字
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 下标
            /// </summary>
            public int number { get; set; }
        }
    }
}
