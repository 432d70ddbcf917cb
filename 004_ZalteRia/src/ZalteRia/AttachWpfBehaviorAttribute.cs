/*
 * Lets a WCF service class name, through this attribute, a message inspector type to attach to its
 * endpoints. The constructor checks the given type and keeps a factory that creates it with
 * Activator. When the host builds its dispatchers, it calls ApplyDispatchBehavior, which walks
 * each channel dispatcher and each of its endpoint dispatchers and adds an inspector from that
 * factory to each one. AddBindingParameters and Validate do nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ZalteRia
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class AttachWpfBehaviorAttribute : Attribute, IServiceBehavior
    {        
        readonly Func<IDispatchMessageInspector> _createDispMessageInspector;

        public AttachWpfBehaviorAttribute(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // GetConstructor with EmptyTypes finds only a public parameterless constructor, which
            // Activator.CreateInstance needs later.
            if (type.GetConstructor(Type.EmptyTypes) == null)
                throw new ArgumentException("No parameterless .ctor found", "type");

            if (!typeof(IDispatchMessageInspector).IsAssignableFrom(type))
                throw new ArgumentException("Type does not implement IDispatchMessageInspector interface", "type");

            // Each call creates a new instance, so every endpoint gets its own inspector rather
            // than a shared one.
            _createDispMessageInspector = () => Activator.CreateInstance(type) as IDispatchMessageInspector;
        }

        void IServiceBehavior.AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, 
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {            
        }

        void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            if (_createDispMessageInspector != null)
            {
                foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
                {                    
                    foreach (EndpointDispatcher ep in dispatcher.Endpoints)
                    {
                        ep.DispatchRuntime.MessageInspectors.Add(_createDispMessageInspector());
                    }
                }
            }
        }

        void IServiceBehavior.Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }

}
