/*
 * Shows an examinee their session data for confirmation and sends their answer to the server. The
 * constructor fills localized captions, binds the passed ClientInfo as DataContext and shows the
 * inspector name in the main window. The two buttons act on the service's session ClientInfo, not
 * on the DataContext. Confirming first loads the ticket or theory material for the lesson kind,
 * then sends the answer and starts the lesson. Declining sends the answer and returns to the
 * default screen.
 */
using System.Windows;
using System.Windows.Controls;
using NetExamClient.NetExamSrvClient;

namespace NetExamClient
{
    /// <summary>
    /// Логика взаимодействия для ItIsYou.xaml
    /// </summary>
    public partial class ItIsYou : Page
    {
        /// <summary>
        /// Maps each lesson kind to the caption read by LessonKindCaption. It is filled once in the
        /// constructor, with Undefined mapped to an empty string.
        /// </summary>
        private System.Collections.Generic.Dictionary<LessonKind, string> LessonKindUIstrings;

        public string LessonKindCaption
        {
            get 
            {
                // Reads the page's DataContext rather than the service's session copy. With no
                // ClientInfo bound, the caption is empty and no lookup is done.
                ClientInfo clientInfo = this.DataContext as ClientInfo;
                if (clientInfo == null)
                {
                    return string.Empty;
                }

                // Only Undefined, Test and Theory are registered keys, so this lookup relies on
                // LessonKind being one of them.
                return this.LessonKindUIstrings[clientInfo.LessonKind];
            }
        }

        public ItIsYou(ClientInfo clientInfo)
        {
            InitializeComponent();

            this.LessonKindUIstrings = new System.Collections.Generic.Dictionary<LessonKind, string>();

            this.LessonKindUIstrings.Add(LessonKind.Undefined, string.Empty);
            this.LessonKindUIstrings.Add(LessonKind.Test, Forward.NetExam.Shared.Language.Instance.Get("ItIsYou.LessonKindTest", "Тест"));
            this.LessonKindUIstrings.Add(LessonKind.Theory, Forward.NetExam.Shared.Language.Instance.Get("ItIsYou.LessonKindTheory", "Теоретический материал"));

            txCategoryTS.Text = Forward.NetExam.Shared.Language.Instance.Get("ItIsYou.CategoryTS", "Категория ТС: ");
            BtnOk.Content = Forward.NetExam.Shared.Language.Instance.Get("ItIsYou.Ok", "Подтвердить данные");
            BtnCancel.Content = Forward.NetExam.Shared.Language.Instance.Get("ItIsYou.Cancel", "Отмена");

            // DataContext is assigned after the dictionary is filled, so bindings to
            // LessonKindCaption can already find their captions.
            DataContext = clientInfo;
            if (clientInfo != null)
            {
                MainWindow.Current.tbInsperctorName.Text = clientInfo.InspectorName;
            }

            // For both p_dopog procedures the vehicle category line is replaced. The label gets
            // the hazardous-goods caption, the category value is collapsed, and the lesson kind
            // text names the course set instead.
            if (clientInfo != null && (clientInfo.TestProcedure == TestProcedure.p_dopog || clientInfo.TestProcedure == TestProcedure.p_dopog_cistern))
            {
                this.txCategoryTS.Text = Forward.NetExam.Shared.Language.Instance.Get("ItIsYou.DOPOG_MAIN", "Опасные грузы");
                this.tbCategoryTS.Visibility = Visibility.Collapsed;
                if (clientInfo.TestProcedure == TestProcedure.p_dopog)
                {
                    this.LessonKindText.Text = Forward.NetExam.Shared.Language.Instance.Get("ItIsYou.DOPOG", "Комплект «Базовый курс»");
                }
                else if (clientInfo.TestProcedure == TestProcedure.p_dopog_cistern)
                {
                    this.LessonKindText.Text = Forward.NetExam.Shared.Language.Instance.Get("ItIsYou.DOPOG_CISTERN", "Комплект «Спец. курс по перевозке грузов в цистернах»");
                }
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (Service.SrvClient.ClientInfo == null)
            {
                return;
            }

            // Material for the lesson kind is loaded before the answer is sent. Any other kind
            // loads nothing but still goes on to send the confirmation.
            switch (Service.SrvClient.ClientInfo.LessonKind)
            {
                case LessonKind.Test:
                    Service.SrvClient.LoadTicket();
                    break;
                case LessonKind.Theory:
                    Service.SrvClient.LoadTheory();
                    break;
            }

            ExecuteSendData(true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Without session data there is nothing to decline: the default screen comes back.
            if (Service.SrvClient.ClientInfo == null)
            {
                MainWindow.Current.ExecuteDefault();
                return;
            }

            ExecuteSendData(false);
        }

        private void ExecuteSendData(bool IsOk)
        {
            // When the connection check fails, nothing is sent and no navigation happens, so IsOk
            // keeps its previous value.
            if (!Service.SrvClient.ValidateConnection())
            {
                return;
            }

            // The flag is set on the service's shared ClientInfo before ItIsMe runs, so that call
            // sees whether the data was confirmed or declined.
            Service.SrvClient.ClientInfo.IsOk = IsOk;

            Service.SrvClient.ItIsMe();

            if (IsOk)
            {
                MainWindow.Current.GetPreparedToLesson(executeInfo: false);

                // Only Test and Theory have a start method; for any other kind nothing is started
                // after preparation.
                switch (Service.SrvClient.ClientInfo.LessonKind)
                {
                    case LessonKind.Test:
                        MainWindow.Current.ExecuteStartLesson();
                        break;
                    case LessonKind.Theory:
                        MainWindow.Current.ExecuteStartLessonTheory();
                        break;
                }
            }
            else
            {
                MainWindow.Current.ExecuteDefault();
            }
            
        }
    }
}
