/*
 * A ticket groups the questions of one test run, merges the user's answer selections into them and
 * counts errors. Clone deep-copies the questions and their answers, so a copy can be edited
 * without touching the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using NetExamClient.NetExamSrvClient;

namespace ZalteRia
{
    [DataContract]
    public class TicketContract : ILessonItemContract, INotifyPropertyChanged, ICloneable
    
    {

        #region Properties

        [DataMember]
        public ObservableCollection<QuestionContract> Questions { get; set; }

        /// <summary>
        /// Name, Id and TestTypeId lack DataMember, so only Questions is serialized.
        /// </summary>
        public String Name { get; set; }
        
        public Guid Id { get; set; }

        public Guid TestTypeId { get; set; }

        #endregion

        #region Constructors

        public TicketContract(string ticketName, Guid id, Guid testTypeId)
        {
            Name = ticketName;
            Id = id;
            TestTypeId = testTypeId;
            Questions = new ObservableCollection<QuestionContract>();
        }
        #endregion


        #region Methods

        /// <summary>
        /// Every answer is applied to the question named by the first answer's QuestionID. An empty
        /// sequence, an unknown question, or an answer Num missing from that question makes First
        /// throw InvalidOperationException. Only IsUserSelected is copied, and no PropertyChanged
        /// is raised.
        /// </summary>
        public void AcceptAnswer(IEnumerable<AnswerContract> answers)
        {
            QuestionContract q = Questions.First(a => a.ID == answers.First().QuestionID);
            foreach (var answer in answers)
            {
                q.Answers.First(a => a.Num == answer.Num).IsUserSelected = answer.IsUserSelected;
            }
            
        }

        
        #endregion

        #region Readonly Properties

        public int ErrorCount
        {
            // Unanswered questions count as errors too, e.g. 20 questions with 17 answered
            // correctly give 3.
            get { return Questions.Count(q => !q.IsAnswersCorrected); }
        }

        public IEnumerable<ILessonSubItemContract> SubItems => Questions;

        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion




        #region ICloneable Members

        public object Clone()
        {
            TicketContract clone = (TicketContract)this.MemberwiseClone();
            clone.Questions = new ObservableCollection<QuestionContract>(Questions.Select(x => (QuestionContract)x.Clone()));
            return clone;
            
        }

        #endregion ICloneable Members
        
    }

}
