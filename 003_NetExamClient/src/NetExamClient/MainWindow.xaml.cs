/*
 * The exam client's full-screen main window switches its frame between pages for each step of a
 * session. The steps are the idle screen, identity confirmation, instructions, ticket or theory
 * lessons, bonus questions, error review and results. Most Execute methods first check
 * SrvClient.ValidateConnection and wrap UI work in Dispatcher.Invoke so that background code can
 * call them. Each step refreshes the header from SrvClient.ClientInfo through UpdateInfo or
 * ClearInfo and drives MainViewModel.Current. Several steps then report the matching
 * ClientTestiongStatus to the server. The window registers itself in the static Current during
 * construction, and other code reaches it only through that property.
 */
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Security.Cryptography;
using NetExamClient.NetExamSrvClient;
using System.ComponentModel;
using ZalteRia;
using Forward.NetExam.Shared;
using NetExamClient.Controls;
using NetExamClient.Service;
using NetExamClient.Settings;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.WPF.MVVM;

namespace NetExamClient
{
    public partial class MainWindow : Window, IViewModelContainer<MainViewModel>
    {
        /// <summary>
        /// Procedure of the current client, copied from ClientInfo each time UpdateInfo runs; it is
        /// static, so other classes can read it without a window reference.
        /// </summary>
        public static TestProcedure TestProcedure;

        /// <summary>
        /// The localized title key ends with the product edition, so each edition can have its own
        /// title; the Russian text is the fallback when the key is missing, and a period is always
        /// appended.
        /// </summary>
        public static string MainWindowTitle { get { return Forward.NetExam.Shared.Language.Instance.Get("Common.ApplicationTitle"+CommonConfiguration.ProductEdition.ToString(),"Сетевой комплекс. Клиент")+"."; } }

        /// <summary>
        /// Set only in Window_Closed, just before the server connection is closed, so disconnect
        /// handling can tell that the shutdown is expected.
        /// </summary>
        public static bool IsClosing
        {
            get;
            set;
        }

        static MainWindow _current;
        public static MainWindow Current { get { return _current; } }
        /// <summary>
        /// Construction runs a startup check. On a bad workplace number or any exception from the
        /// default screen or the connection check, the window shows a message, shuts the
        /// application down and returns early. Only a successful start makes the window borderless
        /// and maximized.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            ViewModel = MainViewModel.Current;
            txTeacherInspector.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.TeacherInspectorCrane","Преподаватель: ");
            txStudent.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.Student_Crane", "Кандидат: ");
            txLeftQuestion.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.LeftQuestion", "Осталось вопросов: ");
            Title = MainWindowTitle;
            // Current must be assigned before Current.ExecuteDefault below, which would otherwise
            // dereference null.
            _current = this;
            try
            {
                // The settings row defaults to workplace 0, so an unconfigured client stops here
                // rather than connecting.
                if (Settings.ServiceSettings.Current.WorkPlaceNum < 1)
                {
                    MsgWindow.Show(String.Format(Forward.NetExam.Shared.Language.Instance.Get("MainWindow.NumberWorkPlace", "Номер рабочего места введен неверно. Введите значение от 1 до максимально допустимого для вашей лицензии.")), "", MsgWindowType.Informaton);
                    App.Current.Shutdown();
                    return;
                }

                Current.ExecuteDefault();
                SrvClient.ValidateConnection();
            }
            catch
            {
                MsgWindow.Show(Forward.NetExam.Shared.Language.Instance.Get("MainWindow.WrongConnectSettings", "Параметры подключения введены неверно."), "", MsgWindowType.Informaton);
                App.Current.Shutdown();
                return;
            }
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Close runs on the UI thread through Dispatcher.Invoke, so this can be called from a
        /// background thread; the caller waits until the close has run.
        /// </summary>
        public void Shutdown()
        {
            Dispatcher.Invoke(() => { Close(); });
        }

        /// <summary>
        /// Cancels closing only while Alt is held and F4 is down, so the student cannot leave with
        /// Alt+F4; the close button and Shutdown call Close without those keys pressed, so they
        /// pass.
        /// </summary>
        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt && Keyboard.IsKeyDown(Key.F4))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Decrypted material is removed before the connection is closed, and IsClosing is set
        /// before SrvClient.Close so code reacting to the disconnect can tell it is expected.
        /// Errors are ignored because the window is already gone; one while clearing still lets the
        /// connection close.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                try { Shared.EncryptAndCompressUtility.ClearDecryptedDirs(); } catch { }
                MainWindow.IsClosing = true;                
                NetExamClient.Service.SrvClient.Close();
            }
            catch { }
        }

        /// <summary>
        /// Resets the client to its idle screen: an empty msg shows the standard waiting prompt, a
        /// non-empty msg replaces it. Lesson state, header and any running lesson page are cleared,
        /// the server is told the status None, and a DefaultPage is shown. Everything runs inside
        /// Dispatcher.Invoke, so any thread may call it.
        /// </summary>
        public void ExecuteDefault(string msg = "", bool ShowCloseButton = true)
        {
            NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - картинка по умолчанию (ExecuteDefault)");
            Dispatcher.Invoke(new System.Action(() =>
            {
                // Clearing these texts hides the test kind and type from the previous session.
                MainViewModel.Current.TestKindText = null;
                MainViewModel.Current.TestTypeText = null;
                if (String.IsNullOrEmpty(msg))
                    tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.WaitLoadPersonalInfo", "Дождитесь появления на экране Ваших персональных данных.");
                else
                    tbInfo.Text = msg;
                if (LessonPage.Current != null)
                {
                    LessonPage.Current.Abort();
                }

                MainViewModel.Current.NewLessonItemButtonVisibility = Visibility.Collapsed;
                ClearInfo();
                if (LessonPage.Current != null)
                {
                    LessonPage.Current.Abort();
                }
                
                // SetClientStatus fails only after it has called ExecuteDefault itself with the
                // error message, which has reset the screen already; stopping here keeps it.
                if (SrvClient.IsOpen && !SrvClient.SetClientStatus(ClientTestiongStatus.None)) return;
                // Closes a video player window left open by a lesson; only the first one found is
                // closed.
                foreach (Window w in System.Windows.Application.Current.Windows)
                {
                    if (w is VideoPlayerWindow vpw)
                    {
                        vpw.Close();
                        break;
                    }
                }
                // The quit button is shown only when ShowCloseButton is true; the page receives
                // msg even when it is empty.
                DefaultPage dp = new DefaultPage { BtnQuit = { Visibility = (ShowCloseButton ? Visibility.Visible : Visibility.Collapsed) }, MessageText = msg }; 
                mainFrame.Navigate(dp);
            }));            
        }

        /// <summary>
        /// Shows the student's personal data for confirmation, then reports WaitItIsYou. The status
        /// is sent after navigation, and its result is not checked. Nothing happens when the
        /// connection check fails.
        /// </summary>
        public void ExecuteItIsYou(ClientInfo clientInfo)
        {
            NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - запрос на подтверждение (ExecuteItIsYou)");
            if (SrvClient.ValidateConnection())
            {
                Dispatcher.Invoke(new System.Action(() =>
                {
                    tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.AcceptPersonalInfo", "Подтвердите правильность Ваших персональных данных, нажав кнопку «Подтвердить данные». Если данные не верны, нажмите кнопку «Отмена».");
                    MainViewModel.Current.NewLessonItemButtonVisibility = Visibility.Collapsed;
                    ItIsYou page = new ItIsYou(clientInfo);
                    mainFrame.Navigate(page);
                    SrvClient.SetClientStatus(ClientTestiongStatus.WaitItIsYou);
                }));
            }
        }

        /// <summary>
        /// With executeInfo false, only the header, the hidden new-item button and the ViewInfo
        /// status are updated; the page and the instruction text stay as they were. With true,
        /// InfoPage is opened as well, but only after the server accepted the status.
        /// </summary>
        public void GetPreparedToLesson(bool executeInfo)
        {
            NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - обучающая картинка (ExecuteInfo)");
            if (SrvClient.ValidateConnection())
            {
                Dispatcher.Invoke(new System.Action(() =>
                {
                    if (executeInfo)
                    {
                        tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.ReadHelp", "Прочитайте инструкцию. Когда будете готовы, нажмите кнопку «Начать тестирование».");
                    }
                    MainViewModel.Current.NewLessonItemButtonVisibility = Visibility.Collapsed;
                    UpdateInfo();

                    if (!SrvClient.SetClientStatus(ClientTestiongStatus.ViewInfo)) return;

                    if (executeInfo)
                    {
                        mainFrame.Navigate(new InfoPage());
                    }
                }));
            }
        }

        public bool IsLessonStarted { get; private set; }

        /// <summary>
        /// Needs ClientInfo; the ticket is loaded on demand, and if it still cannot be obtained the
        /// call does nothing. The header and view-model state are updated before the connection
        /// check, so they change even when the lesson page is not opened.
        /// </summary>
        public void ExecuteStartLesson()
        {
            if (SrvClient.ClientInfo == null) return;
            if (SrvClient.Ticket == null) SrvClient.LoadTicket();
            if (SrvClient.Ticket != null)
            {
                Dispatcher.Invoke(new System.Action(() =>
                {
                    UpdateInfo();
                    MainViewModel.Current.CurrentLessonKind = SrvClient.ClientInfo.LessonKind;
                    MainViewModel.Current.NewLessonItemButtonVisibility = Visibility.Collapsed;
                    // A zero TimeOut means the lesson is untimed, so the countdown is hidden.
                    MainViewModel.Current.TimerVisibility = (SrvClient.ClientInfo.TimeOut == TimeSpan.Zero ? Visibility.Collapsed : Visibility.Visible);
                    MainViewModel.Current.TestPassingProgressVisibility = Visibility.Visible;
                    MainViewModel.Current.IsWaitingForNewLessonItem = false;
                                        
                    if (SrvClient.ValidateConnection())
                    {
                        tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.SelectQuestionByPicture", "Выберите интересующий Вас вопрос, нажав на его изображение.");
                        NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - основные вопросы (ExecuteStartLesson)");
                        LessonPage LP = new LessonPage();
                        LP.LoadQuestions(LoadQuestionType.Ticket);
                        mainFrame.Navigate(LP);
                    }
                }));
            }
        }

        /// <summary>
        /// Unlike ExecuteStartLesson, this sets tbInfo directly without Dispatcher.Invoke, so it
        /// must be called on the UI thread; the bonus questions come from the already loaded
        /// ticket.
        /// </summary>
        public void ExecuteStartBonusLesson()
        {
            MainViewModel.Current.NewLessonItemButtonVisibility = Visibility.Collapsed;                                    
            tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.SelectQuestionByPicture", "Выберите интересующий Вас вопрос, нажав на его изображение.");
            NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - дополнительные вопросы (ExecuteStartBonusLesson)");
            if (SrvClient.ValidateConnection())
            {
                LessonPage LP = new LessonPage();
                LP.LoadQuestions(LoadQuestionType.TicketBonus);
                mainFrame.Navigate(LP);
            }
        }

        /// <summary>
        /// Reopens the current ticket in error-review mode; it does nothing without a ticket and
        /// skips the connection check. The new-test button appears only when the server allows
        /// another ticket.
        /// </summary>
        public void ExecuteViewErrors()
        {
            if (SrvClient.Ticket != null)
            {
                if(SrvClient.ClientInfo != null && SrvClient.ClientInfo.IsCanNewTicket)
                {
                    MainViewModel.Current.NewLessonItemButtonVisibility = Visibility.Visible;
                    Btn_GetNewQuestion.Content = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.GetNewTest", "Новый тест");
                }
                tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.SelectQuestionByPicture", "Выберите интересующий Вас вопрос, нажав на его изображение.");
                NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - просморт ошибок (ExecuteViewErrors)");
                LessonPage LP = new LessonPage();
                LP.LoadQuestions(LoadQuestionType.ViewErrors);
                mainFrame.Navigate(LP);
            }
        }

        /// <summary>
        /// Use this from background threads; ExecuteResult itself touches controls directly.
        /// </summary>
        internal void ExecuteResultInUIThread(ResultPageType ResultType)
        {
            Dispatcher.Invoke(new System.Action(() => { ExecuteResult(ResultType); }));
        }

        /// <summary>
        /// For tests, correctness is read before ValidateTryAgain. If the method grants another
        /// try, bonus questions are offered and no final status is sent. Otherwise the result page
        /// opens with one of four messages, chosen by correctness and by whether a new ticket is
        /// allowed. For theory, the result page is followed by TheoryRead. Other lesson kinds only
        /// hide the new-item button.
        /// </summary>
        internal void ExecuteResult(ResultPageType ResultType)
        {
            MainViewModel.Current.NewLessonItemButtonVisibility = Visibility.Collapsed;
            NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - показать результат (ExecuteResult) ResultType = "+ResultType.ToString());
            if (SrvClient.ValidateConnection())
            {
                if (SrvClient.ClientInfo.LessonKind == LessonKind.Test)
                {
                    bool isCorrect = LessonUtility.IsCorrect();
                    LessonUtility.ValidateTryAgain();
                    if (LessonUtility.TryAgain)
                    {
                        mainFrame.Navigate(new TicketBonusInfo());
                        tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.AdvancedQuestion", "В процессе тестирования Вами были допущены ошибки. В соответствии с методикой тестирования Вам предложено ответить на дополнительные вопросы за дополнительное время. Нажмите кнопку «Ответить на дополнительные вопросы».");
                    }
                    else
                    {
                        ResultPage RP = new ResultPage();
                        RP.ResultPageType = ResultType;
                        mainFrame.Navigate(RP);
                        if (isCorrect)
                        {
                            tbInfo.Text = (SrvClient.ClientInfo.IsCanNewTicket ? Forward.NetExam.Shared.Language.Instance.Get("MainWindow.ExamCompleteCorrectWithNewTest", "Экзамен завершен. Чтобы прочесть комментарий к вопросам и проверить правильность Ваших ответов, нажмите кнопку «Посмотреть ошибки». Также Вы можете запросить новый тест у преподавателя, кликнув по кнопке «Новый тест».") : Forward.NetExam.Shared.Language.Instance.Get("MainWindow.ExamCompleteCorrect", "Экзамен завершен. Чтобы прочесть комментарии к вопросам и проверить правильность Ваших ответов, нажмите кнопку «Посмотреть ошибки».")); 
                        }
                        else
                        {
                            tbInfo.Text = (SrvClient.ClientInfo.IsCanNewTicket ? Forward.NetExam.Shared.Language.Instance.Get("MainWindow.ExamCompleteUnCorrectWithNewTest", "Экзамен завершен. Чтобы прочесть комментарий к вопросам и проверить правильность Ваших ответов, нажмите кнопку «Посмотреть ошибки». Также Вы можете запросить новый тест у преподавателя, кликнув по кнопке «Новый тест».") : Forward.NetExam.Shared.Language.Instance.Get("MainWindow.ExamCompleteUnCorrect", "Экзамен завершен. Чтобы прочесть комментарии к вопросам и проверить правильность Ваших ответов, нажмите кнопку «Посмотреть ошибки».")); 
                        }
                        // The final status goes to the server inside
                        // NetExamHelper.callFunctionFromThread. A pending WithoutMark flag wins
                        // over success or fail and is reset to null, so it applies to a single
                        // result.
                        NetExamHelper.callFunctionFromThread(() => {
                            if (NetExamClient.Service.SrvClient.WithoutMark != null && NetExamClient.Service.SrvClient.WithoutMark.Value)
                            {
                                NetExamClient.Service.SrvClient.SetClientStatus(ClientTestiongStatus.WithoutMark);
                                NetExamClient.Service.SrvClient.WithoutMark = null;
                            }
                            else if (isCorrect) SrvClient.SetClientStatus(ClientTestiongStatus.Success);
                            else if (!isCorrect) SrvClient.SetClientStatus(ClientTestiongStatus.Fail);
                        });
                    }
                }
                if (SrvClient.ClientInfo.LessonKind == LessonKind.Theory)
                {
                    ResultPage RP = new ResultPage();
                    RP.ResultPageType = ResultType;
                    mainFrame.Navigate(RP);
                    tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.TheoryFinished","Вы закончили изучение теории для получения новых разделов нажмите кнопку «Новый материал».");
                    NetExamHelper.callFunctionFromThread(()=>{
                                        SrvClient.SetClientStatus(ClientTestiongStatus.TheoryRead);
                    });
                }
            }
        }

        /// <summary>
        /// Does nothing without ClientInfo, leaving the previous header in place. Otherwise it
        /// fills the header from ClientInfo and stores TestProcedure in the static field.
        /// </summary>
        private void UpdateInfo()
        {
            if (SrvClient.ClientInfo == null) return;
            tbWorkPlaceNum.Text = Settings.ServiceSettings.Current.WorkPlaceNum.ToString();
            tbInsperctorName.Text = SrvClient.ClientInfo.InspectorName;
            TestProcedure = SrvClient.ClientInfo.TestProcedure;
            // The fallback array is indexed by the enum's integer value before the lookup runs.
            // The value must therefore be 0 to 5 to pick one of the six default names.
            tbMetodik.Text = Forward.NetExam.Shared.Language.Instance.Get("TestProcedure_" + SrvClient.ClientInfo.TestProcedure.ToString(), new[] { "ПДД: Старая методика", "ПДД: Новая методика", "ОГ: базовый курс", "Машинист экскаватора", "Трактор", "ОГ: спец. курс по перевозке грузов в цистернах" }[(int)SrvClient.ClientInfo.TestProcedure]);
            tbStudentName.Text = SrvClient.ClientInfo.Name;
            MainViewModel.Current.LessonItemName = SrvClient.ClientInfo.LessonItemName;
            // Each component is padded to two digits: 1 h 5 min 30 s gives "01:05:30". Hours is
            // the TimeSpan hours component (0–23), so a 25-hour limit shows as "01:00:00".
            tbTimeOut.Text = String.Format("{0}:{1}:{2}",
                SrvClient.ClientInfo.TimeOut.Hours < 10 ? "0" + SrvClient.ClientInfo.TimeOut.Hours.ToString() : SrvClient.ClientInfo.TimeOut.Hours.ToString(),
                SrvClient.ClientInfo.TimeOut.Minutes < 10 ? "0" + SrvClient.ClientInfo.TimeOut.Minutes.ToString() : SrvClient.ClientInfo.TimeOut.Minutes.ToString(),
                SrvClient.ClientInfo.TimeOut.Seconds < 10 ? "0" + SrvClient.ClientInfo.TimeOut.Seconds.ToString() : SrvClient.ClientInfo.TimeOut.Seconds.ToString()
                );
        }

        /// <summary>
        /// The workplace number stays visible because it comes from local settings, not from the
        /// session; the question counters are reset to zero.
        /// </summary>
        private void ClearInfo()
        {
            tbWorkPlaceNum.Text = Settings.ServiceSettings.Current.WorkPlaceNum.ToString();
            tbInsperctorName.Text = string.Empty;
            tbMetodik.Text = string.Empty;
            tbStudentName.Text = string.Empty;
            tbTimeOut.Text = string.Empty;
            MainViewModel.Current.QuestionCount = 0;
            MainViewModel.Current.RemainingNumberOfQuestions = 0;
        }

        private void Window_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// After the request is sent, a test is reopened in error review so the student can keep
        /// browsing answers while waiting for the teacher.
        /// </summary>
        private void Btn_GetNewQuestion_Click(object sender, RoutedEventArgs e)
        {
            if (SrvClient.ClientInfo == null) return;
            ExecuteNotifyLearningComplete();
            if (SrvClient.ClientInfo.LessonKind == LessonKind.Test)
            {
                ExecuteViewErrors();
            }
        }

        /// <summary>
        /// Marks the view model as waiting and shows that the request was sent; both happen even if
        /// the connection check then fails and no notification goes out. tbInfo is set outside the
        /// dispatcher, so the method must run on the UI thread.
        /// </summary>
        public void ExecuteNotifyLearningComplete()
        {
            if (SrvClient.ClientInfo == null) return;
            if (SrvClient.ClientInfo.LessonKind == LessonKind.Theory)
            {
                MainViewModel.Current.IsWaitingForNewLessonItem = true;                
                tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.NotificationSent", "Запрос отправлен преподавателю");
            }
            else
            {
                MainViewModel.Current.IsWaitingForNewLessonItem = true;
                tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.NotificationSent", "Запрос отправлен преподавателю");
            }
            
            if (SrvClient.ValidateConnection())
            {
                Dispatcher.Invoke(new System.Action(() =>
                {
                    SrvClient.NotifyLearningFinished(SrvClient.ClientInfo.LessonKind);
                }));
            }
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Keys are passed to the question preview only when a lesson page exists, its preview is
        /// open and the lesson is a test; a null ClientInfo yields null from Return and counts as
        /// not a test.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            LessonPage.Current
                ?.If(x => x.IsQuestionPreviewShown)
                ?.Do(l =>
                {
                    if (NetExamClient.Service.SrvClient.ClientInfo?.Return(x => x.LessonKind == LessonKind.Test, false) == true)
                    {                        
                        LessonPage.Current.questionPreview.UserControl_KeyDown(sender, e);
                    }
                });
        }

        /// <summary>
        /// Theory counterpart of ExecuteStartLesson: the chapter is loaded on demand, the progress
        /// bar is hidden, and the new-item button reads "new material", so the student can ask for
        /// the next article.
        /// </summary>
        public void ExecuteStartLessonTheory()
        {

            if (SrvClient.ClientInfo == null) return;
            if (SrvClient.Chapter == null) SrvClient.LoadTheory();
            if (SrvClient.Chapter != null)
            {
                Dispatcher.Invoke(new System.Action(() =>
                {
                    UpdateInfo();
                    MainViewModel.Current.CurrentLessonKind = SrvClient.ClientInfo.LessonKind;
                    MainViewModel.Current.TimerVisibility = (SrvClient.ClientInfo.TimeOut == TimeSpan.Zero ? Visibility.Collapsed : Visibility.Visible);
                    MainViewModel.Current.TestPassingProgressVisibility = Visibility.Collapsed;
                    MainViewModel.Current.NewLessonItemButtonVisibility = Visibility.Visible;
                    Btn_GetNewQuestion.Content = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.GetNewMaterial", "Новый материал");
                    MainViewModel.Current.IsWaitingForNewLessonItem = false;
                    if (SrvClient.ValidateConnection())
                    {
                        tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.NewMaterialInstruction", "По окончанию изучения теории нажмите кнопку \"Новый материал\", чтобы уведомить преподавателя и запросить следующую статью.");
                        NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - теория (ExecuteStartLessonTheory)");
                        LessonPage LP = new LessonPage();
                        LP.LoadQuestions(LoadQuestionType.Theory);
                        mainFrame.Navigate(LP);
                    }
                }));
            }
        }

        /// <summary>
        /// Opens the debug question set without a connection check, a dispatcher or a status
        /// update. The new-item button is hidden on the control itself rather than through the view
        /// model, and the page is assigned to Frame.Content instead of navigated.
        /// </summary>
        public void ExecuteDebug()
        {
            Btn_GetNewQuestion.Visibility = Visibility.Collapsed;
            tbInfo.Text = Forward.NetExam.Shared.Language.Instance.Get("MainWindow.SelectQuestionByPicture", "Выберите интересующий Вас вопрос, нажав на его изображение.");
            NetExamClient.Settings.ServiceSettings.LoggerWrite("Окно - основные вопросы (ExecuteStartLesson)");
            LessonPage LP = new LessonPage();
            LP.LoadQuestions(LoadQuestionType.Debug);
            mainFrame.Content = LP;
        }

        /// <summary>
        /// Lets background code show a message on the UI thread.
        /// </summary>
        public void ShowMsgBox(string msg)
        {
            Dispatcher.Invoke(new System.Action(() =>
            {
                MsgWindow.Show(msg, "", MsgWindowType.Informaton);
            }));
        }

        /// <summary>
        /// The view model is kept in DataContext, so XAML bindings see it; the getter returns null
        /// when DataContext holds something else.
        /// </summary>
        public MainViewModel ViewModel { get => this.DataContext as MainViewModel; set => this.DataContext = value; }
    }
}
