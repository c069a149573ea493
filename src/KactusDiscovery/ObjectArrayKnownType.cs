using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;

namespace KactusDiscovery
{
    /// <summary>
    /// Serializador que siempre conoce object[], el tipo que el contrato declara con
    /// ServiceKnownType y que Mono ignora en las operaciones sincrónicas. Se pone en cada
    /// operación de un endpoint, del cliente o del servidor, con ApplyTo.
    /// </summary>
    public class ObjectArrayKnownType : DataContractSerializerOperationBehavior
    {
        public ObjectArrayKnownType(OperationDescription operation) : base(operation)
        {
        }

        public static void ApplyTo(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new ObjectArrayKnownType(operation));
            }
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, WithObjectArray(knownTypes));
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, WithObjectArray(knownTypes));
        }

        private static IList<Type> WithObjectArray(IList<Type> knownTypes)
        {
            List<Type> types = knownTypes == null ? new List<Type>() : new List<Type>(knownTypes);
            types.Add(typeof(object[]));
            return types;
        }
    }
}
