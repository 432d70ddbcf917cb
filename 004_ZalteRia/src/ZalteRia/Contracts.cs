/*
 * Serializable data contracts that describe a ticket as a list of named blocks. Each block names
 * its test and may carry question ids and subsection names, which are public fields marked
 * nullable.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using System.Runtime.Serialization;

namespace ZalteRia
{
    [DataContract]
    public class TicketDetails
    {
        [DataMember]
        public IList<GimsBlockContract> BlockList { get; set; }
    }

    [DataContract]
    public class GimsBlockContract
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [CanBeNull]
        public List<Guid> QuestionIdList;

        [DataMember]
        [CanBeNull]
        public IEnumerable<string> SubsectionNameList;

        [DataMember]
        public string TestName { get; set; }
    }
}
