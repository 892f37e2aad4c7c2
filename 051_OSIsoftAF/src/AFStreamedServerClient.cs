using System;
using OSIsoft.AF.Service;
using System.IO;
using System.ServiceModel;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
internal class AFStreamedServerClient : System.ServiceModel.ClientBase<IAFStreamedServer>, IAFStreamedServer
{
    public AFStreamedServerClient()
    {
    }

    public AFStreamedServerClient(string endpointConfigurationName) : 
            base(endpointConfigurationName)
    {
    }

    public AFStreamedServerClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public AFStreamedServerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public AFStreamedServerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress)
    {
    }

    public bool GetStreamedSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, int clientVersion)
    {
        return base.Channel.GetStreamedSystemVersions(out compatibilityNumbers, out VersionStrings, out errNumber, clientVersion);
    }
    
    public System.IAsyncResult BeginGetStreamedSystemVersions(int clientVersion, System.AsyncCallback callback, object asyncState)
    {
        return base.Channel.BeginGetStreamedSystemVersions(clientVersion, callback, asyncState);
    }
    
    public bool EndGetStreamedSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, System.IAsyncResult result)
    {
        return base.Channel.EndGetStreamedSystemVersions(out compatibilityNumbers, out VersionStrings, out errNumber, result);
    }
    
    public Stream QueryDatabase(Stream stream)
    {
        return base.Channel.QueryDatabase(stream);
    }
    
    public System.IAsyncResult BeginQueryDatabase(Stream stream, System.AsyncCallback callback, object asyncState)
    {
        return base.Channel.BeginQueryDatabase(stream, callback, asyncState);
    }
    
    public Stream EndQueryDatabase(System.IAsyncResult result)
    {
        return base.Channel.EndQueryDatabase(result);
    }
}
