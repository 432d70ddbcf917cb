/*
 * Data contracts exchanged with the exam service: the client's session settings, questions with
 * their answer options, theory chapters and articles, and the enums they use. QuestionContract and
 * TheoryArticleContract both implement ILessonSubItemContract, and TheoryChapterContract returns
 * its articles through ILessonItemContract.SubItems, so one view can walk test and theory content
 * alike. Both sub-item types refresh their bindings through UpdateState, which raises
 * PropertyChanged for each public property except the two image arrays. ClientInfo turns the
 * literal "none" into an empty string for its category and test type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Windows;
using NetExam.DocFlowExtensions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using NetExam.FlowDocExtension;

namespace NetExamClient.NetExamSrvClient
{
    /// <summary>
    /// Session settings the service sends for an authenticated client. ToString lists every public
    /// property as Name=Value; pairs, e.g. "IsOk=True;", and leaves the value blank after the = for
    /// nulls.
    /// </summary>
    [DataContract]
    public class ClientInfo
    {
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsOk { get; set; }
        private string _categoryName;
        [DataMember]
        public string CategoryName
        {
            get
            {
                return _categoryName;
            }
            set
            {
                // This setter also runs when the serializer fills the DataMember property, so a
                // received "none" is stored as an empty string.
                _categoryName = EraseIfNone(value);
            }
        }

        [DataMember]
        public string TicketCategory { get; set; }

        [DataMember]
        public TestProcedure TestProcedure { get; set; }

        [DataMember]
        public System.TimeSpan TimeOut { get; set; }

        [DataMember]
        public bool ShowErrors { get; set; }

        [DataMember]
        public Guid StudentId { get; set; }

        [DataMember]
        public Int32? ErrorCount { get; set; }
        [DataMember]
        public string InspectorName { get; set; }

        [DataMember]
        public bool IsCanNewTicket { get; set; }

        [DataMember]
        public bool AllowAnswerAllQuestion { get; set; }

        [DataMember]
        public DateTime? Birthday { get; set; }

        [DataMember]
        public LessonKind LessonKind { get; set; }

        [DataMember]
        public string LessonItemName { get; set; }

        [DataMember]
        public bool IsInspector { get; set; }

        [DataMember]
        public string TestKindName { get; set; }

        private string _testTypeName;
        [DataMember]
        public string TestTypeName
        {
            get
            {
                return _testTypeName;
            }
            set
            {
                // Same normalization as CategoryName.
                _testTypeName = EraseIfNone(value);
            }
        }

        public override string ToString()
        {
            string result = string.Empty;
            // Reflection returns properties in no guaranteed order, so don't parse this string by
            // position.
            foreach(PropertyInfo pi in this.GetType().GetProperties())
            {
                result += string.Format("{0}={1};", pi.Name, (pi.GetValue(this, null) ?? string.Empty).ToString());
              
            }
            return result;
        }

        static string EraseIfNone(string value)
        {
            // Only the exact lowercase "none" is erased; "None", null and every other value pass
            // through unchanged.
            return value == "none" ? string.Empty : value;
        }
    }

    /// <summary>
    /// A test question with its answer options. The derived properties report whether the user has
    /// answered and whether that choice counts as correct.
    /// </summary>
    [DataContract]
    public class QuestionContract : INotifyPropertyChanged, ILessonSubItemContract, ICloneable
    {
        public QuestionContract()
        {
            // Answers starts empty so that IsUserCommited and IsAnswersCorrected don't call Count
            // on a null collection for a new question.
            this.Answers = new ObservableCollection<AnswerContract>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void ExecutePropertyChanged(string PropName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(PropName));
        }

        /// <summary>
        /// Raises PropertyChanged for each public property, computed ones included, so bindings
        /// re-read values changed without notification. Image and BigImage are skipped, so bindings
        /// to them are not refreshed here.
        /// </summary>
        public void UpdateState()
        {
            List<string> ignoreProps = new List<string>()
            {
                "Image", "BigImage"
            };
            PropertyInfo[] props = this.GetType().GetProperties();
            foreach(PropertyInfo pi in props)
            {
                if (ignoreProps.Contains(pi.Name))
                    continue;
                ExecutePropertyChanged(pi.Name);
            }
        }



        [DataMember]
        public Guid ID { get; set; }
        [DataMember]
        public int Num { get; set; }
        [DataMember]
        public String QuestionText { get; set; }
        [DataMember]
        public ObservableCollection<AnswerContract> Answers { get; set; }
        [DataMember]
        public String Comments { get; set; }

        [DataMember]
        public System.Byte[] Image { get; set; }

        [DataMember]
        public System.Byte[] BigImage { get; set; }

        [DataMember]
        public bool IsViewNow { get; set; }

        /// <summary>
        /// ReadonlyMode and AnswerSent are client-side state kept out of serialization.
        /// </summary>
        [IgnoreDataMember]
        public bool ReadonlyMode { get; set; }

        /// <summary>
        /// True once any answer is selected; false for an empty Answers list.
        /// </summary>
        public bool IsUserCommited
        {
            get
            {
                return Answers.Count(a => a.IsUserSelected) > 0;
            }
        }
        /// <summary>
        /// Counts answers that are both selected and correct, and requires exactly one. One correct
        /// plus one wrong selection gives 1 and passes, two correct selections give 2 and fail, and
        /// no selection gives 0.
        /// </summary>
        public bool IsAnswersCorrected
        {
            get
            {
                return Answers.Count(a => a.IsUserSelected && a.IsCorrect) == 1;
            }
        }

        /// <summary>
        /// Groups questions into blocks of five by Num, e.g. Num 12 falls in 11–15 and gives 3. Any
        /// Num below 1 or above 20 throws.
        /// </summary>
        public int BlockNum
        {
            get
            {
                if (Num >= 1 && Num <= 5)
                {
                    return 1;
                }
                else if (Num >= 6 && Num <= 10)
                {
                    return 2;
                }
                else if (Num >= 11 && Num <= 15)
                {
                    return 3;
                }
                else if (Num >= 16 && Num <= 20)
                {
                    return 4;
                }
                throw new Exception("GetBlockNum - Нет такого блока");
            }
        }

        /// <summary>
        /// These members map question fields onto ILessonSubItemContract. A question has no parent
        /// LessonItem and is never a video.
        /// </summary>
        public bool IsCorrectAnswered => IsAnswersCorrected;

        public string MainText => QuestionText;

        public string AdditionalText => this.Comments;

        public ILessonItemContract LessonItem => null;

        public bool IsVideo => false;

        [IgnoreDataMember]
        public bool AnswerSent { get; set; }

        #region ICloneable Members

        /// <summary>
        /// A shallow copy would share the Answers collection, so it is rebuilt from clones of each
        /// answer. Image and BigImage arrays stay shared with the original.
        /// </summary>
        public object Clone()
        {
            QuestionContract clone = (QuestionContract)this.MemberwiseClone();
            clone.Answers = new ObservableCollection<AnswerContract>(Answers.Select(x => (AnswerContract)x.Clone()));
            return clone;

        }

        #endregion ICloneable Members
    }

    /// <summary>
    /// A theory chapter; SubItems reads Articles on each access and exposes them as sub-items.
    /// </summary>
    [DataContract]
    public class TheoryChapterContract : ILessonItemContract
    {
        public TheoryChapterContract()
        {
            Articles = new ObservableCollection<TheoryArticleContract>();
        }
        [DataMember] public ContentCategories TheoryKind { get; set; }
        [DataMember] public ObservableCollection<TheoryArticleContract> Articles { get; set; }

        public IEnumerable<ILessonSubItemContract> SubItems => Articles;
        
    }

    /// <summary>
    /// A theory article shown through the same sub-item interface as questions. As non-test content
    /// it reports block 0, is never committed and is always correctly answered.
    /// </summary>
    [DataContract]
    public class TheoryArticleContract : INotifyPropertyChanged, ILessonSubItemContract
    {

        #region Properties

        [DataMember]
        public System.Guid ID { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public bool IsViewNow { get; set; }
        [DataMember]
        public System.Byte[] Image { get; set; }

        [DataMember]
        public System.Byte[] BigImage { get; set; }

        [DataMember]
        public string ChapterName { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void ExecutePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public void UpdateState()
        {
            string[] ignoreProps = new string[]
            {
                "Image", "BigImage"
            };
            var props = this.GetType().GetProperties();
            foreach (PropertyInfo pi in props)
            {
                if (ignoreProps.Contains(pi.Name))
                    continue;
                ExecutePropertyChanged(pi.Name);
            }

        }
        #endregion
        public int BlockNum => 0;

        public bool IsUserCommited => false;

        public bool IsCorrectAnswered => true;

        /// <summary>
        /// The article body becomes MainText and its title becomes AdditionalText.
        /// </summary>
        public string MainText => this.Text;

        public string AdditionalText => this.Title;

        public ILessonItemContract LessonItem => null;

        /// <summary>
        /// Treats Text as a file path and reports a video when its directory part contains "video"
        /// in any case. For example, "media\Video\intro.mp4" has directory "media\Video" and gives
        /// true, while text with no separator has an empty directory and gives false.
        /// </summary>
        public bool IsVideo
        {
            get
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    // Path.GetDirectoryName can throw on malformed path text, such as illegal
                    // characters on .NET Framework; such text is treated as not a video.
                    try
                    {
                        string dir = Path.GetDirectoryName(Text);
                        // A root path such as "C:\" yields a null directory, hence the null check.
                        return dir != null && dir.ToUpperInvariant().Contains("VIDEO");
                    }
                    catch
                    {
                    }
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Members travel by name through EnumMember, so renaming one changes what the other side
    /// receives.
    /// </summary>
    [DataContract]
    public enum ClientTestiongStatus
    {
        /// <summary>
        /// Неопределенное состояние
        /// </summary>
        [EnumMember]
        None,

        /// <summary>
        /// Ждать клиента. Работаем с информацией клиента
        /// </summary>
        [EnumMember]
        WaitItIsYou,

        /// <summary>
        /// Просмотр информации о клиенте после аутентификации
        /// </summary>
        [EnumMember]
        ViewInfo,

        /// <summary>
        /// Процедура тестирования билета
        /// </summary>
        [EnumMember]
        ProcessingTicket,

        /// <summary>
        /// Вариант ЭКЗАМЕН сдан экзамен
        /// </summary>
        [EnumMember]
        Success,

        /// <summary>
        /// Состояние Вариант ЭКЗАМЕН не сдан
        /// </summary>
        [EnumMember]
        Fail,

        /// <summary>
        /// Вариант ТРЕНАЖЕР. Процедура тестирование билета
        /// </summary>
        [EnumMember]
        ProcessingTicketBonus,

        /// <summary>
        /// Состояние ПРОСМОТР ОШИБОК - используется для процедур и теории.
        /// </summary>
        [EnumMember]
        ViewErrors,

        /// <summary>
        /// Читаем теорию. Используется только для НЕ ТЕСТИРОВАНИЯ.
        /// </summary>
        [EnumMember]
        ReadTheoryArticles,

        /// <summary>
        /// Только экран информации - нет результата
        /// </summary>
        [EnumMember]
        WithoutMark,

        /// <summary>
        /// Теория изучена: учащийся закончил читать выданный материал.
        /// </summary>
        [EnumMember]
        TheoryRead,
    }

    /// <summary>
    /// Every value except UserGenerated and None counts as read-only through IsReadonly.
    /// </summary>
    [DataContract]
    public enum ContentCategories
    {

        [EnumMember]
        Standard,	//Стандартный

        [EnumMember]
        UserGenerated,	//Пользовательский

        [EnumMember]
        Official,	//Официальный

        [EnumMember]
        None,

        [EnumMember]
        Opops,

        [EnumMember]
        Theory,	//Теория

        [EnumMember]
        TheoryForAdmins,	//Теория для администраторов

        [EnumMember]
        WebCategory,	//Веб-страница

        [EnumMember]
        TextQF	//Текст
    }

    /// <summary>
    /// Undefined is 0, the value an unset LessonKind holds.
    /// </summary>
    public enum LessonKind
    {
        Undefined,
        Test,
        Theory
    }

    

    /// <summary>
    /// p_old is 0, so an unset TestProcedure reads as p_old.
    /// </summary>
    public enum TestProcedure
    {
        p_old,
        p_new,
        p_dopog,
        p_excavator,
        p_crane,
        p_dopog_cistern
    }
    


    /// <summary>
    /// A lesson seen as a sequence of sub-items, either questions or theory articles.
    /// </summary>
    public interface ILessonItemContract
    {

        IEnumerable<ILessonSubItemContract> SubItems { get; }

    }

    /// <summary>
    /// The shared shape of questions and theory articles; only Image and BigImage are settable.
    /// </summary>
    public interface ILessonSubItemContract
    {

        Byte[] Image { get; set; }

        Byte[] BigImage { get; set; }

        int BlockNum { get; }
        bool IsUserCommited { get; }
        bool IsCorrectAnswered { get; }
        string MainText { get; }
        string AdditionalText { get; }
        ILessonItemContract LessonItem { get; }

    }

}
