/*
 * Publishes the service's object over .NET Remoting so that client processes can call it.
 * StartServer reads the Channel value from RemotingSettings and picks TCP or IPC. Both paths
 * register a channel with a binary formatter, save RemotingSettings and marshal this same instance
 * under EngineSettings.ServiceName, keeping the ObjRef. A failure during registration is logged
 * and swallowed, so StartServer does not throw from it. Through the published object, clients can
 * read the service account's identity and ask for a SQL instance, which they get only when the
 * edition allows it.
 */
namespace TorbeRo.Backup.Scheduler
{
	using System;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Channels.Ipc;
	using System.Runtime.Remoting.Channels.Tcp;
	using System.Security.Permissions;
	using System.Security.Principal;
	using TorbeRo.Backup.Engine;
	using TorbeRo.Backup.Engine.Remote;

    /// <summary>
    /// Server for remoting connections
    /// </summary>
    [System.Reflection.Obfuscation]
	public class RemoteServer : MarshalByRefObject, IRemoteMSSQLServer, IRemoteServer
	{
		/// <summary>
		/// Set only when RemotingServices.Marshal is reached; it stays null if registration throws
		/// earlier.
		/// </summary>
		private ObjRef internalRef;
		
        /// <summary>
        /// Override remote lifetime.
        /// </summary>
        /// <returns>Null for disabling any timeout</returns>
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting lifetime service never disconnects the published
            // object, however long it sits idle.
            return null;
        }

        #region IRemoteServer Members

        /// <summary>
        /// Get windows identity from service side
        /// </summary>
        /// <returns>Windows Account</returns>
        public GlobalCredentials GetRemoteCredentials()
        {
            // Domain starts as empty, so if UserDomainName throws, callers still get a non-null
            // domain.
            var credentials = new GlobalCredentials { Domain = String.Empty };

            try
            {
                credentials.Domain = Environment.UserDomainName;
            }
            catch (Exception ex)
            {
                LogFacade.LogError("SQLInstanceRemote, Get UserDomainName", ex);
            }

            // These values describe the account the service process runs under, not the remote
            // caller.
            credentials.UserName = Environment.UserName;
            credentials.MachineName = Environment.MachineName;

            return credentials;
        }
		
        #endregion

        #region Private Helpers
        
        private void RegisterIpcChannel()
        {
            try
            {
                // The built-in Users SID is translated to its account name because authorizedGroup
                // expects a name, and that name changes with the system language.
                var everyoneSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                var everyone = everyoneSid.Translate(typeof(NTAccount)) as NTAccount;
				        LogFacade.LogInfo("AuthorizedGroup=" + everyone.Value);
               
                var props = new System.Collections.Hashtable();
                // The pipe name clients must connect to is ServiceName, which is also the object
                // URI passed to Marshal below.
                props["portName"] = EngineSettings.ServiceName;
                props["authorizedGroup"] = everyone.Value;

                var provider = new BinaryServerFormatterSinkProvider();
                // Low limits which types the binary formatter will deserialize from incoming
                // calls.
                provider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

                IpcServerChannel ipcChannel = new IpcServerChannel(props, provider);
                ipcChannel.IsSecured = true;
              
                ChannelServices.RegisterChannel(ipcChannel, false);
                // This registers the type under the URI "RemoteServer" as a singleton. It is a
                // second endpoint, apart from the instance marshalled under ServiceName.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteServer), "RemoteServer", WellKnownObjectMode.Singleton);
                RemotingSettings.Save();
                
                // Marshal publishes this very instance, so clients reach the object on which
                // StartServer was called.
                internalRef = RemotingServices.Marshal(this, EngineSettings.ServiceName);

                LogFacade.LogInfo("Remoting started.");
            }
            catch (Exception ex)
            {
                LogFacade.LogError("Error on starting remoting", ex);
            }
        }
        
        private void RegisterTcpChannel()
        {
            try
            {
                var props = new System.Collections.Hashtable();
                // Port 0 lets the operating system choose a free port; the port actually bound is
                // read back after registration.
                props["port"] = 0;
                props["name"] = EngineSettings.ServiceName;

                var provider = new BinaryServerFormatterSinkProvider();
                provider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
                
                var ipcChannel = new TcpServerChannel(props, provider);
                ChannelServices.RegisterChannel(ipcChannel, false);

                var store = ipcChannel.ChannelData as ChannelDataStore;
                // The chosen port is parsed from the first channel URI. For example, a URI ending
                // in ":51234" stores 51234, which is saved so that clients can find the port.
                RemotingSettings.GetCurrent().Port = new Uri(store.ChannelUris[0]).Port;
                LogFacade.LogWarnFormat("TcpChannel port={0}", RemotingSettings.GetCurrent().Port);

                RemotingSettings.Save();
                internalRef = RemotingServices.Marshal(this, props["name"].ToString());
            }
            catch (Exception ex)
            {
                LogFacade.LogError("Error on starting remoting", ex);
            }
        }

        #endregion
        
        /// <summary>
        /// Start a server
        /// </summary>
        public void StartServer()
        {
            // Only the exact lowercase "tcp" selects TCP; any other value, including null, falls
            // through to IPC.
            if (RemotingSettings.GetCurrent().Channel == "tcp")
            {
                RegisterTcpChannel();
            }
            else
            {
                RegisterIpcChannel();
            }
        }

        public ISQLInstanceBase CreateMSSQLInstance(string name)
        {
            // When the edition check fails, the method logs and returns null instead of throwing,
            // so callers must handle a null instance.
            if (EditionInfo.IsAppropriateVersionForSQL())
            {
                return SqlInstanceFactory.Create(name);
            }
            LogFacade.LogError("Create mssql instance call in not sql version");
            return null;
        }
    }
}
