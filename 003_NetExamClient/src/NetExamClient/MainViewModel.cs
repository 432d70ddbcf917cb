/*
 * Holds what the main window shows about the current lesson: the test kind and type texts, the
 * item name, which of the new-item button, timer and progress bar are visible, and question
 * counters. All properties share one setter path through UpdateProperty, so PropertyChanged fires
 * only when a value really changes. Pages and server callbacks reach the state through the static
 * Current instance rather than their own copies.
 */
using System.Linq;
using System.Windows;
using Forward.Toolkit.MVVM;
using NetExamClient.NetExamSrvClient;

namespace NetExamClient
{
    /// <summary>
    /// State of the main window that the lesson pages and the server callbacks change; the main
    /// window shows it through bindings.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private string _testKindText;
        private string _testTypeText;
        private string _lessonItemName;
        /// <summary>
        /// The new-item button, the timer and the test progress start Collapsed, so they stay
        /// hidden until a lesson sets them to Visible.
        /// </summary>
        private Visibility _newLessonItemButtonVisibility = Visibility.Collapsed;
        private Visibility _timerVisibility = Visibility.Collapsed;
        private Visibility _testPassingProgressVisibility = Visibility.Collapsed;
        private LessonKind _currentLessonKind;
        private bool _isWaitingForNewLessonItem;
        private int _questionCount;
        private int _remainingNumberOfQuestions;

        /// <summary>The one view model of the main window.</summary>
        public static MainViewModel Current { get; } = new MainViewModel();

        public string TestKindText
        {
            get => _testKindText;
            // UpdateProperty compares the old and new text with the default equality comparer and
            // returns early on a match, so assigning the same string again raises no notification.
            set => UpdateProperty(() => TestKindText, ref _testKindText, value);
        }

        public string TestTypeText
        {
            get => _testTypeText;
            set => UpdateProperty(() => TestTypeText, ref _testTypeText, value);
        }

        public string LessonItemName
        {
            get => _lessonItemName;
            set => UpdateProperty(() => LessonItemName, ref _lessonItemName, value);
        }

        public Visibility NewLessonItemButtonVisibility
        {
            get => _newLessonItemButtonVisibility;
            // The property name for the notification is read from the lambda, so it stays in step
            // with the property's actual name.
            set => UpdateProperty(() => NewLessonItemButtonVisibility, ref _newLessonItemButtonVisibility, value);
        }

        public Visibility TimerVisibility
        {
            get => _timerVisibility;
            set => UpdateProperty(() => TimerVisibility, ref _timerVisibility, value);
        }

        public Visibility TestPassingProgressVisibility
        {
            get => _testPassingProgressVisibility;
            set => UpdateProperty(() => TestPassingProgressVisibility, ref _testPassingProgressVisibility, value);
        }

        public LessonKind CurrentLessonKind
        {
            get => _currentLessonKind;
            set => UpdateProperty(() => CurrentLessonKind, ref _currentLessonKind, value);
        }

        /// <summary>True while the learner waits for the examiner to hand out the next lesson item.</summary>
        public bool IsWaitingForNewLessonItem
        {
            get => _isWaitingForNewLessonItem;
            set => UpdateProperty(() => IsWaitingForNewLessonItem, ref _isWaitingForNewLessonItem, value);
        }

        public int QuestionCount
        {
            get => _questionCount;
            // QuestionCount and RemainingNumberOfQuestions are set independently; nothing here
            // keeps the remaining number at or below the count.
            set => UpdateProperty(() => QuestionCount, ref _questionCount, value);
        }

        public int RemainingNumberOfQuestions
        {
            get => _remainingNumberOfQuestions;
            set => UpdateProperty(() => RemainingNumberOfQuestions, ref _remainingNumberOfQuestions, value);
        }

        /// <summary>The kind of test with the candidate's category, e.g. "Экзамен, B".</summary>
        public void SetTestKindText(string testKindName, string categoryName)
        {
            // Blank or null parts are dropped before joining, so ("Экзамен", null) gives "Экзамен"
            // with no trailing comma, and two blank parts give an empty text.
            TestKindText = string.Join(", ", new[] { testKindName, categoryName }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }
    }
}
