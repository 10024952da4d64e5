using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// This builds the session channel to the application server at
    /// net.tcp://{host}:{port}/{contract name}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// The channel is created, and under Mono connected, by the constructor.
        /// </summary>
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name));

            // Mono ignores ServiceKnownType on synchronous operations, so each operation's known
            // types are handed to its serializer here.
            foreach (OperationDescription operation in factory.Endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation));
            }

            Channel = factory.CreateChannel();
        }

        /// <summary>
        /// A serializer behavior that adds the operation's declared known types.
        /// </summary>
        private class KnownTypesBehavior : DataContractSerializerOperationBehavior
        {
            private readonly OperationDescription operation;

            public KnownTypesBehavior(OperationDescription operation) : base(operation)
            {
                this.operation = operation;
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                return new DataContractSerializer(type, name, ns, knownTypes.Union(operation.KnownTypes));
            }
        }
    }
}
