/*
 * A WPF window that shows audio playback and is kept as one shared instance, created on the first
 * GetInstance call that passes data. The private constructor loads the XAML, hooks the voice-panel
 * size event so it is forwarded to LeHomeManager, and starts GetFileDuration in the background.
 * GetFileDuration polls BgPlayer until audio info with a positive length appears, then sets the
 * seek slider range and the total-time label on the UI thread. The length is also kept in static
 * fields that the other members can read. OnSourceInitialized turns off maximizing once the native
 * window exists.
 */
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using static Evritra.Voice.LeHomePresenter.Lib.ViewLib;
using Evritra.Voice.LeHomePresenter.Player;
using Evritra.Voice.LeHomePresenter.Service;
using static Evritra.Voice.LeHomePresenter.Service.NavigationService;
using Evritra.Voice.LeHomePresenter.XUI;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Evritra.Voice.LeHomePresenter.Template
{
    /// <summary>
    /// AudioPlayer1.xaml 的交互逻辑
    /// </summary>
    public partial class AudioPlayer1 : Window
    {
        /// <summary>
        /// dataModel
        /// </summary>
        public class DataModel : IDataModel
        {
            public string type { get; set; }
            public string backGroundUrl { get; set; }
            public string iconUrl { get; set; }
            public string imgUrl { get; set; }
            public string title { get; set; }
            public string memo { get; set; }
            public string audioUrl { get; set; }
       
            //首次启动此页面的方式（new/old）
            public string launchMode { get; set; }
            //模板token（一个模板对应一个token）
            public string templateToken { get; set; }
            /*打开播放列表按钮的token*/
            public string btnPlayList_token { get; set; }
            /// <summary>
            /// Holds whether the playlist button is shown and is read together with
            /// btnPlayList_token.
            /// </summary>
            public bool btnPlayList_isShown { get; set; }
            //play behaviro(play_immediately/not_play_immediately)
            public string playBehavior { get; set; }
            //文件时长
            public string fileDuration { get; set; }
            //audio Id
            public string audioId { get; set; }
            //播放模式
            //单曲循环（只循环播放当前音频），随机播放，循环播放，顺序播放（播放完最后一曲即停止）
            public string playMode { get; set; }
   
            //历史提醒项数量
            public int tipCount { get; set; }
            //tip当前选择的index
            public int tipIndex { get; set; }
            //语音query(长度tipCount)
            public string[] query { get; set; }
            //tip文本(长度tipCount)
            public string[] tipTitle { get; set; }
            //直接呈现给用户的文本
            public string tipText { get; set; }
            //历史提示项的ID(长度tipCount)
            public string[] queryId { get; set; }
        }
        #region 静态实例

        private static readonly string ClassName = typeof(AudioPlayer1).Name;
        private static readonly string TAG = nameof(AudioPlayer1);
        /// <summary>
        /// The single shared window, written only inside GetInstance under _sLock and never reset
        /// in the shown code.
        /// </summary>
        private static AudioPlayer1 Instance;

        //需要暂停
        private static bool SliderValueChangedByPlaying = false;
        /// <summary>
        /// Guards creation of Instance so two threads cannot build two windows.
        /// </summary>
        private static readonly object _sLock = new object();

        //一个模板instance对应一个token,反之，一个token仅对应一个instance(不关闭）
        private string TemplateToken;
        //打开播放列表按钮的token
        private string btnPlayListToken = null;
        //btnPlayList是否可见,默认为false
        private bool btnPlayListToken_isShown = false;
        

        //use to restore default after close
        public static string previous_audioId = "-1";
        private static CombinedData cDataCache;

        public static event EnterPage EEnterPage;
        public static event LeavePage ELeavePage;
        public static event RenderFinished ERenderFinished;

        private bool isDraging = false;
        /// <summary>
        /// Returns the shared window, creating it with cData only on the first call that passes
        /// data. Later calls return the same window whatever cData they pass, so the data given to
        /// a later call does not rebuild it.
        /// </summary>
        public static AudioPlayer1 GetInstance(CombinedData cData)
        {

            // With null data nothing is created, so the result is null until some call has passed
            // real data.
            if (cData == null)
            {
                return AudioPlayer1.Instance;
            }

            if (AudioPlayer1.Instance == null)
            {
                lock (AudioPlayer1._sLock)
                {
                    // Checked again inside the lock because another thread may have created the
                    // window between the outer check and taking the lock.
                    if (AudioPlayer1.Instance == null)
                    {
                        AudioPlayer1.Instance = new AudioPlayer1(cData);
                    }
                }
            }
            return AudioPlayer1.Instance;
        }

        public delegate void EnterPage(object vcninfo, object bean, Type pageType);
        public delegate void LeavePage(object vcninfo, object bean, Type pageType);
   
        Windows.UI.Input.GestureRecognizer gr = new Windows.UI.Input.GestureRecognizer();

        DataModel dm = new DataModel();
        #endregion
        #region 标志位
        /// <summary>
        /// Starts as PlayMode.LOOP and is static, so every use of this class sees the same mode.
        /// </summary>
        private static string playMode = PlayMode.LOOP;
        
        /**
         *  播放状态
         */
        private Player.PLAYER_STATE playerState;
        /// <summary>
        /// Total length in seconds, written by GetFileDuration and shared statically. It stays 0
        /// until BgPlayer reports audio info.
        /// </summary>
        private static double FileDuration;
        private static TimeSpan FileDurationTimeSpan;

        #endregion

        #region 触摸检测器
        private int noTouchDetectCount;
   
        #endregion
        #region 锁
        private object myLocker;

        #endregion

        #region 定时器
        /// <summary>
        /// 屏幕触摸检测定时器
        /// </summary>
        private DispatcherTimer touchDetectTimer;
        #endregion
        #region UI Elements
        private Button ReturnButton;
        private static Border maskBorderCopy;
        #endregion
        #region 初始化函数

        /// <summary>
        /// Private so that windows are only built through GetInstance.
        /// </summary>
        private AudioPlayer1(CombinedData cData)
        {
            this.InitializeComponent();
            this.Loaded += AudioPlayer1_Loaded;

            // Runs without being awaited, so the constructor returns before the length is known
            // and the slider is filled in up to about ten seconds later.
            GetFileDuration();

            // Removing the handler before adding it keeps this instance from being subscribed
            // twice.
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated += LeHomeManager_ELVAClientWindowSizeUpdated;
        }

        /// <summary>
        /// Passes each panel size and status update straight on to LeHomeManager.
        /// </summary>
        private void LeHomeManager_ELVAClientWindowSizeUpdated(Evritra.Voice.DataModels.UI.VoicePanelWindowStatusData voicePanelStatus)
        {
            LeHomeManager.Instance.UpdateWindowParams(voicePanelStatus);
        }

        private void AudioPlayer1_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private async void GetFileDuration()
        {
            double totalDuration = 0;
            // Makes at most 100 tries, 100 ms apart, so polling gives up after about 10 seconds.
            for (int i = 0; i < 100; i++)
            {
                await Task.Delay(100);
                // Audio info can still be null while the background player is loading, so that try
                // is skipped.
                if ((BgPlayer.Instance != null) && (BgPlayer.Instance.GetAudioInfo() != null))
                {
                    FileDurationTimeSpan = BgPlayer.Instance.GetAudioInfo().time;
                    // Invoke blocks until the UI update has run, so totalDuration is set before
                    // the check below reads it.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        sliderSeek.Minimum = 0;
                        totalDuration = FileDurationTimeSpan.TotalSeconds;
                        sliderSeek.Maximum = totalDuration;
                        FileDuration = totalDuration;
                        // Uses only the Minutes and Seconds parts, so 3 min 7 s shows as "03:07"
                        // and a 1 h 2 min 5 s file shows as "02:05".
                        totalSongTime.Text = FileDurationTimeSpan.Minutes.ToString("00") + ":" + FileDurationTimeSpan.Seconds.ToString("00");
                    });
                    // A zero length means the audio info was not ready yet, so polling goes on.
                    if (totalDuration > 0)
                    {
                        break;
                    }
                }
            }
        }

        private async void NavigationService_EAudioPlayer1DataUpdated()
        {

        }

        private void SliderSeek_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private enum ClickAction
        {
            UpdateUI,
            SendCommand
        }

        private enum PlayIcon
        {
            Play,
            Pause
        }

        private enum PlayIconAction
        {
            Execute,
            OnlyChangeUI,
            Both
        }

        private enum TemplateUIChangeEvent
        {
            EnterTemplate,
            DataUpdate
        }


        private void TipButton_Click(object sender, RoutedEventArgs e)
        {
        }
        private void LoopMode_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Play_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
        }
        private void List_Click(object sender, RoutedEventArgs e)
        {
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The base call runs first so the window handle exists before maximizing is changed.
            base.OnSourceInitialized(e);
            WindowHelper.DisableMaximize(this, false);
        }
        #endregion
    }
}
