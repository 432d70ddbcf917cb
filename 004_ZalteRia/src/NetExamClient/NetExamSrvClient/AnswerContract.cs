/*
 * A serializable answer option, tied to its question by QuestionID. Only IsHitTestVisible raises
 * change notifications, and it is not serialized because it has no DataMember attribute.
 */
using System;
using NetExam.FlowDocExtension;
using System.Runtime.Serialization;
using System.ComponentModel;
namespace NetExamClient.NetExamSrvClient
{
    [DataContract]
    public class AnswerContract : INotifyPropertyChanged, ICloneable
    {
        [DataMember]
        public int Num { get; set; }
        [DataMember]
        public String AnswerText { get; set; }
        [DataMember]
        public Boolean IsCorrect { get; set; }
        [DataMember]
        public Boolean IsUserSelected { get; set; }

        [DataMember]
        public Guid QuestionID { get; set; }

        /// <summary>
        /// Starts true, so a new answer accepts input until a caller sets it false.
        /// </summary>
        private bool isHitTestVisible = true;

        public bool IsHitTestVisible
        {
            get { return isHitTestVisible; }
            set { isHitTestVisible = value; OnPropertyChanged("IsHitTestVisible"); }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion



        #region ICloneable Members

        /// <summary>
        /// The copy also keeps the original's PropertyChanged subscribers, because the event's
        /// delegate field is copied along with everything else.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }

}
