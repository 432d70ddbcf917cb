/*
 * A full-screen host for a VideoPlayer. It starts playback in InWindow mode, or holds it paused,
 * from the given position. On closing it records the pause state and stops the player, leaving the
 * position and pause state readable by the inline player.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace NetExamClient.Controls
{
    public partial class VideoPlayerWindow
    {
        private bool onPause;

        public VideoPlayerWindow(string fname, TimeSpan playerPosition, bool onPause, bool mediaEnded, double progressValue, double progressMaximum)
        {
            InitializeComponent();
            videoPlayer.PlayerPosition = playerPosition;
            videoPlayer.PlayVideoNow(fname, VideoPlayerMode.InWindow, this, onPause, mediaEnded, progressValue, progressMaximum);
        }

        public TimeSpan PlayerPosition => videoPlayer.PlayerPosition;
        public bool OnPause => onPause;

        // ReSharper disable once RedundantAssignment
        private void VideoPlayerWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Read before stopping, because StopPlayingVideo clears OnPause.
            onPause = videoPlayer.OnPause;
            videoPlayer.StopPlayingVideo();
        }
    }
}
