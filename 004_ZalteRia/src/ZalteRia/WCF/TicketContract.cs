/*
 * Holds a ticket's identifiers and questions, copies user selections onto the matching question
 * and counts errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace ZalteRia.WCF
{
    [DataContract]
    public class TicketContract
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public Guid SectionId { get; set; }

        public void AcceptAnswer(IEnumerable<AnswerContract> answers)
        {
            // All given answers must belong to the first one's question; they are matched by Num,
            // and First throws on an empty list or no match.
            var question = Questions.First(a => a.Id == answers.First().QuestionId);
            foreach (var answer in answers)
            {
                question.Answers.First(a => a.Num == answer.Num).IsUserSelected = answer.IsUserSelected;
            }
        }

        public int BlockLength { get; set; }

        /// <summary>
        /// Unanswered questions count as errors, since IsAnswerCorrect is false for them.
        /// </summary>
        public int ErrorCount => Questions.Count(q => !q.IsAnswerCorrect);

        [DataMember]
        public ObservableCollection<QuestionContract> Questions { get; set; } = new ObservableCollection<QuestionContract>();
    }
}
