/// <summary>
/// COMPLETED is 0, so an unset NavigationMode property equals COMPLETED.
/// </summary>
public enum NAV_MODE
{
    COMPLETED = 0,
    AVAILABLE = 1,
    UNAVAILABLE = 2,
}
