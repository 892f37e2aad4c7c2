using System;
using System.CodeDom.Compiler;
using System.IO;
using System.ServiceModel;
using OSIsoft.AF.Service;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(ConfigurationName = "IAFStreamedServer")]
internal interface IAFStreamedServer
{
    [OperationContract(Action = "http://tempuri.org/IAFStreamedServer/GetStreamedSystemVersions", ReplyAction = "http://tempuri.org/IAFStreamedServer/GetStreamedSystemVersionsResponse")]
    bool GetStreamedSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, int clientVersion);
    [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFStreamedServer/GetStreamedSystemVersions", ReplyAction = "http://tempuri.org/IAFStreamedServer/GetStreamedSystemVersionsResponse")]
    IAsyncResult BeginGetStreamedSystemVersions(int clientVersion, AsyncCallback callback, object asyncState);
    bool EndGetStreamedSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, IAsyncResult result);
    [OperationContract(Action = "http://tempuri.org/IAFStreamedServer/QueryDatabase", ReplyAction = "http://tempuri.org/IAFStreamedServer/QueryDatabaseResponse")]
    [FaultContract(typeof(dcStreamedFault), Action = "http://tempuri.org/IAFStreamedServer/QueryDatabasedcStreamedFaultFault", Name = "dcStreamedFault", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    Stream QueryDatabase(Stream stream);
    [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFStreamedServer/QueryDatabase", ReplyAction = "http://tempuri.org/IAFStreamedServer/QueryDatabaseResponse")]
    IAsyncResult BeginQueryDatabase(Stream stream, AsyncCallback callback, object asyncState);
    Stream EndQueryDatabase(IAsyncResult result);
}
