/*
 * Info page shown before a test. It sets its captions from Language.Instance, loads the ticket
 * through SrvClient and points the web control at an HTML file chosen by the client's
 * TestProcedure, looked up in the working directory. The start button then hands control to
 * MainWindow.Current.ExecuteStartLesson.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NetExamClient;
using NetExamClient.Service;
using System.IO;
using NetExamClient.NetExamSrvClient;

namespace NetExamClient
{
    /// <summary>
    /// Interaction logic for InfoPage.xaml
    /// </summary>
    public partial class InfoPage : Page
    {
        public InfoPage()
        {
            InitializeComponent();
            txPicture.Text = Forward.NetExam.Shared.Language.Instance.Get("InfoPage.Picture", "Обучающая картинка");
            BtnStart.Content = Forward.NetExam.Shared.Language.Instance.Get("InfoPage.Start", "Начать тестирование");

            // Called before SrvClient.ClientInfo is read below.
            SrvClient.LoadTicket();
            // The array is indexed by the numeric value of TestProcedure, so its order must match
            // that enum: a value of 2 gives DOPOG.html, and 6 or more throws
            // IndexOutOfRangeException.
            string[] procedureNames = new string[] { "Old", "New", "DOPOG", "Excavator", "Crane", "DOPOG_cistern" };
            var path = Environment.CurrentDirectory + "\\" + procedureNames[(int)SrvClient.ClientInfo.TestProcedure] + ".html";
            // When the file is missing, the web control keeps its default source and no error is
            // shown.
            if (File.Exists(path))
            {
                webControl.Source = new Uri(path);
            }
            
        }       
        
        private void BtnStart_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.ExecuteStartLesson();
        }
    }
}
