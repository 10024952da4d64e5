// Part of the application server's stand-in: Mono ignores ServiceKnownType on synchronous
// operations, so the host hands each operation's known types to its serializer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace AppServer
{
    internal class TiposConocidos : DataContractSerializerOperationBehavior
    {
        private readonly IEnumerable<Type> tipos;

        internal TiposConocidos(OperationDescription operacion) : base(operacion)
        {
            tipos = operacion.KnownTypes;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, tipos.Union(knownTypes));
        }
    }
}
