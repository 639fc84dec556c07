/*
 * Data-contract error whose constructor only passes its message to ErrorInfo.
 */
using System.Runtime.Serialization;

[DataContract]
public class ServiceFault : ErrorInfo
{
    public ServiceFault(string message) : base(message)
    {
    }
}
