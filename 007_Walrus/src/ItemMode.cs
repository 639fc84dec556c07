/// <summary>
/// Three item modes, numbered 0, 1 and 2 in declared order.
/// </summary>
enum ItemMode
{
    Standard,
    Alternate,
    Extended
}
