/*
 * Models one test question and its answer options as a data contract, and keeps the answers
 * single-choice. The question listens to each answer's PropertyChanged, so selecting one answer
 * clears the others and raises IsAnswered and IsAnswerCorrect. The Answers setter and the
 * collection handler keep these subscriptions in step when the list is replaced or edited, and
 * Dispose removes them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Forward.Toolkit.Extensions;

namespace ZalteRia.WCF
{
    [DataContract]
    public class QuestionContract : INotifyPropertyChanged
    {
        public QuestionContract()
        {
            // Assigning through the setter rather than the field attaches the collection handler,
            // so answers added later are watched too.
            Answers = new ObservableCollection<AnswerContract>();
        }

        /// <summary>
        /// Detaches this question from its answers and their collection so they stop calling back
        /// into it; the collection itself stays assigned.
        /// </summary>
        public void Dispose()
        {
            if (m_answers != null)
            {
                foreach (var item in m_answers)
                {
                    item.PropertyChanged -= Answer_PropertyChanged;
                }

                m_answers.CollectionChanged -= AnswerCollectionChanged;
            }
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public int Num { get; set; }

        /// <summary>
        /// ThemeNum, TicketNum and the computed properties below carry no DataMember, so they are
        /// not serialized.
        /// </summary>
        public int ThemeNum { get; set; }

        public int TicketNum { get; set; }

        [DataMember]
        public int QuestionNum { get; set; }

        [DataMember]
        public string QuestionText { get; set; }

        #region Answers

        private ObservableCollection<AnswerContract> m_answers;

        [DataMember]
        public ObservableCollection<AnswerContract> Answers
        {
            get { return m_answers; }
            set
            {
                // Handlers move from the old collection to the new one, so no old answer keeps
                // notifying this question and no new answer goes unwatched; assigning the same
                // instance does nothing.
                if (m_answers != value)
                {
                    m_answers?.Do(x =>
                    {
                        x.ForEach(t => t.PropertyChanged -= Answer_PropertyChanged);
                        x.CollectionChanged -= AnswerCollectionChanged;
                    });
                    m_answers = value;
                    m_answers?.Do(x =>
                    {
                        x.CollectionChanged += AnswerCollectionChanged;
                        x.ForEach(t => t.PropertyChanged += Answer_PropertyChanged);
                    });
                }
            }
        }

        #endregion

        [IgnoreDataMember]
        public ImageContract Image { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public Guid ImageId { get; set; }

        [DataMember]
        public bool IsViewNow { get; set; }

        public bool IsAnswered => Answers.Any(a => a.IsUserSelected);

        /// <summary>
        /// False when nothing is selected, not only when a wrong answer is chosen.
        /// </summary>
        public bool IsAnswerCorrect => Answers.Any(a => a.IsUserSelected && a.IsCorrect);

        public int BlockNum
        {
            get
            {
                // Num is valid from 1 to 150 and blocks hold five questions each: Num 7 gives 1 +
                // 6 / 5 = 2, Num 150 gives 30; anything else throws.
                if ((Num < 1) || (Num > 150))
                {
                    throw new Exception("GetBlockNum - Нет такого блока");
                }

                return 1 + ((Num - 1) / 5);
            }
        }

        private void AnswerCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            e.OldItems?.Do(x => x.OfType<AnswerContract>().ForEach(t => t.PropertyChanged -= Answer_PropertyChanged));
            e.NewItems?.Do(x => x.OfType<AnswerContract>().ForEach(t => t.PropertyChanged += Answer_PropertyChanged));
        }

        private void Answer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Property.Equals<AnswerContract>(e, x => x.IsUserSelected))
            {
                if (sender is AnswerContract answer && answer.IsUserSelected)
                {
                    // Clearing the others fires this handler again with IsUserSelected false;
                    // IsAnswered is still true then because the sender stays selected, so those
                    // nested calls raise nothing.
                    Answers.Where(x => x != sender).ForEach(x => x.IsUserSelected = false);
                    ExecutePropertyChanged("IsAnswered");
                    ExecutePropertyChanged("IsAnswerCorrect");
                }
                // The only selected answer was deselected: the question is no longer answered.
                else if (!IsAnswered)
                {
                    ExecutePropertyChanged("IsAnswered");
                    ExecutePropertyChanged("IsAnswerCorrect");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void ExecutePropertyChanged(string propName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public void UpdateState()
        {
            // Every public property except these two, including the computed ones, gets a change
            // notification.
            var names = new List<string>() { nameof(Image), "BigImage" };

            foreach (var prop in GetType().GetProperties().Where(x => !names.Contains(x.Name)))
            {
                this.ExecutePropertyChanged(prop.Name);
            }
        }
    }
}
