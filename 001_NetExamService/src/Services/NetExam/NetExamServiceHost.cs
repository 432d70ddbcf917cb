/*
 * Hosts NetExamService under the name "NetExamService"; ServiceManager builds it through the
 * static Create factory.
 */
using System.ServiceModel;
using System.ServiceModel.Description;

namespace NetExamService.Services.NetExam
{
    [ServiceHostConfiguration(ServiceName = "NetExamService")]
    internal class NetExamServiceHost : NetServiceHost<NetExamService>
    {
        public static ServiceHost Create() => new NetExamServiceHost();
    }
}
