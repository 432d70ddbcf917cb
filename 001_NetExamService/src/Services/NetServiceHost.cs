using System.ServiceModel;
using System.ServiceModel.Description;

namespace NetExamService.Services
{
    /// <summary>
    /// Представляет узел WCF сервиса, работающего под протоколом TCP.
    /// </summary>
    /// <typeparam name="TService">Тип класса сервиса.</typeparam>
    internal abstract class NetServiceHost<TService> : ServiceHost where TService : class
    { protected NetServiceHost() : base(typeof(TService)) { } }
}
