/*
 * Shows one exam question with its answers and lets the user pick, submit or leave it, by mouse or
 * keyboard. The data context is the question, and changing it re-enables both buttons and
 * reapplies the input state. Input is enabled or disabled by the preview mode and by the
 * question's ReadonlyMode flag, and the flag has the last word because InvalidateUI runs after
 * every mode change. Clicks, radio-button events and digit or Enter keys all lead to
 * BtnAccept_Click. That method sends the selection through SrvClient and then hands control back
 * to LessonPage.Current.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NetExamClient.NetExamSrvClient;
using NetExamClient.Service;
using Forward.Toolkit.Extensions;


namespace NetExamClient {
    /// <summary>
    /// Interaction logic for LessonQuestionPreview.xaml
    /// </summary>
    public partial class LessonQuestionPreview : UserControl {
        /// <summary>
        /// Null until the mode is first assigned; the public property reports Testing while it is
        /// null.
        /// </summary>
        private LessonQuestionPreviewMode? _lessonQuestionPreviewMode { get; set; }

        private QuestionContract Question
        {
            get
            {
                // Null whenever the data context is not a QuestionContract.
                return this.DataContext as QuestionContract;
            }
        }

        public LessonQuestionPreviewMode LessonQuestionPreviewMode
        {
            get
            {
                return _lessonQuestionPreviewMode ?? LessonQuestionPreviewMode.Testing;
            }
            set
            {
                // Reassigning the current mode does nothing, so the input state is only rebuilt on
                // a real change.
                if (_lessonQuestionPreviewMode != value)
                {
                    _lessonQuestionPreviewMode = value;
                    switch (_lessonQuestionPreviewMode)
                    {
                        case LessonQuestionPreviewMode.Testing:
                            EnableUserInput();
                            break;

                        case LessonQuestionPreviewMode.Preview:
                            DisableUserInput();
                            break;
                    }
                    // Runs after the switch, so a read-only question ends up disabled even when
                    // Testing was just chosen.
                    this.InvalidateUI();
                }
            }
        }

        private void EnableUserInput()
        {
            // Reads the backing field, so nothing happens while the mode was never assigned, even
            // though the property reports Testing.
            if (_lessonQuestionPreviewMode == LessonQuestionPreviewMode.Testing)
            {
                BtnAccept.Visibility = System.Windows.Visibility.Visible;
                comment.Visibility = System.Windows.Visibility.Collapsed;
                // The ?. skips the loop when Return yields its null fallback instead of a list of
                // answers.
                Question.Return(x => x.Answers.ToList(), null)?.ForEach(w => w.IsHitTestVisible = true);
            }
        }

        private void DisableUserInput()
        {
            BtnAccept.Visibility = System.Windows.Visibility.Collapsed;
            comment.Visibility = System.Windows.Visibility.Visible;
            Question.Return(x => x.Answers.ToList(), null)?.ForEach(w => w.IsHitTestVisible = false);
        }

        public LessonQuestionPreview() {
            InitializeComponent();
            // Each caption is read from the shared language table by key, with the literal as
            // fallback text.
            this.BtnAccept.Content = Forward.NetExam.Shared.Language.Instance.Get("LessonQuestionPreview.Accept", "Принять ответ");
            this.BtnGoBack.Content = Forward.NetExam.Shared.Language.Instance.Get("LessonQuestionPreview.GoBack", "Вернуться к списку вопросов");
        }

        private void BtnGoBack_Click(object sender, RoutedEventArgs e) {
            // Both buttons stay disabled until the next data-context change, except when reviewing
            // errors.
            if (LessonPage.Current != null && LessonPage.Current.LoadQuestionType != LoadQuestionType.ViewErrors)
            {
                EnabledControls(false);
            }
            // Clears the selection so a choice the user left without submitting is not kept.
            if (LessonQuestionPreviewMode == LessonQuestionPreviewMode.Testing)
            {
                foreach (var item in this.lbAnswers.ItemsSource as System.Collections.ObjectModel.ObservableCollection<NetExamClient.NetExamSrvClient.AnswerContract>)
                {
                    item.IsUserSelected = false;
                }
            }
            LessonPage.Current.QuestionPreviewHide();
        }

        private void BtnAccept_Click(object sender, RoutedEventArgs e) {
            // Needed because the keyboard and radio-button handlers call this method directly,
            // bypassing the button's own disabled state.
            if (BtnAccept.IsEnabled == false)
            {
                return;
            }
            var answers = this.lbAnswers.ItemsSource as System.Collections.ObjectModel.ObservableCollection<NetExamClient.NetExamSrvClient.AnswerContract>;

            // Nothing happens unless at least one answer is selected.
            if (answers.Any(a => a.IsUserSelected))
            {
                // On a failed send the view stays open with its controls enabled, so the user can
                // try again.
                if (!SrvClient.SendAnswer(answers))
                {
                    return;
                }
                (this.DataContext as QuestionContract).AnswerSent = true;

                LessonPage.Current.QuestionPreviewHide();
                LessonPage.Current.ValidateLesson();
                // Buttons stay disabled until another question is set as the data context.
                this.EnabledControls(false);
            }

        }

        private void EnabledControls(bool isEnabled) {
            BtnAccept.IsEnabled = isEnabled;
            BtnGoBack.IsEnabled = isEnabled;            
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.EnabledControls(true);
            this.InvalidateUI();            
        }

        private void InvalidateUI()
        {
            // True is given as the fallback value to Return.
            if (Question.Return(x => x.ReadonlyMode, true))
            {
                DisableUserInput();
            }
            else
            {
                EnableUserInput();
            }
        }

        public void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    // Only acts when the control is fully opaque and not reviewing errors.
                    if (BtnAccept.IsEnabled && this.Opacity == 1 && LessonPage.Current.LoadQuestionType != LoadQuestionType.ViewErrors)
                    {
                        this.BtnAccept_Click(null, null);
                    }
                    break;

                case Key.Escape:
                    if (this.BtnGoBack.IsEnabled && this.Opacity == 1)
                    {
                        this.BtnGoBack_Click(null, null);
                    }
                    break;

                // Digits 1–9 on either keyboard row map to zero-based answer indexes 0–8, e.g. key
                // 3 selects index 2.
                case Key.D1:
                case Key.NumPad1:
                    this.SetSelectAnswer(0);
                    break;

                case Key.D2:
                case Key.NumPad2:
                    this.SetSelectAnswer(1);
                    break;

                case Key.D3:
                case Key.NumPad3:
                    this.SetSelectAnswer(2);
                    break;

                case Key.D4:
                case Key.NumPad4:
                    this.SetSelectAnswer(3);
                    break;

                case Key.D5:
                case Key.NumPad5:
                    this.SetSelectAnswer(4);
                    break;

                case Key.D6:
                case Key.NumPad6:
                    this.SetSelectAnswer(5);
                    break;

                case Key.D7:
                case Key.NumPad7:
                    this.SetSelectAnswer(6);
                    break;

                case Key.D8:
                case Key.NumPad8:
                    this.SetSelectAnswer(7);
                    break;

                case Key.D9:
                case Key.NumPad9:
                    this.SetSelectAnswer(8);
                    break;
            }

        }

        private void SetSelectAnswer(int num)
        {
            // The final Count test drops keys past the last answer: with 4 answers, key 5 gives
            // num 4, and 4 > 4 fails.
            if (LessonQuestionPreviewMode != LessonQuestionPreviewMode.Preview && !(this.DataContext as QuestionContract).ReadonlyMode && BtnAccept.IsEnabled && this.Opacity == 1 && LessonPage.Current.LoadQuestionType != LoadQuestionType.ViewErrors && (this.lbAnswers.ItemsSource as System.Collections.ObjectModel.ObservableCollection<NetExamClient.NetExamSrvClient.AnswerContract>).Count > num)
            {
                lbAnswers.BeginInit();
                // Pressing the digit of the answer already selected submits it, so the same key
                // pressed twice picks and then confirms.
                if ((this.lbAnswers.ItemsSource as System.Collections.ObjectModel.ObservableCollection<NetExamClient.NetExamSrvClient.AnswerContract>)[num].IsUserSelected)
                {
                    this.BtnAccept_Click(this, new RoutedEventArgs());
                }
                else
                {
                    (this.lbAnswers.ItemsSource as System.Collections.ObjectModel.ObservableCollection<NetExamClient.NetExamSrvClient.AnswerContract>).ToList().ForEach(i => i.IsUserSelected = false);

                    (this.lbAnswers.ItemsSource as System.Collections.ObjectModel.ObservableCollection<NetExamClient.NetExamSrvClient.AnswerContract>)[num].IsUserSelected = true;
                }
                lbAnswers.EndInit();
            }
        }

        private void rbAnswer_Checked(object sender, RoutedEventArgs e)
        {
            var answer = (sender as RadioButton).DataContext as AnswerContract;
            if (answer == null)
            {
                return;
            }

            // Handles both the Click and Checked routed events and tells them apart by event name;
            // a click on an answer that is already selected submits it.
            if (e.RoutedEvent.Name == "Click")
            {
                if (answer.IsUserSelected)
                {
                    this.BtnAccept_Click(this, new RoutedEventArgs());
                }
            }
            else // Checked
            {
                var i = answer.Num;
                this.lbAnswers.BeginInit();
                (this.lbAnswers.ItemsSource as System.Collections.ObjectModel.ObservableCollection<NetExamClient.NetExamSrvClient.AnswerContract>).ToList().ForEach(it => { if (it.Num != i) { it.IsUserSelected = false; } });
                lbAnswers.EndInit();
            }

        }
    }
}
