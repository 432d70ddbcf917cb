using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Forward.Toolkit.Extensions;

namespace NetExamClient
{
    /// <summary>
    /// Логика взаимодействия для LessonPage.xaml
    /// Экран на котором пользователь отвечает вопросы билета и теории
    /// </summary>
    
    public partial class LessonPage : Page
    {
        #region Singleton for LessonPage
        private static LessonPage thisPage = null;
        public bool IsTimeConsidering { get; set; }
       

        /// <summary>
        /// Текущий экземпляр класса LessonPage
        /// </summary>
        public static LessonPage Current
        {
            // The first read of Current fills the debug list once with 20 items, and
            // Random.Next(1, 5) gives Num values from 1 to 4.
            get
            {
                //Для целей отладки
                if (_debugContracts.Count == 0)
                {
                    Random r = new Random();
                    for (int i = 0; i < 20; i++)
                    {
                        _debugContracts.Add(new NetExamSrvClient.QuestionContract() { ID = Guid.Empty, QuestionText = "TEST" + i.ToString(), Comments = "TEST" + i.ToString(), Num = r.Next(1, 5) });
                    }
                }
                return thisPage;
            }
        }
        #endregion
        #region Properties

        public bool IsQuestionPreviewShown
        {
            get;
            private set;
        }
        public static ObservableCollection<NetExamSrvClient.QuestionContract> _debugContracts = new ObservableCollection<NetExamSrvClient.QuestionContract>();
        /// <summary>
        /// Загружает компонент Preview в поле видимости пользователя
        /// </summary>
        public void QuestionPreviewShow()
        {
            if (Service.SrvClient.ClientInfo == null) return;
            // In review mode nothing is reported to the server, and only the local preview is
            // opened.
            if (LoadQuestionType != LoadQuestionType.ViewErrors)
            {
                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test)
                {
                    // The server must acknowledge that the question is being viewed. If it
                    // refuses, the preview is not shown and IsQuestionPreviewShown stays false.
                    if (!Service.SrvClient.SetViewQuestion(QuestionsView.SelectedItem as NetExamSrvClient.QuestionContract, true)) return;
                }

                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
                {
                    if (!Service.SrvClient.SetViewArticle(QuestionsView.SelectedItem as NetExamSrvClient.TheoryArticleContract, true)) return;
                }
            }

            //Устанавливаем нужное инфо-сообщение
            if (LoadQuestionType == LoadQuestionType.ViewErrors)
                MainWindow.Current.tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("LessonPage.ViewErrors", "Выбранный Вами вариант ответа отмечен галочкой. Правильный ответ выделен зеленым цветом, неправильный - красным. В правой части окна находится подробный комментарий к вопросу.");
            else if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
                MainWindow.Current.tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.NewMaterialInstruction", "По окончанию изучения теории нажмите кнопку \"Новый материал\", чтобы уведомить преподавателя и запросить следующую статью.");
            else MainWindow.Current.tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("LessonPage.Ticket", "Выберите ответ, кликнув на нем левой кнопкой мыши, либо нажав соответствующую цифру на клавиатуре. Подтвердите ответ повторным нажатием, либо нажмите на кнопку «Принять ответ».");

            //Если это билет с тестами или теория с тестами - показываем соответсвующий элемент управления.
            if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test)
            {
                NetExamSrvClient.QuestionContract contract = QuestionsView.SelectedItem as NetExamSrvClient.QuestionContract;
                questionPreview.DataContext = contract;
                // A question the learner has already committed opens read-only in Preview mode, and
                // any other question opens in Testing mode so it can be answered.
                questionPreview.LessonQuestionPreviewMode = contract.IsUserCommited ? LessonQuestionPreviewMode.Preview : LessonQuestionPreviewMode.Testing;
                questionPreview.Visibility = Visibility.Visible;
                questionPreview.lbAnswers.Focus();
            }

            if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
            {
                theoryPerview.Activate(QuestionsView.SelectedItem as NetExamSrvClient.TheoryArticleContract, Service.SrvClient.Chapter.TheoryKind);
                theoryPerview.DataContext = QuestionsView.SelectedItem;
                theoryPerview.Visibility = Visibility.Visible;

                if (Service.SrvClient.Chapter.TheoryKind == NetExamSrvClient.ContentCategories.WebCategory)
                    theoryPerview.webArticle.Focus();

                if (Service.SrvClient.Chapter.TheoryKind == NetExamSrvClient.ContentCategories.TextQF)
                    theoryPerview.flowDocArticle.Focus();
            }

            IsQuestionPreviewShown = true;
        }
        /// <summary>
        /// Скрывает компонент Preview
        /// </summary>
        public void QuestionPreviewHide()
        {
            if (Service.SrvClient.ClientInfo == null) return;
            if (LoadQuestionType != LoadQuestionType.ViewErrors)
            {
                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test)
                {
                    NetExamSrvClient.QuestionContract contract = QuestionsView.SelectedItem as NetExamSrvClient.QuestionContract;
                    if (contract != null)
                    {
                        // The contract's state is refreshed before the server is told that viewing
                        // has ended.
                        contract.UpdateState();
                        // If the server call fails, the method returns with the preview still
                        // visible and the selection kept.
                        if (!Service.SrvClient.SetViewQuestion(contract, false)) return;
                    }
                }
                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
                {
                    NetExamSrvClient.TheoryArticleContract contract = QuestionsView.SelectedItem as NetExamSrvClient.TheoryArticleContract;
                    if (contract != null)
                    {
                        contract.UpdateState();
                        if (!Service.SrvClient.SetViewArticle(contract, false)) return;
                    }
                }
                //Снимаем выделение с элемента контрола, чтобы снять свойство выделения с элемента в массиве данных и не вызывать событие изменения выделенного элемента.
                QuestionsView.SelectedIndex = -1;
            }

            if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
                MainWindow.Current.tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.NewMaterialInstruction", "По окончанию изучения теории нажмите кнопку \"Новый материал\", чтобы уведомить преподавателя и запросить следующую статью.");
            else MainWindow.Current.tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("LessonPage.Select", "Выберите интересующий вас вопрос, нажав на его изображение.");


            //Если это билет с тестами или теория с тестами - скрываем соответсвующие элементы управления.
            if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test)
            {
                questionPreview.Visibility = Visibility.Collapsed;
                // In review mode the DataContext is kept and only the selection is cleared, since
                // the earlier reset is skipped in that mode.
                if (LoadQuestionType != LoadQuestionType.ViewErrors)
                    questionPreview.DataContext = null;
                else QuestionsView.SelectedIndex = -1;
            }

            if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
            {
                theoryPerview.Visibility = Visibility.Collapsed;
                if (LoadQuestionType != LoadQuestionType.ViewErrors)
                    theoryPerview.DataContext = null;
                else QuestionsView.SelectedIndex = -1;
            }
            IsQuestionPreviewShown = false;
        }
        #endregion
        public LessonPage()
        {
            // Current always refers to the most recently constructed page, and it is set before
            // InitializeComponent.
            thisPage = this;
            InitializeComponent();    
        }
        private TimeSpan TimeOut; //Время на тестирование
        private System.Timers.Timer timer; //Таймер для отсчета времени на тестирование

        /// <summary>
        /// Тип загрузки вопросов. Другие операции с классом доступны только при условии, что этот параметр не NONE
        /// </summary>
        public LoadQuestionType LoadQuestionType
        {
            get { return (LoadQuestionType)GetValue(LoadQuestionTypeProperty); }
            protected set { SetValue(LoadQuestionTypeProperty, value); }
        }
        public static readonly DependencyProperty LoadQuestionTypeProperty =
            DependencyProperty.Register("LoadQuestionType", typeof(LoadQuestionType), typeof(LessonPage), new UIPropertyMetadata());

        /// <summary>
        /// Загружает вопросы без варивантов ответа и инициализирует класс
        /// </summary>
        /// <param name="questionType">Тип вопросов для страницы урока</param>
        public void LoadQuestions(LoadQuestionType questionType)
        {
            // Without ClientInfo nothing is loaded and the page keeps its previous mode.
            if (Service.SrvClient.ClientInfo == null)
                return;

            NetExamClient.Settings.ServiceSettings.LoggerWrite(String.Format("LessonPage.LoadQuestions({0})", questionType.ToString()));
            // A new timer is created on each load, and it starts disabled until a case below
            // enables it.
            timer = new System.Timers.Timer();
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            timer.Interval = 1000;

            // The mode is stored before the switch because the preview, validation and selection
            // handlers all branch on LoadQuestionType.
            LoadQuestionType = questionType;
            switch (questionType)
            {
                default:
                    break;

                //Обычный запуск урока
                case LoadQuestionType.Ticket:
                    QuestionsView.ItemsSource = Service.SrvClient.Ticket.Questions;
                    TimeOut = Service.SrvClient.ClientInfo.TimeOut;
                    // A zero TimeOut means the ticket has no time limit, so the timer stays off
                    // and the timeout branch of ValidateLesson never applies.
                    if (TimeOut == TimeSpan.Zero)
                        IsTimeConsidering = false;
                    else IsTimeConsidering = true;
                    questionPreview.LessonQuestionPreviewMode = LessonQuestionPreviewMode.Testing;
                    MainViewModel.Current.QuestionCount = Service.SrvClient.Ticket.Questions.Count;

                    //Если связь с сервером нормальная - включаем секундомер.
                    if (!Service.SrvClient.SetClientStatus(NetExamSrvClient.ClientTestiongStatus.ProcessingTicket)) return;
                    if (TimeOut == TimeSpan.Zero)
                        timer.Enabled = false;
                    else
                        timer.Enabled = true;

                    break;

                //Запуск последней попытки сдачи билета с заранее выбранными блоками.
                case LoadQuestionType.TicketBonus:
                    // Only questions whose BlockNum is in BonusBlocks are shown, and QuestionCount
                    // on the next lines is counted with the same filter.
                    QuestionsView.ItemsSource = Service.SrvClient.TicketBonus.Questions.Where(q => LessonUtility.BonusBlocks.Contains(q.BlockNum)).ToObservableCollection();
                    // The retake allows five minutes per chosen block, e.g. three blocks in
                    // BonusBlocks give 15 minutes.
                    TimeOut = TimeSpan.FromMinutes(LessonUtility.BonusBlocks.Count() * 5);
                    questionPreview.LessonQuestionPreviewMode = LessonQuestionPreviewMode.Testing;
                    MainViewModel.Current.QuestionCount = Service.SrvClient.TicketBonus.Questions.Count(q => LessonUtility.BonusBlocks.Contains(q.BlockNum));
                    // The active blocks are sent before the Retest status, and if either call
                    // fails the method returns with the timer still disabled.
                    if (!Service.SrvClient.SendActiveBlocks()) return;
                    if (!Service.SrvClient.SetClientStatus(NetExamSrvClient.ClientTestiongStatus.ProcessingTicketBonus)) return;
                    timer.Enabled = true;
                    break;

                //Запуск работы над ошибками после неудачной сдачи билета
                case LoadQuestionType.ViewErrors:
                    // Review shows the ticket's questions followed by the chosen bonus-block
                    // questions, when a retake ticket exists.
                    List<NetExamSrvClient.QuestionContract> list = new List<NetExamSrvClient.QuestionContract>();
                    foreach (NetExamSrvClient.QuestionContract contract in Service.SrvClient.Ticket.Questions)
                    {
                        list.Add(contract);
                    }
                    if (Service.SrvClient.TicketBonus != null)
                        foreach (NetExamSrvClient.QuestionContract contract in Service.SrvClient.TicketBonus.Questions.Where(q => LessonUtility.BonusBlocks.Contains(q.BlockNum)))
                        {
                            list.Add(contract);
                        }

                    // Every reviewed question is switched to read-only before it is bound, so
                    // answers cannot be changed during review.
                    QuestionsView.ItemsSource = list.ForEachFluent(x => x.ReadonlyMode = true).ToObservableCollection();
                    questionPreview.LessonQuestionPreviewMode = LessonQuestionPreviewMode.Preview;
                    break;

                //Запуск урока по теории
                case LoadQuestionType.Theory:
                    QuestionsView.ItemsSource = Service.SrvClient.Chapter.Articles;
                    questionPreview.LessonQuestionPreviewMode = LessonQuestionPreviewMode.Preview;
                    MainViewModel.Current.QuestionCount = Service.SrvClient.Chapter.Articles.Count;
                    if (!Service.SrvClient.SetClientStatus(NetExamSrvClient.ClientTestiongStatus.ReadTheoryArticles)) return;
                    timer.Enabled = false;
                    break;

                //Для пилотного проекта. Отладка. Только для вывода на экран заранее созданного списка.
                case LoadQuestionType.Debug:
                    QuestionsView.ItemsSource = _debugContracts;
                    break;
            }
        }

        /// <summary>
        /// Метод вызывается секундомером, который отсчитывает время на сдачу урока. По истечении этого времени выбор ответа считаем выполненным.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the countdown and all
            // UI access are marshalled onto the page's dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!QuestionsView.IsInitialized)
                {
                    NetExamClient.Settings.ServiceSettings.LoggerWrite("QuestionsView.IsInitialized == false");
                    return;
                }
                // Each tick takes one second off the remaining time, matching the 1000 ms interval
                // set in LoadQuestions.
                TimeOut = TimeOut.Add(-TimeSpan.FromSeconds(1));
                // Abort runs before ValidateLesson so the timer is disabled and no further ticks
                // arrive while the result page is being chosen.
                if (TimeOut <= TimeSpan.Zero)
                {
                    Abort();
                    ValidateLesson();
                }
                // Components below zero are shown as "00", and single digits get a leading zero,
                // e.g. 1 h 5 min 9 s becomes "01:05:09".
                MainWindow.Current.tbTimeOut.Text = String.Format("{0}:{1}:{2}",
                   TimeOut.Hours < 0 ? "00" : TimeOut.Hours < 10 ? "0" + TimeOut.Hours : TimeOut.Hours.ToString(),
                   TimeOut.Minutes < 0 ? "00" : TimeOut.Minutes < 10 ? "0" + TimeOut.Minutes : TimeOut.Minutes.ToString(),
                   TimeOut.Seconds < 0 ? "00" : TimeOut.Seconds < 10 ? "0" + TimeOut.Seconds : TimeOut.Seconds.ToString());

            }));
        }
        /// <summary>
        /// Метод досрочно останавливает секундомер. Используется при прерывании сдачи урока по теории (пользователь сам нажимает кнопку "Новый материал"). 
        /// </summary>
        public void Abort()
        {
            // The timer exists only after LoadQuestions, so Abort may be called before any lesson
            // has been loaded.
            if (timer != null)
                timer.Enabled = false;
            theoryPerview.Deactivate();
        }
        /// <summary>
        /// Конечная логика урока. Проверяется, что пользователь сам сдался или время на тестирование закончилось, и отображается сообщение пользователю
        /// </summary>
        public void ValidateLesson()
        {
            //При просмотре ошибок не нужно ничего проверять
            if (LoadQuestionType == LoadQuestionType.ViewErrors) return;

            //Если произошла recoverable ошибка - нужно корректно обработать ее в этом методе, иначе тест могут не засчитать.
            if (Service.SrvClient.ClientInfo == null ||
                (Service.SrvClient.Ticket == null && Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test) ||
                (Service.SrvClient.Chapter == null && Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory) ||
                !Service.SrvClient.ValidateConnection())
                return;

            //Устанавливаем кол-во оставшихся вопросов в зависимости от типа урока.
            if (LessonUtility.TryAgain)
                MainViewModel.Current.RemainingNumberOfQuestions = Service.SrvClient.TicketBonus.Questions.Count(q => LessonUtility.BonusBlocks.Contains(q.BlockNum)) - Service.SrvClient.TicketBonus.Questions.Count(q => q.IsUserCommited);
            else
            {
                if (LoadQuestionType == LoadQuestionType.Ticket)
                    MainViewModel.Current.RemainingNumberOfQuestions = Service.SrvClient.Ticket.Questions.Count() - Service.SrvClient.Ticket.Questions.Count(q => q.IsUserCommited);
                if (LoadQuestionType == LoadQuestionType.Theory)
                    MainViewModel.Current.QuestionCount = Service.SrvClient.Chapter.Articles.Count();

            }

            // Kinds other than test and theory keep isEnd true and go straight to the
            // end-of-lesson branch.
            bool isEnd = true;
            //Запрашиваем состояние теста. Если был workaroud - обнуляем результаты тестов и заставляем пройти заново (настройка претестирования).
            if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test)
                isEnd = LessonUtility.IsEnd();
            
            if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
                isEnd = IsEnd;

            if (isEnd)
            {
                Abort();
                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test)
                {
                    if (LessonUtility.IsCorrect())
                        MainWindow.Current.ExecuteResult(ResultPageType.AnswersCorrect);
                    else MainWindow.Current.ExecuteResult(ResultPageType.AnswerErrors);
                }

                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
                {
                    MainWindow.Current.ExecuteResult(ResultPageType.TheoryCompleted);
                }
            }
            else
            {
                //Не сдал для перехода в следующий Урок или не сдал в срок
                bool canContinue = false;
                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test)
                    canContinue = LessonUtility.CanNext();
                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
                    canContinue = true;

                if (!canContinue)
                {
                    Abort();
                    MainWindow.Current.ExecuteResult(ResultPageType.AnswerErrors);
                }
                else
                {
                    if (Service.SrvClient.ClientInfo.LessonKind != NetExamSrvClient.LessonKind.Theory)
                    {
                        // Within this branch the time-out result is given only when a limit was
                        // set and the countdown has reached exactly zero.
                        if (IsTimeConsidering && TimeOut == TimeSpan.Zero)
                        {
                            Abort();
                            if (LessonUtility.IsCorrect())
                                MainWindow.Current.ExecuteResult(ResultPageType.AnswersCorrect);
                            else MainWindow.Current.ExecuteResult(ResultPageType.TimeOut);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Свойство, которое сигнализирует, что пользователь по своей инициативе закончил обучение согласно теории. 
        /// Не связано с логикой теста, которая запускается при каждом переходе на новую статью, сеттер свойста вообще нигде не используется.
        /// </summary>
        private bool IsEnd { get; set; }


        private void QuestionsView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Service.SrvClient.ClientInfo == null)
                return;

            // An index of -1 comes from QuestionPreviewHide clearing the selection, and that
            // change must not update the title.
            if (QuestionsView.SelectedIndex != -1)
            {
                //Обновляем заголовок, если перешли на новую статью. Снять свойство у элмента данных запрещено - будет вызвано событие SelectionChanged. вместо этого при нажатии на кнопку
                //возврата мы обнуляем индекс выбранного элемента (смотри метод QuestionPreviewHide())
                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Theory)
                {
                    NetExamSrvClient.TheoryArticleContract selectedArticle = QuestionsView.SelectedItem as NetExamSrvClient.TheoryArticleContract;
                    if (selectedArticle != null)
                    {
                        MainViewModel.Current.LessonItemName = selectedArticle.Title;
                    }
                }
                //Обновляем заголовок. Теперь он не теряется при повторной сдаче билетов.
                if (Service.SrvClient.ClientInfo.LessonKind == NetExamSrvClient.LessonKind.Test)
                    MainViewModel.Current.LessonItemName = Service.SrvClient.ClientInfo.LessonItemName;
            }
        }

        /// <summary>
        /// Ширина одного элемента управления ListBoxItem. Используется для работы GridView
        /// </summary>
        public int ItemWidth
        {
            get
            {
                // The width is cast to int before the integer division, e.g. ActualWidth 507.4
                // gives (int)502.4 / 5 = 100.
                return (int)(QuestionsView.ActualWidth - 5) / ColumnCount;
            }
        }
        /// <summary>
        /// Кол-во колонок в ListBox. Используется для работы GridView
        /// </summary>
        public int ColumnCount
        {
            get
            {
                // This must stay equal to the Columns value of the UniformGrid in the XAML,
                // because the scale-centre tables assume five columns.
                return 5;
            }
        }
        /// <summary>
        /// Кол-во строк в ListBox. Используется для работы GridView. Обязательно нужно условие, чтобы кол-во строк было не меньше 1
        /// </summary>
        public int RowCount
        {
            get
            {
                // Rows are counted by integer division, e.g. 12 items give 2 rows. The minimum of
                // 1 keeps ItemHeight from dividing by zero when there are fewer than five items.
                int rowCount = QuestionsView.Items.Count / ColumnCount;
                return (rowCount == 0) ? 1 : rowCount;
            }
        }
        /// <summary>
        /// Высота одного элемента управления ListBoxItem. Используется для работы GridView
        /// </summary>
        public int ItemHeight
        {
            get
            {
                return (int)(QuestionsView.ActualHeight) / RowCount;
            }
        }

        object mouseDown;
        /// <summary>
        /// Запоминает элемент, на котором была нажата левая кнопка мыши.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from bubbling to the ListBoxItem. The sender is
            // remembered so that the item opens only when press and release happen on the same
            // border.
            mouseDown = sender;
            e.Handled = true;
        }
        private void QuestionBorder_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender.Equals(mouseDown))
            {
                OpenQuestionBySender(sender);
            }
        }

        /// <summary>
        /// Событие вызывается каждый раз, когда курсор попадает на любую точку элемента (ListBoxItem). Используется для 
        /// того, чтобы масштабировать только тот элемент, на котором находится курсор.
        /// </summary>
        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // A fresh transform at scale 1 is used for each item entered, with the centre set by
            // ConvertX and ConvertY so that edge items grow towards the inside of the grid.
            ScaleTransform transform = new ScaleTransform(1, 1);

            transform.CenterX = ConvertX(sender as ListBoxItem);
            transform.CenterY = ConvertY(sender as ListBoxItem);

            (sender as ListBoxItem).RenderTransform = null;
            (sender as ListBoxItem).RenderTransform = transform;
            GC.Collect();
        }

        /// <summary>
        /// Методы, которые определяют центр масштабирования элемента.
        /// Для элемента в первой колонке (строке) - 0.
        /// В последней колонке (строке) - ItemWidth или ItemHeight.
        /// В остальных - ItemWidth / 2 или ItemHeight / 2.
        /// </summary>
        public double ConvertX(ListBoxItem value)
        {
            // The indexes of the first and the last column of a five-column grid, for up to six
            // rows. Items from index 30 on are always scaled from the middle.
            int[] firstColumn = new int[] { 0, 5, 10, 15, 20, 25 };
            int[] lastColumn = new int[] { 4, 9, 14, 19, 24, 29 };

            // Only question contracts are looked up, so an article gives IndexOf(null), which is
            // -1, and scales from the middle.
            NetExamSrvClient.QuestionContract q = value.DataContext as NetExamSrvClient.QuestionContract;
            int i = LessonPage.Current.QuestionsView.Items.IndexOf(q);
            if (firstColumn.Contains(i)) return 0;
            else if (lastColumn.Contains(i)) return LessonPage.Current.ItemWidth;
            return LessonPage.Current.ItemWidth / 2;
        }
        public double ConvertY(ListBoxItem value)
        {
            NetExamSrvClient.QuestionContract q = value.DataContext as NetExamSrvClient.QuestionContract;

            // With exactly five items there is one row, so the centre is vertically in the middle.
            if (LessonPage.Current.QuestionsView.Items.Count == 5)
                return LessonPage.Current.ItemHeight / 2;

            int i = LessonPage.Current.QuestionsView.Items.IndexOf(q);
            // The bottom-row test runs before the top-row test, so with fewer than ten items, e.g.
            // seven, indexes 2 to 6 count as the bottom row.
            if (i >= LessonPage.Current.QuestionsView.Items.Count - 5) return LessonPage.Current.ItemHeight;
            if (i <= 4) return 0;
            return LessonPage.Current.ItemHeight / 2;
        }

        private void OnSelectQuestionClick(object sender, RoutedEventArgs e)
        {
            OpenQuestionBySender(sender);
        }
        /// <summary>
        /// Метод вызывает отображение контрола QuestionPreviewControl (показывает текущий выбранный вопрос), при нажатии на элемент измнение операируемых данных
        /// </summary>
        private void OpenQuestionBySender(object sender)
        {
            //При нажатии на кнопку меняем отображаемый в контроллере QuestionPreview выбранный элемент.
            object context = (sender as FrameworkElement).DataContext;
            // Assigning SelectedItem raises SelectionChanged, which updates the title before the
            // preview opens.
            QuestionsView.SelectedItem = context;

            //Показать контрол QuestionPreviewControl
            if (QuestionsView.SelectedIndex != -1)
                QuestionPreviewShow();
        }

        /// <summary>
        /// Метод вызывает запуск нового билета
        /// </summary>
        private void OnNextTicketClick(object sender, RoutedEventArgs e)
        {
            Service.SrvClient.RequestNewTicket();
        }
    }
}
