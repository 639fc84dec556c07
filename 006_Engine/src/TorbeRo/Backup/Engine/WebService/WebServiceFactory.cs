using System;
using System.Configuration;

namespace TorbeRo.Backup.Engine.WebService
{
    /// <summary>
    /// Creates the clients of the vendor web services. Their addresses are settings: the
    /// application setting "VendorServicesAddress" (default http://127.0.0.1:8730/) followed by
    /// each service's page, so no client calls an address the code names.
    /// </summary>
    public static class WebServiceFactory
    {
        public const string AddressSetting = "VendorServicesAddress";

        public const string DefaultAddress = "http://127.0.0.1:8730/";

        public static string GetServiceAddress(string page)
        {
            string address = null;
            try
            {
                address = ConfigurationManager.AppSettings[AddressSetting];
            }
            catch (ConfigurationErrorsException)
            {
            }
            if (string.IsNullOrEmpty(address))
            {
                address = DefaultAddress;
            }
            return address.TrimEnd('/') + "/" + page;
        }

        /// <summary>Activation service that checks a licence key and returns its activation key.</summary>
        public static ActivationExpires GetActivation()
        {
            var service = new ActivationExpires();
            service.Url = GetServiceAddress("activation.asmx");
            return service;
        }

        /// <summary>Licence service of the current version (licence, trial, release, purchase page).</summary>
        public static Activation4 GetActivationNew()
        {
            var service = new Activation4();
            service.Url = GetServiceAddress("activation4.asmx");
            return service;
        }

        /// <summary>Trial key service.</summary>
        public static Activation GetTrialActivation()
        {
            var service = new Activation();
            service.Url = GetServiceAddress("activation.asmx");
            return service;
        }

        /// <summary>Issue report service (diagnostic archive upload).</summary>
        public static ReportIssue GetReportIssue()
        {
            var service = new ReportIssue();
            service.Url = GetServiceAddress("reportissue.asmx");
            return service;
        }

        /// <summary>Backup report service (v2 notifications).</summary>
        public static Notification2 GetNotification()
        {
            var service = new Notification2();
            service.Url = GetServiceAddress("notification2.asmx");
            return service;
        }
    }
}
