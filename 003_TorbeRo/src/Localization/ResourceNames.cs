// The console's hidden strings under the other names that its files give them
// (UiText.ResourceNames, nx.ny): each is Localization.ResourceKeys.
namespace UiText
{
    internal abstract class ResourceNames : Localization.ResourceKeys { }
}

namespace nx
{
    internal abstract class ny : Localization.ResourceKeys { }
}
