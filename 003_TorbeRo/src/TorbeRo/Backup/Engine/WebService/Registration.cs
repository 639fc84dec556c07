using System;
using System.ComponentModel;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace TorbeRo.Backup.Engine.WebService
{
    /// <summary>
    /// Client of the product registration service (RegisterProduct): RegisterProduct2 sends the
    /// encrypted user name and e-mail and answers whether a registration key was sent, with the
    /// service's message. Its address comes from WebServiceFactory, like the engine's other
    /// service clients.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "RegistrationSoap", Namespace = "http://registration.example/")]
    public class Registration : SoapHttpClientProtocol
    {
        private SendOrPostCallback registerProduct2OperationCompleted;

        public event RegisterProduct2CompletedEventHandler RegisterProduct2Completed;

        public Registration()
        {
            // The address is read once, at construction; a later change must go through Url.
            Url = WebServiceFactory.GetServiceAddress("registration.asmx");
        }

        [SoapDocumentMethod("http://registration.example/RegisterProduct2", RequestNamespace = "http://registration.example/", ResponseNamespace = "http://registration.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool RegisterProduct2(string data, out string message)
        {
            // Wrapped response: results[0] is the bool answer, results[1] the message; the casts
            // depend on that order.
            object[] results = Invoke("RegisterProduct2", new object[] { data });
            message = (string)results[1];
            return (bool)results[0];
        }

        public void RegisterProduct2Async(string data)
        {
            // The completion delegate is created once and reused for every asynchronous call.
            if (registerProduct2OperationCompleted == null)
                registerProduct2OperationCompleted = OnRegisterProduct2OperationCompleted;
            // No user state is passed, so UserState is null in every completion handler.
            InvokeAsync("RegisterProduct2", new object[] { data }, registerProduct2OperationCompleted, null);
        }

        private void OnRegisterProduct2OperationCompleted(object arg)
        {
            // With no subscriber the finished call's results are dropped.
            if (RegisterProduct2Completed == null)
                return;
            InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
            RegisterProduct2Completed(this, new RegisterProduct2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    public delegate void RegisterProduct2CompletedEventHandler(object sender, RegisterProduct2CompletedEventArgs e);

    /// <summary>Answer of RegisterProduct2: Result (key sent) and the service's message.</summary>
    public class RegisterProduct2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal RegisterProduct2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get
            {
                // Throws the call's error, or reports cancellation, before results is indexed; on
                // failure results may hold nothing usable.
                RaiseExceptionIfNecessary();
                return (bool)results[0];
            }
        }

        public string message
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (string)results[1];
            }
        }
    }
}
