using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Obfuscated.Strings;

public static class NamedPipeConfig
{
    private static NetNamedPipeBinding _binding = null;

    public static string GetPipeAddress()
    {
        string ret = AppStrings.StringTable.CR() + ProductInfo.GetApplicationDataFolder().Replace(AppStrings.StringTable.BL(), AppStrings.StringTable.Cr()).Replace(AppStrings.StringTable.CS(), AppStrings.StringTable.Cr());
        return ret;
    }

    public static string GetPipeServiceName()
    {
        return AppStrings.StringTable.Cs();
    }

    /// <summary>
    /// The binding is cached and shared by every channel factory. The lazy creation has no lock, so
    /// concurrent first calls may build two bindings.
    /// </summary>
    public static NetNamedPipeBinding GetPipeBinding()
    {
        if (_binding == null)
        {
            _binding = new NetNamedPipeBinding();
            // A receive timeout of one day (days, hours, minutes, seconds) keeps an idle duplex
            // session open for callbacks.
            _binding.ReceiveTimeout = new System.TimeSpan(1, 0, 0, 0);
        }
        return _binding;
    }

    /// <summary>
    /// Setting: the environment variable TORBERO_SCHEDULER_ADDRESS. A net.tcp:// base address
    /// (e.g. net.tcp://127.0.0.1:8737/) puts the scheduler's service on NetTcp without security,
    /// since Mono has no duplex sessions over named pipes; unset, the named pipe above is used.
    /// Both ends (the scheduler's host and WindowsServerClient) read it.
    /// </summary>
    public static string GetTcpBaseAddress()
    {
        string address = Environment.GetEnvironmentVariable("TORBERO_SCHEDULER_ADDRESS");
        if (string.IsNullOrEmpty(address) || !address.StartsWith(Uri.UriSchemeNetTcp + "://", StringComparison.OrdinalIgnoreCase))
            return null;
        return address.EndsWith("/") ? address : address + "/";
    }

    public static System.ServiceModel.Channels.Binding GetServiceBinding()
    {
        if (GetTcpBaseAddress() == null)
            return GetPipeBinding();
        // Text, not binary: Mono's binary reader cannot read a fault's unqualified code ("Sender").
        var binding = new CustomBinding(new TextMessageEncodingBindingElement(), new TcpTransportBindingElement());
        binding.ReceiveTimeout = new System.TimeSpan(1, 0, 0, 0);
        return binding;
    }

    /// <summary>The base address the scheduler hosts its service under.</summary>
    public static string GetServiceBaseAddress()
    {
        return GetTcpBaseAddress() ?? GetPipeAddress();
    }

    /// <summary>The address a client opens: the base address and the service name.</summary>
    public static string GetServiceAddress()
    {
        string tcp = GetTcpBaseAddress();
        if (tcp != null)
            return tcp + GetPipeServiceName();
        return GetPipeAddress() + AppStrings.StringTable.bA() + GetPipeServiceName();
    }

    /// <summary>
    /// Added to the service host with the NetTcp setting. Mono's duplex client takes an answer only
    /// under the action of one of the contract's messages; a declared fault went under its fault
    /// action, so the call that waited for it timed out. Each fault goes under the request's action.
    /// </summary>
    public class RequestActionFaults : IServiceBehavior, IErrorHandler
    {
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            var faultException = error as FaultException;
            if (faultException != null && OperationContext.Current != null)
                fault = Message.CreateMessage(version, faultException.CreateMessageFault(), OperationContext.Current.IncomingMessageHeaders.Action);
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(this);
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
        {
        }

        public void Validate(ServiceDescription description, ServiceHostBase host)
        {
        }
    }

    public static string Address { get { return GetServiceBaseAddress(); } }

    public static System.ServiceModel.Channels.Binding GetBinding() { return GetServiceBinding(); }

    public static string Name { get { return GetPipeServiceName(); } }
}
