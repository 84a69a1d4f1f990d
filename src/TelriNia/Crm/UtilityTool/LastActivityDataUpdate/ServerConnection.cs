using System;
using System.ServiceModel.Description;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Stubs;

namespace TelriNia.Crm.UtilityTool.LastActivityDataUpdate
{
    /// <summary>
    /// Holds what a connection to an organisation needs and opens the organisation proxy from it.
    /// </summary>
    public class ServerConnection
    {
        /// <summary>
        /// Connection information: endpoints, credentials and, once authenticated, the service
        /// management and token response.
        /// </summary>
        public class Configuration
        {
            public AuthenticationProviderType EndpointType { get; set; }
            public ClientCredentials Credentials { get; set; }
            public Uri OrganizationUri { get; set; }
            public Uri DiscoveryUri { get; set; }
            public Uri HomeRealmUri { get; set; }
            public ClientCredentials DeviceCredentials { get; set; }
            public IServiceManagement<IOrganizationService> OrganizationServiceManagement { get; set; }
            public SecurityTokenResponse OrganizationTokenResponse { get; set; }
        }

        /// <summary>
        /// Builds the user name credentials the online federation endpoint takes from the typed
        /// user name and password.
        /// </summary>
        public ClientCredentials GetUserLogonCredentials(ref Configuration config, string userName, string password)
        {
            ClientCredentials credentials = new ClientCredentials();
            credentials.UserName.UserName = userName;
            credentials.UserName.Password = password;
            return credentials;
        }

        /// <summary>
        /// Device credentials sent beside the user's; online organisations ask for them.
        /// </summary>
        public ClientCredentials GetDeviceCredentials()
        {
            return DeviceRegistration.NewDeviceCredentials();
        }

        /// <summary>
        /// Opens the organisation proxy from the configuration's service management, with its
        /// token response where authentication gave one, else with its credentials.
        /// </summary>
        public static OrganizationServiceProxy GetOrganizationProxy(Configuration serverConfig)
        {
            if (serverConfig.OrganizationTokenResponse != null)
            {
                return new OrganizationServiceProxy(serverConfig.OrganizationServiceManagement, serverConfig.OrganizationTokenResponse);
            }
            return new OrganizationServiceProxy(serverConfig.OrganizationServiceManagement, serverConfig.Credentials);
        }
    }
}
