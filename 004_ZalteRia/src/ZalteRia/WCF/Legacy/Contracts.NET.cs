/*
 * Question and ticket data contracts: a ticket holds questions, and each question holds answers.
 * AcceptAnswer copies the user's selections into each answer's IsUserSelected flag. Computed
 * properties that are not serialized derive correctness, block number and error count from those
 * flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace ZalteRia.WCF.Legacy
{
    [DataContract]
    public class QuestionContract : INotifyPropertyChanged
    {
        public QuestionContract()
        {
            Answers = new ObservableCollection<AnswerContract>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void ExecutePropertyChanged(string PropName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged for every public property found by reflection, except ones named
        /// Image or BigImage. Computed properties such as IsAnswered are included, so listeners
        /// re-read them after the answers change.
        /// </summary>
        public void UpdateState()
        {
            var exceptedList = new List<string> {"Image", "BigImage"};
            foreach (PropertyInfo propEl in GetType().GetProperties())
            {
                if (exceptedList.Contains(propEl.Name))
                    continue;
                ExecutePropertyChanged(propEl.Name);
            }
        }

        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public Int32 Num { get; set; }

        [DataMember]
        public Int32 ThemeNum { get; set; }

        [DataMember]
        public Int32 TicketNum { get; set; }

        [DataMember]
        public Int32 QuestionNum { get; set; }

        [DataMember]
        public String QuestionText { get; set; }

        private ObservableCollection<AnswerContract> _answers;

        [DataMember]
        public ObservableCollection<AnswerContract> Answers
        {
            get { return _answers; }
            set { _answers = value; }
        }

        [DataMember]
        public String Comments { get; set; }

        [DataMember]
        public Guid ImageId { get; set; }

        [DataMember]
        public Boolean IsViewNow { get; set; }

        public Boolean IsAnswered
        {
            get { return Answers.Any(a => a.IsUserSelected); }
        }

        /// <summary>
        /// True when at least one selected answer is correct, even if wrong answers are selected as
        /// well. False when nothing is selected.
        /// </summary>
        public Boolean IsAnswerCorrect
        {
            get { return Answers.Any(a => (a.IsUserSelected && a.IsCorrect)); }
        }

        /// <summary>
        /// Groups questions five to a block for Num 1 to 150. Num 1 to 5 give 1, Num 6 gives 1 +
        /// 5/5 = 2, and Num 150 gives 30. Any value outside that range throws.
        /// </summary>
        public Int32 BlockNum
        {
            get
            {
                if (Num < 1 || Num > 150)
                    throw new Exception("GetBlockNum - Нет такого блока");

                return 1 + (Num - 1)/5;
            }
        }
    }

    [DataContract]
    public class TicketContract
    {
        public TicketContract()
        {
            Questions = new ObservableCollection<QuestionContract>();
        }

        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public ObservableCollection<QuestionContract> Questions { get; set; }

        /// <summary>
        /// Finds the question by the first answer's QuestionId, then copies each IsUserSelected
        /// onto the answer with the same Num. Empty input, or an id or Num with no match, makes
        /// First throw InvalidOperationException.
        /// </summary>
        public void AcceptAnswer(IEnumerable<AnswerContract> answers)
        {
            var q = Questions.First(a => a.ID == answers.First().QuestionId);

            foreach (var answer in answers)
            {
                q.Answers.First(a => a.Num == answer.Num).IsUserSelected = answer.IsUserSelected;
            }
        }

        public int BlockLength { get; set; }
        /// <summary>
        /// Unanswered questions count as errors, because IsAnswerCorrect is false when nothing is
        /// selected.
        /// </summary>
        public int ErrorCount => Questions.Count(q => !q.IsAnswerCorrect);
    }
}
