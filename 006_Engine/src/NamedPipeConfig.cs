using System;
using System.ServiceModel;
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
}
