/*
 * A dispatch message inspector that logs each incoming request with a fresh Guid, then logs the
 * reply with that same Guid.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ZalteRia
{
    public class WcfLoggingServiceBehavior : IDispatchMessageInspector
    {
        #region Implementation of IDispatchMessageInspector

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            var correlationId = Guid.NewGuid();

            NLoggerWrapper.Log("request from {0}, SID: {2}, action: {1}", correlationId, request.Headers.Action, channel.SessionId);

            // WCF hands this value back as correlationState to BeforeSendReply for the same
            // request, which pairs the two log lines.
            return correlationId;
        }

        public void BeforeSendReply(ref Message reply, Object correlationState)
        {
            NLoggerWrapper.Log("reply to {0}", correlationState);
        }
        #endregion
    }


}
