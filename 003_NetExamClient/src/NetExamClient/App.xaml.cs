/*
 * Sets up the exam client's WPF application: it fixes the working directory, loads themed colours
 * and button images, and picks the first window from the command-line arguments. The constructor
 * runs first and calls InitializeAdditionalResources after InitializeComponent, so images are
 * merged into the same Resources collection the XAML filled. OnStartup then registers the theme
 * colours before the base startup runs. The theme name from the shared configuration chooses both
 * the colour dictionary folder and the image folder.
 */
using System;
using System.Linq;
using System.Windows;
using System.ServiceModel;
using System.IO;
using Forward.Toolkit.WPF.Extensions;

namespace NetExamClient
{
    public partial class App : Forward.NetExam.Shared.Application
    {
        /// <summary>
        /// Hides the base Current with a typed version; the cast gives null when the running
        /// Application is not this App class.
        /// </summary>
        public new static App Current
        {
            get
            {
                return Application.Current as App;
            }
        }

        /// <summary>
        /// Pack URI into this assembly's Pics folder plus a theme subfolder; with theme name T an
        /// image resolves to ".../Pics/T/pause_hover.png".
        /// </summary>
        private static string PicsPath
        {
            get
            {
                return "pack://application:,,,/NetExamClient;component/Pics/" + Forward.NetExam.Shared.CommonConfiguration.ThemeStyleName;
            }
        }

        /// <summary>
        /// The working directory is moved to the executable's folder before any XAML loads, so
        /// relative paths resolve there wherever the process was launched from.
        /// </summary>
        public App()
        {
            var assemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
            var dir = System.IO.Path.GetDirectoryName(assemblyLocation);
            Environment.CurrentDirectory = dir;
            InitializeComponent();
            InitializeAdditionalResources();
        }

        /// <summary>
        /// Any argument containing the substring "-settings" (so "--settings" matches too) opens
        /// the service settings form instead of the main window.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Any(s => s.Contains("-settings")))
            {
                this.StartupUri = new Uri(@"Settings\ServiceSettingsForm.xaml", UriKind.Relative);
            }
            else
            {
                this.StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
            }
        }

        /// <summary>
        /// With "--runTestOnly" a shutdown is requested and logged, yet the base startup is still
        /// called afterwards.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            ChangeTheme();
            if (e.Args.Any(x => x == "--runTestOnly"))
            {
                Shutdown();
                ZalteRia.NLoggerWrapper.Info("OnStartup: runTestOnly");
            }
            base.OnStartup(e);
        }

        private void ChangeTheme()
        {
            // Loads the theme's Colours_Brushes dictionary from Resources/<theme>/ by relative
            // URI, so the theme name must match an existing folder.
            this.RegisterResource(new Uri("Resources/" + Forward.NetExam.Shared.CommonConfiguration.ThemeStyleName + "/Colours_Brushes.xaml", UriKind.RelativeOrAbsolute), false);

        }

        protected override void InitializeAdditionalResources()
        {
            base.InitializeAdditionalResources();
            // Each image keeps the hover, normal and pressed states for the fullscreen on/off,
            // pause, play and stop buttons under fixed keys that other markup can look up. All
            // URIs are absolute pack URIs built from PicsPath.
            var rd = new ResourceDictionary()
            {
                {"FullScreenOffHoverImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/fullscreen_off_hover.png", UriKind.Absolute)) },
                {"FullScreenOffNormalImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/fullscreen_off_normal.png", UriKind.Absolute)) },
                {"FullScreenOffPressedImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/fullscreen_off_pressed.png", UriKind.Absolute)) },
                {"FullScreenOnHoverImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/fullscreen_on_hover.png", UriKind.Absolute)) },
                {"FullScreenOnNormalImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/fullscreen_on_normal.png", UriKind.Absolute)) },
                {"FullScreenOnPressedImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/fullscreen_on_pressed.png", UriKind.Absolute)) },
                {"PauseHoverImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/pause_hover.png", UriKind.Absolute)) },
                {"PauseNormalImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/pause_normal.png", UriKind.Absolute)) },
                {"PausePressedImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/pause_pressed.png", UriKind.Absolute)) },
                {"PlayHoverImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/play_hover.png", UriKind.Absolute)) },
                {"PlayNormalImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/play_normal.png", UriKind.Absolute)) },
                {"PlayPressedImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/play_pressed.png", UriKind.Absolute)) },
                {"StopHoverImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/stop_hover.png", UriKind.Absolute)) },
                {"StopNormalImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/stop_normal.png", UriKind.Absolute)) },
                {"StopPressedImage", new System.Windows.Media.Imaging.BitmapImage(new Uri(PicsPath + "/stop_pressed.png", UriKind.Absolute)) }
            };
            // Merged rather than added key by key, so these entries sit alongside whatever the
            // base class and XAML already merged.
            Resources.MergedDictionaries.Add(rd);
        }
    }
}
