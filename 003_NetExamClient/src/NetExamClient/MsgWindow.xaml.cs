/*
 * Modal message box with localized Yes/No/OK buttons that returns the ShowDialog result. Both Show
 * overloads build a fresh window, choose an owner, set the text and title, and hide buttons by
 * message type. Yes and OK set DialogResult to true; No and the close button set it to false, and
 * setting DialogResult ends the modal loop.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NetExamClient
{
    /// <summary>
    /// Interaction logic for MsgWindow.xaml
    /// </summary>
    public partial class MsgWindow : Window
    {
        public MsgWindow()
        {
            InitializeComponent();

            btn_yes.Content = Forward.NetExam.Shared.Language.Instance.Get("MsgWindow.Yes", "Да");
            btn_no.Content = Forward.NetExam.Shared.Language.Instance.Get("MsgWindow.No", "Нет");
            btn_ok.Content = Forward.NetExam.Shared.Language.Instance.Get("MsgWindow.Ok", "OK");
        }

        /// <summary>
        /// A null Owner falls back to the main window, whether or not that window is visible.
        /// </summary>
        public static bool? Show(Window Owner, string Msg, string Title = "", MsgWindowType MsgType = MsgWindowType.Informaton)
        {
            MsgWindow mw = new MsgWindow();

            if (Owner == null)
            {
                mw.Owner = App.Current.MainWindow;
            }
            else
            {
                mw.Owner = Owner;
            }

            mw.tbText.Text = Msg;
            mw.Title = Title;
            // Information leaves only OK; Question leaves only Yes and No; any other type keeps
            // all three buttons visible.
            switch (MsgType)
            {
                case MsgWindowType.Informaton:
                    mw.btn_yes.Visibility = Visibility.Collapsed;
                    mw.btn_no.Visibility = Visibility.Collapsed;
                    break;
                case MsgWindowType.Question:
                    mw.btn_ok.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }

            return mw.ShowDialog();
        }

        /// <summary>
        /// Unlike the other overload, the main window becomes the owner only when it exists and is
        /// visible; otherwise the dialog is shown unowned.
        /// </summary>
        public static bool? Show(string Msg, string Title = "", MsgWindowType MsgType = MsgWindowType.Informaton)
        {
            MsgWindow mw = new MsgWindow();

            if (App.Current.MainWindow != null && App.Current.MainWindow.Visibility == Visibility.Visible)
            {
                mw.Owner = App.Current.MainWindow;
            }

            mw.tbText.Text = Msg;
            mw.Title = Title;
            switch (MsgType)
            {
                case MsgWindowType.Informaton:
                    mw.btn_yes.Visibility = Visibility.Collapsed;
                    mw.btn_no.Visibility = Visibility.Collapsed;
                    break;
                case MsgWindowType.Question:
                    mw.btn_ok.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }

            return mw.ShowDialog();
        }

        /// <summary>
        /// Lets the user drag the window by pressing the left mouse button anywhere on it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// The close button counts as a negative answer, so callers get false exactly as for No.
        /// </summary>
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btn_yes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btn_no_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
