/*
 * Data contracts exchanged over WCF: an answer that raises property change notifications for
 * binding, a client description with a reflective text dump, and a pair of image byte arrays keyed
 * by an id. Only members marked DataMember are serialized.
 */
using Forward.Toolkit;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZalteRia.WCF
{
    [DataContract]
    public class AnswerContract : INotifyPropertyChanged
    {
        #region Properties

        [DataMember]
        public int Num
        {
            get { return m_num; }
            // Each setter hands the backing field by ref, the new value and the Handlers delegate
            // to UpdateProperty, with the lambda naming the property. Because DataMember sits on
            // the properties, deserialization also goes through these setters.
            set { this.UpdateProperty(x => x.Num, ref m_num, value, Handlers); }
        }
        [DataMember]
        public string AnswerText
        {
            get { return m_answerText; }
            set { this.UpdateProperty(x => x.AnswerText, ref m_answerText, value, Handlers); }
        }
        [DataMember]
        public bool IsCorrect
        {
            get { return m_isCorrect; }
            set { this.UpdateProperty(x => x.IsCorrect, ref m_isCorrect, value, Handlers); }
        }
        [DataMember]
        public bool IsUserSelected
        {
            get { return m_isUserSelected; }
            set { this.UpdateProperty(x => x.IsUserSelected, ref m_isUserSelected, value, Handlers); }
        }
        [DataMember]
        public Guid QuestionId
        {
            get { return m_questionId; }
            set { this.UpdateProperty(x => x.QuestionId, ref m_questionId, value, Handlers); }
        }
        #endregion

        /// <summary>
        /// The explicit accessors store subscribers in the Handlers field, the plain delegate that
        /// the setters pass to UpdateProperty.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { Handlers += value; } remove { Handlers -= value; } }

        /// <summary>
        /// Subscribers are not part of the contract, so a deserialized answer starts with no
        /// handlers.
        /// </summary>
        [IgnoreDataMember]
        PropertyChangedEventHandler Handlers = null;

        int m_num;
        string m_answerText;
        bool m_isCorrect;
        Guid m_questionId;
        bool m_isUserSelected;
    }

    [DataContract]
    public class ClientInfo
    {
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsOk { get; set; }
        [DataMember]
        public string CategoryName { get; set; }
        [DataMember]
        public string TicketCategory { get; set; }
        [DataMember]
        public string TestName { get; set; }
        [DataMember]
        public ETestProcedures TestProcedure { get; set; }
        [DataMember]
        public TimeSpan TimeOut { get; set; }
        [DataMember]
        public bool ShowErrors { get; set; }
        [DataMember]
        public Guid StudentId { get; set; }
        [DataMember]
        public Int32 ErrorCount { get; set; }
        [DataMember]
        public string InspectorName { get; set; }
        [DataMember]
        public bool IsCanNewTicket { get; set; }
        [DataMember]
        public bool AllowAnswerAllQuestion { get; set; }
        [DataMember]
        public bool IsExam { get; set; }
        [DataMember]
        public DateTime? Birthday { get; set; }
        [DataMember]
        public bool IsLimitedTime { get; set; }
        [DataMember]
        public string TestTypeName { get; set; }
        [DataMember]
        public string UniqueID { get; set; }

        public override string ToString()
        {
            string result = string.Empty;
            // Lists every public property as Name=Value; pairs in the order reflection returns
            // them, including ExplicitTicket below. For example, ID "7" and Name "Ann" give
            // "ID=7;Name=Ann;...", and a null value prints as nothing after the equals sign.
            foreach (System.Reflection.PropertyInfo item in this.GetType().GetProperties())
                result += string.Format("{0}={1};", item.Name, item.GetValue(this, null));
            return result;
        }

        [DataMember]
        public bool ExplicitTicket { get; set; }
    }

    [DataContract]
    public class ImageContract
    {
        /// <summary>
        /// IsRequired false lets a message omit either image; the missing array then stays null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public byte[] SmallImage { get; set; }
        [DataMember(IsRequired = false)]
        public byte[] LargeImage { get; set; }
        [DataMember]
        public Guid ImageId { get; set; }
    }
}
