namespace Evritra.Voice.LeHomePresenter.DataModels
{
    public static class Names
    {
  

        /// <summary>
        /// Template type strings compared against the card's type field; the values are
        /// case-sensitive and must match what the service sends.
        /// </summary>
        public static class LeHomeTmpType
        {
            /// <summary>
            /// 单栏文本 
            /// </summary>
            public const string Body1 = "Body1";

            /// <summary>
            /// 列表列两栏
            /// </summary>
            public const string List2 = "List2";

            /// <summary>
            /// 列表列三栏
            /// </summary>
            public const string List3 = "List3";


            /// <summary>
            /// 列表列五栏
            /// </summary>
            public const string List5 = "List5";


        
            /// <summary>
            /// html5 
            /// </summary>
            public const string H5 = "H5";

            /// <summary>
            /// Dialog
            /// </summary>
            public const string Dialog = "Dialog";
            /// <summary>
            /// AudioPlayer1
            /// </summary>
            public const string AudioPlayer1 = "AudioPlayer1";
            /// <summary>
            /// AudioPlayer2
            /// </summary>
            public const string AudioPlayer2 = "AudioPlayer2";
        }
    }
}
