/*
 * Declares the duplex contract a workstation uses with the exam server, where most calls carry the
 * workstation's string id. Request-reply operations block the caller until the server answers,
 * while the one-way ones return as soon as the message is sent and report no server-side failure.
 * The server talks back through the callback contract on the same channel.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZalteRia.WCF;

namespace NetExamClient.NetExamSrvClient
{
    /// <summary>
    /// The exam server's duplex contract as the workstation client calls it; the server answers
    /// through ICallbackContract (ItIsYou, Stop, Shutdown).
    /// </summary>
    [ServiceContract(CallbackContract = typeof(ICallbackContract))]
    public interface INetExamService
    {
        [OperationContract]
        bool Initialize(string id);

        /// <summary>
        /// One-way: the client gets no confirmation that the server processed the client info.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ItIsMe(ClientInfo clientInfo);

        [OperationContract]
        TicketContract GetTicket(string id);

        /// <summary>
        /// One-way, so the next ticket cannot come back as a return value here; GetTicket is the
        /// request-reply way to fetch one.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void GetNextRandomTicket(ClientInfo clientInfo);

        [OperationContract]
        TicketContract GetBonusTicket(string id);

        [OperationContract(IsOneWay = true)]
        void SendUserAnswer(string id, bool isBonus, IEnumerable<AnswerContract> answers);

        [OperationContract(IsOneWay = true)]
        void SendActiveBonusBlock(string id, List<int> blocks);

        [OperationContract(IsOneWay = true)]
        void SendClientStatus(string id, ClientTestiongStatus status);

        /// <summary>
        /// Returns nothing yet is not one-way, so the caller still waits until the server finishes.
        /// </summary>
        [OperationContract]
        void Reregister(string id);

        [OperationContract(IsOneWay = true)]
        void SetViewQuestion(string id, Guid questionId, bool isBonus, bool value);

        [OperationContract]
        TheoryChapterContract GetTheory(string id);

        [OperationContract(IsOneWay = true)]
        void SetViewArticle(string id, Guid articleId, bool value);

        [OperationContract(IsOneWay = true)]
        void NotifyArticleRead(string id);

        /// <summary>
        /// Images are looked up by Guid alone, without the workstation id.
        /// </summary>
        [OperationContract]
        byte[] GetImage(Guid id);

        [OperationContract(IsOneWay = true)]
        void NotifyLearningFinished(string id, LessonKind kind);
    }
}
