/*
 * Plays a note's recording with a WPF MediaPlayer and reports progress through a 200 ms
 * DispatcherTimer. Setting Source stops playback and then opens the file, or closes the player
 * when the path is empty or missing. PlayDuration seeks and plays. When it starts from a stopped
 * state, it also switches the button glyph, starts the timer and raises AudioPlayStarted. Each
 * tick updates the position text, then either raises AudioPlayProgressChanged or, once the end
 * position is reached, pauses. StopAudio is the one place that pauses, stops the timer and raises
 * AudioPlayEnded, whether it is called by the button, the end of the media, the end position or
 * unloading.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Evritra.Voice.Common;

namespace Evritra.Voice.AIMeetingManager.Controls
{
    /// <summary>
    /// Plays the recording of a note (Source, a WAV path) and reports the position while it plays,
    /// so the editor can highlight the paragraph being spoken.
    /// </summary>
    public partial class AudioPlayer : UserControl
    {
        private const string ClassName = "AudioPlayer";
        private const string PlayGlyph = "\uE768";
        private const string PauseGlyph = "\uE769";

        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(AudioPlayer), new PropertyMetadata(null, OnSourceChanged));

        private readonly MediaPlayer _player = new MediaPlayer();
        /// <summary>
        /// The tick period sets how exactly playback stops at an end position. With an end of 5.0 s
        /// and ticks at 4.9 s and 5.1 s, playback stops at 5.1 s, up to about 200 ms late.
        /// </summary>
        private readonly DispatcherTimer _progressTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        /// <summary>
        /// Null means play to the end of the recording; each PlayDuration call replaces it.
        /// </summary>
        private TimeSpan? _endPosition;

        public event EventHandler AudioPlayStarted;
        public event EventHandler AudioPlayEnded;
        public event EventHandler<TimeSpan> AudioPlayProgressChanged;

        public AudioPlayer()
        {
            InitializeComponent();
            _player.MediaEnded += (sender, e) => StopAudio();
            _progressTimer.Tick += ProgressTimer_Tick;
        }

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Plays from start (the beginning when null) until end (the end of the recording when
        /// null).
        /// </summary>
        public void PlayDuration(TimeSpan? start, TimeSpan? end)
        {
            Logger.Instance.Info(ClassName, "PlayDuration", "Begin, start={0}, end={1}", start, end);
            // Checked on every call, so a file removed after Source was set is not played.
            if (string.IsNullOrEmpty(Source) || !File.Exists(Source))
            {
                Logger.Instance.Info(ClassName, "PlayDuration", "End, no recording");
                return;
            }
            // A call made while already playing replaces the range and seeks. IsPlaying is still
            // true, so no second started event is raised.
            _endPosition = end;
            _player.Position = start ?? TimeSpan.Zero;
            _player.Play();
            if (!IsPlaying)
            {
                IsPlaying = true;
                PlayBtn.Content = PauseGlyph;
                _progressTimer.Start();
                AudioPlayStarted?.Invoke(this, EventArgs.Empty);
            }
            Logger.Instance.Info(ClassName, "PlayDuration", "End");
        }

        public void PlayFromPosition(TimeSpan? position)
        {
            PlayDuration(position, null);
        }

        /// <summary>
        /// Pauses at the current position; the play button goes on from there.
        /// </summary>
        public void StopAudio()
        {
            if (!IsPlaying)
            {
                return;
            }
            Logger.Instance.Info(ClassName, "StopAudio", "Begin");
            _player.Pause();
            _progressTimer.Stop();
            IsPlaying = false;
            PlayBtn.Content = PlayGlyph;
            AudioPlayEnded?.Invoke(this, EventArgs.Empty);
            Logger.Instance.Info(ClassName, "StopAudio", "End");
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AudioPlayer player = (AudioPlayer)d;
            player.StopAudio();
            string path = e.NewValue as string;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                player._player.Open(new Uri(path, UriKind.Absolute));
            }
            else
            {
                player._player.Close();
            }
            // Resets the shown position to 00:00:00 for the new source.
            player.PositionTBK.Text = TimeSpan.Zero.ToString(@"hh\:mm\:ss");
        }

        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan position = _player.Position;
            PositionTBK.Text = position.ToString(@"hh\:mm\:ss");
            // Tested before the progress event, so the tick that reaches the end reports no
            // progress.
            if (_endPosition.HasValue && position >= _endPosition.Value)
            {
                StopAudio();
                return;
            }
            AudioPlayProgressChanged?.Invoke(this, position);
        }

        private void PlayBtn_Click(object sender, RoutedEventArgs e)
        {
            if (IsPlaying)
            {
                StopAudio();
            }
            else
            {
                // Resumes from where StopAudio paused, with no end limit.
                PlayFromPosition(_player.Position);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            StopAudio();
            // Closing releases the opened media when the control leaves the tree.
            _player.Close();
        }
    }
}
