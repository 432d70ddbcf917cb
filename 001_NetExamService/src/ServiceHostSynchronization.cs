using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace NetExamService
{
    /// <summary>
    /// Представляет атрибут, устанавливающий поведение по умолчанию, использующий буфер потоков пула для выполнения операций сервиса.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WorkerThreadPoolBehaviorAttribute : Attribute, IContractBehavior
    {
        // Синхронизатор, предоставляющий функциональность для использования буфера потоков пула, для выполнения операций сервиса.
        private static readonly WorkerThreadPoolSynchronizer _synchronizer = new WorkerThreadPoolSynchronizer();

        /// <summary>
        /// Only the dispatch side is changed; no binding parameters are added and no validation is
        /// done.
        /// </summary>
        void IContractBehavior.AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        /// <summary>
        /// Client runtimes built for this contract keep their default synchronization context.
        /// </summary>
        void IContractBehavior.ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }

        /// <summary>
        /// Every endpoint shares one static synchronizer. Asynchronous posts run on thread pool
        /// threads rather than on the thread that opened the host, and synchronous sends run inline
        /// on the calling thread.
        /// </summary>
        void IContractBehavior.ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
            // Присваивает диспетчеру среду синхронизации.
            => dispatchRuntime.SynchronizationContext = _synchronizer;

        void IContractBehavior.Validate(ContractDescription contractDescription, ServiceEndpoint endpoint) { }
    }

    /// <summary>
    /// Представляет синхронизитор потоков, использующий буфер потоков пула.
    /// </summary>
    public class WorkerThreadPoolSynchronizer : SynchronizationContext
    {
        /// <summary>
        /// Отправка делегата, для обработки синхронизитором.
        /// </summary>
        /// <param name="d">Делегат для выполнения.</param>
        /// <param name="state">Объект состояния.</param>
        public override void Post(SendOrPostCallback d, object? state)
            => ThreadPool.QueueUserWorkItem(new WaitCallback(d.Invoke), state);

        /// <summary>
        /// Отправка делегата, для синхронного обработки синхронизитором.
        /// </summary>
        /// <param name="d">Делегат для выполнения.</param>
        /// <param name="state">Объект состояния.</param>
        public override void Send(SendOrPostCallback d, object? state)
            => d.Invoke(state);
    }
}
