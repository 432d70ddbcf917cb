/*
 * A dispatch message inspector that delays each request before it is handled, and each reply
 * before it is sent, by blocking the dispatch thread.
 */
using Forward.Toolkit;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace ZalteRia
{
    public class RandomLatencyBehavior : IDispatchMessageInspector
    {
        static readonly XRand _rand = new XRand();

        public RandomLatencyBehavior()
        {
        }

        #region Implementation of IDispatchMessageInspector

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // Thread.Sleep takes milliseconds; the value is drawn from _rand with bounds 1 and
            // 3000 here, and 1 and 700 for the reply.
            Thread.Sleep(_rand[1, 3000]);
            return Guid.NewGuid();
        }

        public void BeforeSendReply(ref Message reply, Object correlationState)
        {
            Thread.Sleep(_rand[1, 700]);
        }
        #endregion        
    }

}
