/*
 * Tells the user how many bonus questions follow and counts down for ten seconds before starting
 * the bonus lesson. A one-second System.Timers.Timer drives the countdown on a pool thread, so UI
 * work goes through the Dispatcher. The lesson starts either from the OK button or automatically
 * when the countdown reaches zero. The latest constructed page is published through the static
 * Current, and Abort stops the countdown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Timers;

namespace NetExamClient
{
    /// <summary>
    /// Interaction logic for TicketBonusInfo.xaml
    /// </summary>
    public partial class TicketBonusInfo : Page
    {
        /// <summary>
        /// Ticks every 1000 ms; TimeOut is the remaining time and counts down by one second per
        /// tick.
        /// </summary>
        private Timer timer = new Timer(1000);
        private TimeSpan TimeOut = TimeSpan.FromSeconds(10);

        private static TicketBonusInfo thisPage;
        public static TicketBonusInfo Current
        {
            get { return thisPage; }
        }

        public TicketBonusInfo()
        {
            // Added before InitializeComponent so the XAML can find these localized texts while it
            // loads.
            this.Resources.Add("TicketBonusInfo.Answer10Questions", Forward.NetExam.Shared.Language.Instance.Get("TicketBonusInfo.Answer10Questions", "Вы допустили 2 ошибки в разных блоках. Ответьте на 10 дополнительных вопросов."));
            this.Resources.Add("TicketBonusInfo.Answer5Questions", Forward.NetExam.Shared.Language.Instance.Get("TicketBonusInfo.Answer5Questions", "Вы допустили 1 ошибку. Ответьте на 5 дополнительных вопросов"));

            InitializeComponent();

            this.txStart.Text = Forward.NetExam.Shared.Language.Instance.Get("TicketBonusInfo.Start", "Тестирование начнется через ");
            this.txSecond.Text = Forward.NetExam.Shared.Language.Instance.Get("TicketBonusInfo.Second", " секунд");
            this.BtnOk.Content = Forward.NetExam.Shared.Language.Instance.Get("TicketBonusInfo.Ok","Ответить на дополнительные вопросы");

            // Counts only bonus questions whose BlockNum is listed in LessonUtility.BonusBlocks,
            // not the whole bonus ticket.
            this.tbQuestionCount.Text = Service.SrvClient.TicketBonus.Questions.Where(q => LessonUtility.BonusBlocks.Contains(q.BlockNum)).Count().ToString();

            // Ticks 1 to 10 take TimeOut from 10 down to 0 and show 9 through 0; on tick 11
            // TimeOut is zero, so the lesson starts, about 11 seconds after construction.
            timer.Elapsed += (sender, e) =>
            {
                if (TimeOut == TimeSpan.Zero)
                {
                    BtnOk_Click(this, null);
                }
                else
                {
                    TimeOut = TimeOut.Add(-TimeSpan.FromSeconds(1));
                }

                // Elapsed runs off the UI thread, so the text box is updated through
                // Dispatcher.Invoke.
                this.Dispatcher.Invoke(() =>
                {
                    tbTimeOut.Text = TimeOut.Seconds.ToString();
                });
            };

            timer.Enabled = true;

            // Set last, so Current refers to this page only once its timer is running.
            thisPage = this;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            timer.Enabled = false;
            this.Dispatcher.Invoke(() =>
                {
                    MainWindow.Current.ExecuteStartBonusLesson();
                });
        }

        /// <summary>
        /// Stops the countdown and drops the timer so no further ticks update the page or start the
        /// lesson.
        /// </summary>
        public void Abort()
        {
            if (timer != null)
            {
                timer.Enabled = false;
                timer = null;
            }
        }
    }
}
