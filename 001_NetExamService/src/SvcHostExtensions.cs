using System;
using System.ServiceModel;

namespace NetExamService
{
    /// <summary>
    /// Представляет методы расширения для узлов WCF сервисов.
    /// </summary>
    internal static class SvcHostExtensions
    {
        /// <summary>
        /// Закрывает узел сервиса, прерывая его работу при ошибке закрытия.
        /// </summary>
        /// <param name="host">Узел сервиса.</param>
        public static void CloseSafe(this ServiceHost host)
        {
            // В случае, если узел не задан или уже закрыт.
            if (host == null || host.State == CommunicationState.Closed)
                return;
            // Close can throw on a faulted or timed-out host. Abort then tears it down without
            // waiting, so the caller can go on.
            try
            {
                host.Close();
            }
            catch (Exception)
            {
                host.Abort();
            }
        }
    }
}
