/*
 * Serializable ticket that holds its questions, copies a user's answer selections onto the
 * matching question, and counts the questions not answered correctly.
 */
namespace NetExamClient.NetExamSrvClient {
    using System.Runtime.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public class TicketContract : ILessonItemContract {
        
        public TicketContract() {
            this.Questions = new System.Collections.ObjectModel.ObservableCollection<QuestionContract>();
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<QuestionContract> Questions {
            get;
            set;
        }
        
        public void AcceptAnswer(IEnumerable<AnswerContract> answers) {
            // Every answer in the batch is applied to the question named by the first answer's
            // QuestionID, so a call covers one question; First throws if answers is empty or no
            // question has that ID.
            QuestionContract question = this.Questions.First(a => a.ID == answers.First().QuestionID);
            foreach (AnswerContract answer in answers) {
                question.Answers.First(a => a.Num == answer.Num).IsUserSelected = answer.IsUserSelected;
            }
        }
        
        public int ErrorCount {
            get {
                // Example: with 10 questions, 3 of them not corrected, ErrorCount is 3.
                return this.Questions.Count(q => !q.IsAnswersCorrected);
            }
        }
        
        public IEnumerable<ILessonSubItemContract> SubItems {
            get {
                // Returns the Questions collection itself as the sub-items.
                return this.Questions;
            }
        }
    }
}
