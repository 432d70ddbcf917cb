/*
 * Start page that shows a message and a quit button: the caption comes from Language.Instance at
 * construction, MessageText reads and writes the tbMessage text block, and both click handlers
 * hand control to MainWindow.Current, either to close the window or to run ExecuteDebug.
 */
using System.Windows;
using System.Windows.Controls;
using NetExamClient;

namespace NetExamClient
{
    /// <summary>
    /// Interaction logic for DefaultPage.xaml
    /// </summary>
    public partial class DefaultPage : Page
    {
        public DefaultPage()
        {
            InitializeComponent();
            BtnQuit.Content = Forward.NetExam.Shared.Language.Instance.Get("DefaultPage.Quit", "Выход из программы");
        }

        /// <summary>
        /// The setter lets the owner change the shown message after the page is built.
        /// </summary>
        public string MessageText
        {
            get { return this.tbMessage.Text; }
            set { this.tbMessage.Text = value; }
        }

        private void BtnQuit_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.Close();
        }

	    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
	    {
		    MainWindow.Current.ExecuteDebug();
	    }
    }
}
