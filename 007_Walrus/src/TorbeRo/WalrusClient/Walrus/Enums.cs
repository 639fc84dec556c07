/*
 * Enumerations for bucket-naming rules, datacenter locations and metadata copy-or-replace
 * directives.
 */
using System.Reflection;

namespace TorbeRo.WalrusClient.Walrus
{
    [Obfuscation]
    public enum BucketNaming
    {
        Allowed,
        Valid,
        ValidDNS,
        // StorageClient's names for the two looser rules.
        None = Allowed,
        Relaxed = Valid
    }

    [Obfuscation]
    public enum Datacenter
    {
        US, 
        EU, 
        US_WEST_1,
        /// <summary>
        /// Unknown is pinned to 9999, set apart from the named locations, which take 0 to 2.
        /// </summary>
        Unknown = 9999
    }

    [Obfuscation]
    public enum MetadataDirective
    {
        Copy,
        Replace
    }
}
