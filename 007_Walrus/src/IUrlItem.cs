/*
 * Describes a web item that returns its WalrusItem data and builds URLs for it.
 */
using System;

public interface IUrlItem : TorbeRo.Client.IO.IWebItem
{
    WalrusItem GetItemData();

    string GetUrl(TorbeRo.Client.IO.UrlType AUrlType, string AKey, DateTime? AExpires, bool AForceDownload, bool AWithoutUrlEncode);
}
