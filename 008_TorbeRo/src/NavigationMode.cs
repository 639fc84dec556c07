/// <summary>
/// Default is 0, so an unset NavigationMode property equals Default.
/// </summary>
public enum NavigationMode
{
    Default = 0,
    Forward = 1,
    Backward = 2,
    // BaseWizardForm's names (NAV_MODE) for the same values.
    COMPLETED = Default,
    AVAILABLE = Forward,
    UNAVAILABLE = Backward,
}
