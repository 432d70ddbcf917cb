/*
 * Carries one client session's calls to NetExamClientManager, serving its tickets, answers, status
 * changes, images and queued events. Most calls look up the client by id with GetClient and act on
 * its regular ticket or on its bonus ticket. Calls that change a client's state end with
 * ExecuteOnClientUpdate so that the examiner's side sees the change. Image requests go through
 * ImageAccessServiceManager.ImageAccessService. The only state kept by the service itself is the
 * static error template, which is shared by all sessions.
 */
using Forward.NetExam.Common;
using Forward.Toolkit.Extensions;
using ZalteRia.WCF;
using ZalteRia.WCF.Events;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;

namespace NetExamService.Services.NetExam
{
    /// <summary>
    /// Представляет реализацию WCF сервиса, использующегося для взаимодействия с клиентской программой сервера.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.PerSession,
        ConcurrencyMode = ConcurrencyMode.Single,
        IncludeExceptionDetailInFaults = true,
        UseSynchronizationContext = false)]
    internal class NetExamService : INetExamService
    {
        #region Поля

        /// <summary>
        /// Filled by Initialize while it is blank. The configured ErrorClientNotFound text is kept
        /// only when it contains a brace; otherwise the built-in template with a {0} placeholder is
        /// used.
        /// </summary>
        private static string s_errorMessage;

        #endregion

        #region Методы IVM_ExamService

        /// <inheritdoc />
        public bool Initialize(string computerName, string pcUniqueId)
        {
            // Если текст ошибки не инициализирован.
            if (string.IsNullOrWhiteSpace(s_errorMessage)) {
                // Получает текст шаблона ошибки из конфигурации.
                s_errorMessage = ConfigurationManager.AppSettings["ErrorClientNotFound"];
                // Если получить текст шаблона конфигурации не удалось.
                if (string.IsNullOrEmpty(s_errorMessage) || s_errorMessage.IndexOfAny(new [] { '{', '}' }) == -1)
                    // Устанавливает шаблон для ошибки "Client {0} is not found in NetExamClientManager.Clients"
                    s_errorMessage = "Клиент {0} в NetExamClientManager.Clients отсутствует";
            }
            // Инициализирует клиента в менеджере клиентов.
            return NetExamClientManager.Initialize(new NetExamClient(computerName, pcUniqueId));
        }

        #endregion

        #region Методы IPC_NetExamService

        #region Регистрация

        /// <summary>
        /// Only asks the manager; no client is created here.
        /// </summary>
        public bool CanInitialize(string computerName, string pcUniqueId)
            => NetExamClientManager.CanInitialize(computerName, pcUniqueId);

        /// <summary>
        /// Takes the computer name, not the client id used by the session calls.
        /// </summary>
        public void Unregister(string computerName)
            => NetExamClientManager.Uninitalize(computerName);
        #endregion

        #region Сеансовые

        public void ItIsMe(ClientInfo clientInfo)
            => NetExamClientManager.WhoIs(clientInfo);

        /// <summary>
        /// Has an empty body: the call only travels to the service and returns.
        /// </summary>
        void INetExamService.Ping() { }

        public List<ImageContract> GetImages(Guid sectionId, string id, bool bonusTicket)
        {
            // An unknown id gives a null client, and the conditional accesses below carry that
            // null through.
            var client = NetExamClientManager.GetClient(id);
            // Collects the ImageId of each question in the chosen ticket, in question order. For
            // example, a ticket with 3 questions yields 3 ids, and repeats are kept.
            var imagesForGet = (bonusTicket ? client?.TicketBonus : client?.Ticket).Return(
                t => t.Questions.Select(x => x.ImageId).ToArray());
            // The null-conditional comparison is false both for null and for a zero length, so the
            // image service is called only when there is at least one id.
            return imagesForGet?.Length > 0
                ? ImageAccessServiceManager.ImageAccessService.GetImages(sectionId, imagesForGet)
                : new List<ImageContract>();
        }

        /// <summary>
        /// Returns the ticket's image ids themselves, so the client can see which images it needs.
        /// </summary>
        public List<Guid> GetImagesHashes(string id, bool bonusTicket)
        {
            var client = NetExamClientManager.GetClient(id);
            // An unknown client gives an empty list rather than null.
            return client != null
                 ? (bonusTicket ? client.TicketBonus : client.Ticket).Return(
                     t => t.Questions.Select(x => x.ImageId).ToList())
                 : new List<Guid>();
        }

        /// <summary>
        /// The ids come straight from the caller, with no client lookup. A null or empty array
        /// returns an empty list.
        /// </summary>
        public List<ImageContract> GetImage(Guid sectionId, Guid[] guids, bool bonusTicket)
            => guids?.Length > 0
                ? ImageAccessServiceManager.ImageAccessService.GetImages(sectionId, guids)
                : new List<ImageContract>();

        void INetExamService.ResetTimer(string id)
            => NetExamClientManager.ResetTimer(id);

        /// <summary>
        /// Server local time from DateTime.Now, not UTC.
        /// </summary>
        public DateTime ServerTime => DateTime.Now;

        #endregion

        #region Сеанс

        /// <inheritdoc />
        public void SendUserAnswer(string id, bool isBonus, IEnumerable<AnswerContract> answers)
        {
            // Получает объект хранения информации об учеииках.
            var client = NetExamClientManager.GetClient(id);
            // В случае, если ученик не найден.
            if (client == null)
                return;
            // В случае, если ответ пришел на обычный билет.
            if (!isBonus) 
                // Сохраняет ответ учиника.
                client.Ticket.Do(x => x.AcceptAnswer(answers));
            // Если ответ пришел на бонусный билет.
            else
                // Сохраняет ответ учиника.
                client.TicketBonus.Do(x => x.AcceptAnswer(answers));
            // Обновляет информацию у экзаменатора.
            NetExamClientManager.ExecuteOnClientUpdate(id);
        }

        public TicketContract GetBonusTicket(string id)
        {
            var client = NetExamClientManager.GetClient(id);
            // Each call replaces the bonus ticket with a newly created one. An unknown id returns
            // null.
            client?.CreateNewBonusTicket();
            return client?.TicketBonus;
        }

        /// <inheritdoc />
        public void SendActiveBonusBlock(string id, List<int> blocks)
        {
            NetExamClientManager.GetClient(id).Do(client =>
            {
                // The update notification sits inside the same lambda, so it fires only together
                // with the assignment.
                client.Blocks = blocks;
                NetExamClientManager.ExecuteOnClientUpdate(id);
            });
        }

        /// <inheritdoc />
        public void SendClientStatus(string id, ClientTestingStatus status)
            => NetExamClientManager.GetClient(id).Do(client =>
            {
                // Same pattern as the block update: the status is stored first, then the examiner
                // is notified.
                client.ClientTestingStatus = status;
                NetExamClientManager.ExecuteOnClientUpdate(id);
            });

        /// <inheritdoc />
        public void Reregister(string id)
            => NetExamClientManager.ExecuteOnClientGetNewTicket(NetExamClientManager.GetClient(id));

        /// <inheritdoc />
        public void SetViewQuestion(string id, Guid questionId, bool isBonus, bool value)
        {
            var client = NetExamClientManager.GetClient(id);
            // For an unknown id, nothing is changed and no update is sent.
            if (client == null)
                return;
            (!isBonus
                ? client.Ticket.Return(t => t.Questions.FirstOrDefault(q => q.Id == questionId))
                : client.TicketBonus.Return(t => t.Questions.FirstOrDefault(q => q.Id == questionId)))
            .Do(question =>
            {
                // The flag is set before UpdateState so that the recalculated state sees the new
                // value.
                question.IsViewNow = value;
                question.UpdateState();
            });
            // Sent even when no question with this id is found in the chosen ticket.
            NetExamClientManager.ExecuteOnClientUpdate(id);
        }

        public TicketContract GetTicket(string id)
        {
            // Получает объект хранения информации об учениках.
            var client = NetExamClientManager.GetClient(id);
            // В случае, если объект для заданного идентификатора ученика не найден.
            if (client == null)
                return null;
            // В случае, если Экзаменатор отменил выполнение билета.
            if (client.Ticket != null && client.ExcplicitTicket)
            {
                // When a ticket exists and ExcplicitTicket is set, the code asks for a new ticket
                // instead of generating one, and the caller gets null. Otherwise each call
                // overwrites Ticket with a fresh one.
                client.NewTicketRequest();
                return null;
            }
            // Генерирует новый билет.
            client.CreateNewTicket();
            // Возвращает новый билет.
            return client.Ticket;
        }

        /// <inheritdoc />
        public string GetDbPasswd() => "DB_PASSWORD_PLACEHOLDER";

        public List<ImageContract> GetImagesByHash(Guid sectionId, Guid[] imageHashes)
            => ImageAccessServiceManager.ImageAccessService.GetImages(sectionId, imageHashes);

        /// <summary>
        /// Returns DefaultConfiguration.Feature.
        /// </summary>
        public int GetFutureId() => DefaultConfiguration.Feature;

        #region Серверные события

        /// <inheritdoc />
        public EventBase[] GetEvents(string id)
            => GetEventsForClient(id).Return(events =>
            {
                // Locking on the list makes copying and clearing one step for concurrent GetEvents
                // calls.
                lock (events)
                {
                    // Returning null here makes the outer ?? turn an empty queue into an empty
                    // array.
                    if (!events.Any())
                        return null;

                    try
                    {
                        return events.ToArray();
                    }
                    finally
                    {
                        // Clearing in finally runs after ToArray has taken the snapshot, so each
                        // event is handed out once. For example, with 2 queued events the caller
                        // gets both, and the next call gets an empty array.
                        events.Clear();
                    }
                }
            }) ?? Array.Empty<EventBase>();

        /// <summary>
        /// Returns null for an unknown id, which also ends in an empty array.
        /// </summary>
        private static List<EventBase>? GetEventsForClient(string id)
            => NetExamClientManager.GetClient(id)?.PollMessages();

        #endregion

        #endregion

        #endregion

    }
}
