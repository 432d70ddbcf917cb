/*
 * Shows the final outcome of a test: a reason line, a result word, and whether a new test may be
 * started. Everything is driven by the ResultPageType setter, which reads the shared service
 * client's ClientInfo and Ticket. It fills tbFactor and tbResult and also writes
 * Service.SrvClient.WithoutMark, so setting the property changes service state as well as the
 * display. The buttons hand control back to MainWindow to show errors or start over.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace NetExamClient
{
    /// <summary>
    /// Interaction logic for ResultPage.xaml
    /// </summary>
    public partial class ResultPage : Page
    {
        private ResultPageType resultPageType;
        /// <summary>
        /// The outcome depends on two ClientInfo values: whether ErrorCount is null and whether
        /// TimeOut is zero. A null ErrorCount generally means a result without a mark (WithoutMark
        /// = true); a non-null one gives pass or fail.
        /// </summary>
        public ResultPageType ResultPageType
        {
            get { return resultPageType; }
            set
            {
                // Without ClientInfo the setter exits before storing the value, so the getter
                // keeps returning the previous type and the texts stay unchanged.
                if (Service.SrvClient.ClientInfo == null)
                    return;

                resultPageType = value;
                switch (resultPageType)
                {
                    // Both TimeOut branches below produce the same result: a non-null ErrorCount
                    // means the too-many-errors reason and a "not passed" result, while a null
                    // ErrorCount means testing ended with no mark.
                    case ResultPageType.AnswerErrors:
                        if (Service.SrvClient.ClientInfo.TimeOut == TimeSpan.Zero)
                        {
                            if (Service.SrvClient.ClientInfo.ErrorCount != null)
                            {
                                tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.AnswerErrors", "Вы превысили допустимое количество ошибок.");
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Undone", "не сдан");
                                // WithoutMark = false records that this outcome carries a real
                                // pass/fail mark.
                                Service.SrvClient.WithoutMark = false;
                            }
                            else
                            {
                                tbFactor.Text = "Тестирование окончено";
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.NotConsidered", "без оценки");
                                // This reason text is a literal rather than a Language key, so it
                                // is not translated.
                                Service.SrvClient.WithoutMark = true;

                            }
                        }
                        else
                        {
                            if (Service.SrvClient.ClientInfo.ErrorCount != null)
                            {
                                tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.AnswerErrors", "Вы превысили допустимое количество ошибок.");
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Undone", "не сдан");
                                Service.SrvClient.WithoutMark = false;

                            }
                            else
                            {
                                tbFactor.Text = "Тестирование окончено";
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.NotConsidered", "без оценки");
                                Service.SrvClient.WithoutMark = true;
                            }

                        }
                        break;
                    // Mirrors AnswerErrors but reports a pass: a non-null ErrorCount gives
                    // "answered correctly" with a "passed" result, and a null one gives no mark.
                    case ResultPageType.AnswersCorrect:
                        if (Service.SrvClient.ClientInfo.TimeOut == TimeSpan.Zero)
                        {
                            if (Service.SrvClient.ClientInfo.ErrorCount != null)
                            {
                                tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.AnswersCorrect", "Вы ответили правильно.");
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Done", "сдан");
                                Service.SrvClient.WithoutMark = false;

                            }
                            else
                            {
                                tbFactor.Text = "Тестирование окончено";
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.NotConsidered", "без оценки");
                                Service.SrvClient.WithoutMark = true;
                            }
                        }
                        else
                        {
                            if (Service.SrvClient.ClientInfo.ErrorCount != null)
                            {
                                tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.AnswersCorrect", "Вы ответили правильно.");
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Done", "сдан");
                                Service.SrvClient.WithoutMark = false;
                            }
                            else
                            {
                                tbFactor.Text = "Тестирование окончено";
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.NotConsidered", "без оценки");
                                Service.SrvClient.WithoutMark = true;
                            }
                        }
                        break;
                    // The timeout case is the only one where TimeOut and the ticket's answers
                    // change the outcome.
                    case ResultPageType.TimeOut:
                        // With TimeOut zero, a null ErrorCount gives no mark and a non-null one
                        // gives a timeout failure.
                        if (Service.SrvClient.ClientInfo.TimeOut == TimeSpan.Zero)
                        {
                            if (Service.SrvClient.ClientInfo.ErrorCount == null)
                            {
                                tbFactor.Text = "Тестирование окончено";
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.NotConsidered", "без оценки");
                                Service.SrvClient.WithoutMark = true;
                            }
                            else
                            {
                                tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.TimeOut", "Закончилось отведенное для ответов время.");
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Undone", "не сдан");
                                Service.SrvClient.WithoutMark = false;
                            }
                        }
                        else if (Service.SrvClient.ClientInfo.ErrorCount != null)
                        {
                            // With a non-zero TimeOut and a non-null ErrorCount, running out of
                            // time is a failure.
                            tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.TimeOut", "Закончилось отведенное для ответов время.");
                            tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Undone", "не сдан");
                            Service.SrvClient.WithoutMark = false;
                        }
                        else
                        {
                            // Проверем, есть ли вопросы без ответа
                            if (Service.SrvClient.Ticket.Questions.Any(q => q.IsUserCommited == false))
                            {
                                // Не все вопросы с ответом - время вышло
                                tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.TimeOut", "Закончилось отведенное для ответов время.");
                                // With a null ErrorCount, one question left uncommitted is enough
                                // to turn the timeout into a failure. For example, if 1 of 20
                                // questions has IsUserCommited false, the result is "not passed".
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Undone", "не сдан");
                                Service.SrvClient.WithoutMark = false;

                            }
                            else
                            {
                                // Все вопросы с ответом - Закончилось отведенное для ответов время. Обучение без оценки

                                tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.TimeOut", "Закончилось отведенное для ответов время.");
                                // Every question answered in time gives the timeout reason but no
                                // mark.
                                tbResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.NotConsidered", "без оценки");
                                Service.SrvClient.WithoutMark = true;
                            }
                        }
                        break;
                    default:
                        break;
                }

                // Recomputed on every assignment, so the new-test button follows
                // ClientInfo.IsCanNewTicket as it stands when the type is set.
                this.BtnGetNewTicket.Visibility = Service.SrvClient.ClientInfo.IsCanNewTicket ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public ResultPage()
        {
            InitializeComponent();

            // The Factor text is only a placeholder; setting ResultPageType replaces it.
            this.tbFactor.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Factor", "Причина");
            this.txOcenka.Text = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.Ocenka", "Оценка: ");
            this.BtnShowErrors.Content = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.ShowErrors", "Посмотреть ошибки");
            this.BtnGetNewTicket.Content = Forward.NetExam.Shared.Language.Instance.Get("ResultPage.GetNewTicket_Crane", "Новый тест");
        }

        private void BtnShowErrors_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.ExecuteViewErrors();
        }

        /// <summary>
        /// The learning-complete notification is sent before the error view is shown, so the main
        /// window learns of completion first.
        /// </summary>
        private void BtnGetNewTicket_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Current.ExecuteNotifyLearningComplete();
            MainWindow.Current.ExecuteViewErrors();
        }
    }
}
