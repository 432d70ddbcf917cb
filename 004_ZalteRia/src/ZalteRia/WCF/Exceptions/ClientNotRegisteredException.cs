/*
 * Empty data contract class with no members beyond its type name.
 */
using System.Runtime.Serialization;

namespace ZalteRia.WCF.Exceptions
{
    [DataContract]
    public class ClientNotRegisteredException
    {
    }
}
