/*
 * Defines the WCF contract through which a client registers its computer, fetches main and bonus
 * tickets with their images, and sends answers, status and viewed questions back to the service.
 * ClientTestingStatus is a data contract enum, so its values cross the wire by member name.
 * Operations marked one-way return nothing and report no faults, so the caller gets no
 * confirmation that they arrived.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System;
using ZalteRia.WCF.Events;
using System.Runtime.Serialization;

namespace ZalteRia.WCF
{
    [DataContract]
    public enum ClientTestingStatus
    {
        /// <summary>
        /// None is pinned to 0, so an unset status means None; the later members take 1 through 7
        /// in declaration order.
        /// </summary>
        [EnumMember] None = 0,
        [EnumMember] WaitItIsYou,
        [EnumMember] ViewInfo,
        [EnumMember] ProcessingTicket,
        [EnumMember] Success,
        [EnumMember] Fail,
        [EnumMember] ProcessingTicketBonus,
        [EnumMember] ViewErrors
    }

    [ServiceContract]
    public interface INetExamService
    {
        [OperationContract]
        bool Initialize(string computerName, string pcUniqueId);

        [OperationContract]
        bool CanInitialize(string computerName, string pcUniqueId);

        [OperationContract]
        void ItIsMe(ClientInfo clientInfo);

        [OperationContract]
        TicketContract GetTicket(string id);

        [OperationContract]
        TicketContract GetBonusTicket(string id);

        [OperationContract(IsOneWay = true)]
        void SendUserAnswer(string id, bool isBonus, IEnumerable<AnswerContract> answers);

        [OperationContract(IsOneWay = true)]
        void SendActiveBonusBlock(string id, List<int> blocks);

        [OperationContract(IsOneWay = true)]
        void SendClientStatus(string id, ClientTestingStatus status);

        /// <summary>
        /// Reregister is explicitly two-way despite returning void, so the caller waits for the
        /// reply and sees any fault.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        void Reregister(string id);

        [OperationContract(IsOneWay = true)]
        void SetViewQuestion(string id, Guid questionID, bool isBonus, bool value);

        [OperationContract(IsOneWay = true)]
        void Unregister(string computerName);

        [OperationContract(IsOneWay = true)]
        void Ping();

        [OperationContract]
        List<ImageContract> GetImages(Guid sectionId, string id, bool bonusTicket);
        [OperationContract]
        List<Guid> GetImagesHashes(string id, bool bonusTicket);
        [OperationContract]
        List<ImageContract> GetImage(Guid sectionId, Guid[] guids, bool bonusTicket);

        /// <summary>
        /// Only the getter carries OperationContract, so reading ServerTime on a proxy is a service
        /// call.
        /// </summary>
        DateTime ServerTime { [OperationContract] get; }

        [OperationContract(IsOneWay = true)]
        void ResetTimer(string id);

        [OperationContract]
        string GetDbPasswd();

        [OperationContract]
        List<ImageContract> GetImagesByHash(Guid sectionId, Guid[] imageHashes);

        [OperationContract]
        int GetFutureId();

        [OperationContract]
        EventBase[] GetEvents(string id);
    }
}
