using System;
using System.Collections.Generic;
using TorbeRo.Client.Options;

/// <summary>
/// Connects the network shares of the settings before a run, so that plan paths and restore
/// destinations on them can be reached. A share that can't be connected is logged and skipped;
/// the paths on it fail later with their own errors.
/// </summary>
public static class NetworkShareConnector
{
    public static void AssignSharedDrives(List<NetworkCredentialsSettings> shares)
    {
        foreach (NetworkCredentialsSettings share in shares)
        {
            try
            {
                share.Connect();
            }
            catch (Exception ex)
            {
                Log2.WarnFormat4("Network share {0} is not connected: {1}", share.Share, ex.Message);
            }
        }
    }

    public static void SetNetworkShares(List<NetworkCredentialsSettings> shares) { AssignSharedDrives(shares); }
}
