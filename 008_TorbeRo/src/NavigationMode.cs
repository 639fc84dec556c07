/// <summary>
/// Default is 0, so an unset NavigationMode property equals Default.
/// </summary>
public enum NavigationMode
{
    Default = 0,
    Forward = 1,
    Backward = 2,
}
