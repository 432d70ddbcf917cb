using System;
using System.Runtime.Serialization;

namespace ZalteRia.WCF.Events
{
    /// <summary>
    /// An event the server queues for a workstation; the workstation fetches them through
    /// INetExamService.GetEvents.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SwitchPCOffEvent))]
    [KnownType(typeof(CloseClientAppEvent))]
    [KnownType(typeof(SessionFinishedEvent))]
    [KnownType(typeof(UpdateTimerEvent))]
    [KnownType(typeof(AssignStudentEvent))]
    [KnownType(typeof(InterruptExamEvent))]
    public abstract class EventBase
    {
    }

    /// <summary>The workstation switches its computer off.</summary>
    [DataContract]
    public class SwitchPCOffEvent : EventBase
    {
    }

    /// <summary>The workstation closes the client application.</summary>
    [DataContract]
    public class CloseClientAppEvent : EventBase
    {
    }

    /// <summary>The examiner finished the session.</summary>
    [DataContract]
    public class SessionFinishedEvent : EventBase
    {
    }

    /// <summary>The exam time is set anew.</summary>
    [DataContract]
    public class UpdateTimerEvent : EventBase
    {
        [DataMember]
        public TimeSpan Timeout { get; set; }
    }

    /// <summary>The examiner asks the workstation to approve the student's data.</summary>
    [DataContract]
    public class AssignStudentEvent : EventBase
    {
        [DataMember]
        public ClientInfo Student { get; set; }
    }

    /// <summary>The examiner stops the exam; Force stops it without asking.</summary>
    [DataContract]
    public class InterruptExamEvent : EventBase
    {
        [DataMember]
        public bool Force { get; set; }
    }
}
