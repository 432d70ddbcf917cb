/*
 * A media player control with play, pause and stop, a seekable progress bar, and a full-screen
 * mode in a separate window. The OnPlay, OnPause and OnStop flags are published through
 * INotifyPropertyChanged for bindings. A one-second timer copies the player position into Progress
 * while playing. PlayVideo must run before Play, because it creates the timer and sets the source.
 * A seek clicked before the media opens, or after it ends, is kept as a pixel offset and turned
 * into seconds when the media opens or replays. Full screen hands the position and pause state to
 * a VideoPlayerWindow and takes them back when that window closes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace NetExamClient.Controls
{
    public partial class VideoPlayer : INotifyPropertyChanged
    {
        /// <summary>
        /// Pixel offset on Progress, not seconds; -1 means no pending seek. Example: Maximum 120 s,
        /// ActualWidth 240 px and offset 60 give (120/240)*60 = 30 s.
        /// </summary>
        private double savedProgressPosition = -1;

        //сохраняем здесь позицию проигрывания т.к. Player.Position может меняться при закрытии, открытии, перемещении на другой слайд и т.д. - мы это регулируем
        private DispatcherTimer timer;
        private string fileName;
        /// <summary>
        /// Written by StopInternal. PlayerPosition returns it when Player.Position reads zero.
        /// </summary>
        private TimeSpan savedPosition;
        /// <summary>
        /// InWindow marks the instance hosted by VideoPlayerWindow. That decides what the
        /// full-screen button does and what IsFullScreen reports.
        /// </summary>
        private VideoPlayerMode videoPlayerMode;
        private Window parentWindow;
        private bool onPlay;
        private bool onPause;
        private bool onStop;
        private bool mediaEnded;
        /// <summary>
        /// True from MediaOpened until the next stop. It gates timer updates and direct seeks from
        /// clicks on the bar.
        /// </summary>
        private bool mediaWasOpened;
 
        public VideoPlayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the source and shows the stopped state but does not start playback. A positive
        /// progressMaximum carries a length over before the media opens, and MediaOpened later
        /// replaces it. Each call creates a new timer with a new Tick handler.
        /// </summary>
        public void PlayVideo(string fname, VideoPlayerMode mode = VideoPlayerMode.InControl, Window parent = null, bool mediaWasEnded = false, double progressValue = 0.0, double progressMaximum = 0.0)
        {
            fileName = fname;
            videoPlayerMode = mode;
            OnPropertyChanged("IsFullScreen");
            parentWindow = parent;
            mediaEnded = mediaWasEnded;

            if (progressMaximum > 0) Progress.Maximum = progressMaximum;
            Progress.Value = progressValue > 0 ? progressValue : 0.0;
            timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            timer.Tick += (sender, args) =>
            {
                if (mediaWasOpened && !mediaEnded && !Progress.IsMouseCaptureWithin)
                    Progress.Value = Player.Position.TotalSeconds;
            };
            // The Uri constructor needs an absolute path, so a relative file name is resolved
            // against the current directory first.
            fname = Path.GetFullPath(fname);
            // ReSharper disable once AssignNullToNotNullAttribute
            Player.Source = new Uri(fname);
            OnPlay = false;
            OnPause = false;
            OnStop = true;
        }

        public void PlayVideoNow(string fname, VideoPlayerMode mode, Window parent, bool holdOnPause, bool mediaEnded, double progressValue, double progressMaximum)
        {
            PlayVideo(fname, mode, parent, mediaEnded, progressValue, progressMaximum);
            // With holdOnPause set, the state reads paused but Player.Play is never called, so the
            // window opens without playback.
            if (!holdOnPause)
            {
                Play_OnClick(null, null);
            }
            else
            {
                OnPlay = false;
                OnPause = true;
                OnStop = false;
            }
        }

        /// <summary>
        /// Raised from PlayVideo because the mode changes there.
        /// </summary>
        public bool IsFullScreen => videoPlayerMode == VideoPlayerMode.InWindow;

        public TimeSpan PlayerPosition
        {
            // After StopInternal closes the media, the position reads zero, so the position saved
            // before closing is reported instead.
            get => Player.Position == TimeSpan.FromMilliseconds(0) ? savedPosition : Player.Position;
            set
            {
                Progress.Value = value.TotalSeconds;
                Player.Position = value;
            }
        }

        /// <summary>
        /// The handlers usually set all three flags together. Each setter raises a change even when
        /// the value is the same.
        /// </summary>
        public bool OnPlay
        {
            get => onPlay;
            set
            {
                onPlay = value;
                OnPropertyChanged("OnPlay");
            }
        }

        public bool OnPause
        {
            get => onPause;
            set
            {
                onPause = value;
                OnPropertyChanged("OnPause");
            }
        }


        public bool OnStop
        {
            get => onStop;
            set
            {
                onStop = value;
                OnPropertyChanged("OnStop");
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void Play_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Disabled while starting and re-enabled in finally, even if Play throws.
                IsEnabled = false;
                // Replay after the end starts from a pending click offset if there is one,
                // otherwise from zero.
                if (mediaEnded)
                {
                    if (savedProgressPosition != -1)
                    {
                        // Convert.ToInt32 rounds half to even: Maximum 120, ActualWidth 240 and
                        // offset 61 give 30.5, which becomes 30 s.
                        var targetTimeFrame = Convert.ToInt32((Progress.Maximum / Progress.ActualWidth) * savedProgressPosition);
                        Player.Position = new TimeSpan(0, 0, 0, targetTimeFrame, 0);
                    }
                    else Player.Position = TimeSpan.FromSeconds(0);

                    mediaEnded = false;
                }

                Player.Play();
                // Needs the timer created by PlayVideo.
                timer.Start();

                OnPlay = true;
                OnPause = false;
                OnStop = false;
            }
            finally
            {
                IsEnabled = true;
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void Pause_OnClick(object sender, RoutedEventArgs e)
        {
            // A second pause does nothing, so the timer and flags are not touched again.
            if (OnPause) return;
            
            Player.Pause();
            timer.Stop();
            OnPlay = false;
            OnPause = true;
            OnStop = false;
        }

        public void StopPlayingVideo()
        {
            StopInternal(false);
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void Stop_OnClick(object sender, RoutedEventArgs e)
        {
            StopInternal(true);
        }

        /// <summary>
        /// A user stop resets the resume point to zero. A programmatic stop keeps the current
        /// position so PlayerPosition can still report it after Close.
        /// </summary>
        private void StopInternal(bool userClicked)
        {
            if (userClicked) savedPosition = TimeSpan.FromSeconds(0);
            else savedPosition = Player.Position;
            Player.Stop();
            // The timer is null if PlayVideo never ran.
            timer?.Stop();

            Progress.Value = 0;
            mediaEnded = false;
            mediaWasOpened = false;
            savedProgressPosition = -1;
            Player.Close();

            OnPlay = false;
            OnPause = false;
            OnStop = true;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void Player_OnMediaOpened(object sender, RoutedEventArgs e)
        {
            // The bar's range becomes the media length in seconds, so bar values are seconds from
            // here on.
            Progress.Maximum = Player.NaturalDuration.TimeSpan.TotalSeconds;
            mediaWasOpened = true;

            // Applies a click made before the media opened, using the same pixel-to-seconds
            // scaling as replay.
            if (savedProgressPosition != -1)
            {
                var targetTimeFrame = Convert.ToInt32((Progress.Maximum / Progress.ActualWidth) * savedProgressPosition);
                Player.Position = new TimeSpan(0, 0, 0, targetTimeFrame, 0);
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void Player_OnMediaEnded(object sender, RoutedEventArgs e)
        {
            // The end is shown as paused with a full bar. Any pending click is dropped, so the
            // next Play restarts from zero.
            mediaEnded = true;
            OnPlay = false;
            OnPause = true;
            OnStop = false;
            Progress.Value = Progress.Maximum;
            savedProgressPosition = -1;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void Progress_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Converts the click's x to seconds: Maximum 120, ActualWidth 240 and x 100 give 50.
            // It seeks at once when the media is open and not ended, otherwise it stores the raw
            // x.
            var point = e.GetPosition(Progress);
            Progress.Value = (Progress.Maximum / Progress.ActualWidth) * point.X;

            if (mediaWasOpened && !mediaEnded)
            {
                var targetTimeFrame = Convert.ToInt32(Progress.Value);
                Player.Position = new TimeSpan(0, 0, 0, targetTimeFrame, 0);
            }
            else savedProgressPosition = point.X;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void Progress_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Fires for code writes to Progress.Value too, such as from the PlayerPosition setter.
            // While paused, each such change moves the player. The cast truncates, so 50.9 becomes
            // 50 s.
            if (OnPause && !mediaEnded)
            {
                var targetTimeFrame = (int) e.NewValue;
                Player.Position = new TimeSpan(0, 0, 0, targetTimeFrame, 0);
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void ToggleFullScreen_OnClick(object sender, RoutedEventArgs e)
        {
            // In the hosted copy, closing the host window ends full screen; the Closing handler
            // set up below does the hand-back.
            if (videoPlayerMode == VideoPlayerMode.InWindow)
            {
                parentWindow.Close();
            }
            else
            {
                // The window is built before the inline player stops, so it receives the live
                // position and state. ShowDialog blocks until it closes. The Closing handler then
                // seeks back and resumes, unless the window ended paused.
                var vpw = new VideoPlayerWindow(fileName, PlayerPosition, OnPause, mediaEnded, Progress.Value, Progress.Maximum);

                StopPlayingVideo();
                vpw.Closing += (o, args) =>
                {
                    PlayerPosition = vpw.PlayerPosition;
                    if (!vpw.OnPause)
                    {
                        Play_OnClick(null, null);
                    }
                    else OnPause = true;
                };
                vpw.ShowDialog();
            }
        }
 
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// InControl is the embedded player; InWindow is the copy inside VideoPlayerWindow.
    /// </summary>
    public enum VideoPlayerMode
    {
        InControl, InWindow
    }
}
