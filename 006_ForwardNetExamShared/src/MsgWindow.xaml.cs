/*
 * Shows a modal, localizable message box for information or yes/no questions. Every Show overload
 * funnels into the one taking an owner and a plain string. That overload picks an owner, fills in
 * text and title, hides the buttons that do not fit the message type and returns the dialog
 * result. The button handlers set DialogResult to true for OK and Yes and to false for No and
 * Close, which ends ShowDialog. Pressing the left mouse button anywhere on the window lets the
 * user drag it.
 */
using System.Windows;
using Forward.Toolkit.WPF.Localization;

namespace Forward.NetExam.Shared 
{
  /// <summary>
  /// Логика взаимодействия для MsgWindow.xaml
  /// </summary>
  public partial class MsgWindow : Window
  {
    public MsgWindow()
    {
      InitializeComponent();
    }

    public static bool? Show(Window owner, string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton)
    {
      MsgWindow msgWin = new MsgWindow();

      // Without an explicit owner, the main window is used only while it is visible, so a hidden
      // or absent main window leaves the box unowned.
      if (owner == null)
      {
        var mainWindow = System.Windows.Application.Current.MainWindow;
        if (mainWindow != null && mainWindow.Visibility == Visibility.Visible)
        {
          msgWin.Owner = mainWindow;
        }
      }
      else
      {
        msgWin.Owner = owner;
      }

      msgWin.tbText.Text = msg;
      msgWin.Title = title;

      // Information hides Yes and No and leaves OK, while Question hides OK and leaves Yes and No.
      switch (msgType)
      {
        case MsgWindowType.Informaton:
          msgWin.btn_yes.Visibility = System.Windows.Visibility.Hidden;
          msgWin.btn_no.Visibility = Visibility.Hidden;
          break;
        case MsgWindowType.Question:
          msgWin.btn_ok.Visibility = System.Windows.Visibility.Hidden;
          break;
      }

      return msgWin.ShowDialog();
    }

    public static bool? Show(Window owner, LocalizableString text, LocalizableString title = null, MsgWindowType msgType = MsgWindowType.Informaton)
    {
      // The title is passed through to the string overload, which applies it to the window.
      return Show(owner, text.ToString(), title == null ? "" : title.ToString(), msgType);

    }

    public static bool? Show(LocalizableString text, LocalizableString title = null, MsgWindowType msgType = MsgWindowType.Informaton)
    {
      // A null title becomes an empty string before it reaches the string overload.
      return Show(text.ToString(), title == null? "" : title.ToString(), msgType);
    }

    public static bool? Show(string msg, string title = "", MsgWindowType msgType = MsgWindowType.Informaton)
    {
      return Show(null, msg, title, msgType);
    }

    private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      DragMove();
    }

    private void btn_close_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void btn_yes_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }

    private void btn_no_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void btn_ok_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }
  }

  public enum MsgWindowType
  {
    Informaton,
    Question,
  } 
}
