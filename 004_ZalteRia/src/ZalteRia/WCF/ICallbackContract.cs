/*
 * Callbacks from the service to the client, all one-way, so the service does not wait for the
 * client to handle them.
 */
using ZalteRia;
using System.ServiceModel;

namespace ZalteRia.WCF
{
    public interface ICallbackContract
    {
        [OperationContract(IsOneWay = true)]
        void ItIsYou(NetExamClient.NetExamSrvClient.ClientInfo clientInfo);

        [OperationContract(IsOneWay = true)]
        void Stop();

        [OperationContract(IsOneWay = true)]
        void Shutdown();
    }
}
