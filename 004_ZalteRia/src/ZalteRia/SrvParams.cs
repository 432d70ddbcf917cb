using System;
using System.Net;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using ZalteRia.WCF.GZip;
using Forward.Toolkit.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace ZalteRia
{
    public static class SrvParams
    {
        public const Int32 MAX_CONNECTIONS = 60;
        private const Int32 MaxMessageSize = 16 * 1024 * 1024;
        private const Int32 MaxBufferPoolSize = 4 * 1024 * 1024; 
        public const string SRV_NAME = "NetExamService";

        public static Binding SrvBinding
        {
            get
            {
                var result = new NetTcpBinding();
                result.ReaderQuotas.MaxArrayLength = MaxMessageSize;                
                result.MaxBufferPoolSize = MaxBufferPoolSize;
                result.MaxBufferSize = MaxMessageSize;
                result.MaxReceivedMessageSize = MaxBufferPoolSize * 4;
                result.Security.Mode = SecurityMode.None;
                result.Security.Transport.ProtectionLevel = ProtectionLevel.None;
                result.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                result.Security.Message.ClientCredentialType = MessageCredentialType.None;
                result.SendTimeout = TimeSpan.FromMinutes(30);
                result.ReceiveTimeout = TimeSpan.FromMinutes(30);
                result.OpenTimeout = TimeSpan.FromSeconds(5);
                result.CloseTimeout = TimeSpan.FromSeconds(5);
                result.MaxConnections = MAX_CONNECTIONS;
                result.ListenBacklog = MAX_CONNECTIONS;
                
                ServicePointManager.DefaultConnectionLimit = MAX_CONNECTIONS;

                return result;
            }
        }

#if GZIP_MESSAGE_ENCODER // needs a GZip message encoder that is not in the code; nothing calls it
        static Binding CreateGZipBinding(Binding result)
        {
            var gzipMessageBindingElement = new GZipMessageEncodingBindingElement();

            var bindings = new BindingElementCollection(){gzipMessageBindingElement};
            bindings.AddRange(result.CreateBindingElements().ToArray());

            var customBinding = new CustomBinding(bindings);
            var encoding = customBinding.Elements.OfType<MessageEncodingBindingElement>().ToList();
            //remove text message encoding binding element if text which implies SOAP 1.1 since target framework 3.5
            customBinding.Elements.RemoveAll(encoding.Where(x => !(x is GZipMessageEncodingBindingElement)));

            ((gzipMessageBindingElement.InnerMessageEncodingBindingElement) as TextMessageEncodingBindingElement)
              .With(x => x.ReaderQuotas)
              .Do(x =>
              {
                  x.MaxArrayLength = int.MaxValue;
                  x.MaxBytesPerRead = 4096;
                  x.MaxStringContentLength = int.MaxValue;
              });

            return customBinding;
        }
#endif
    }
}
