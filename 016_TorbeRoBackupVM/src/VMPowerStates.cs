namespace TorbeRo.Backup.VM
{
    /// <summary>The power state of a VMware machine, as the host reports it.</summary>
    public enum VMPowerStates
    {
        PoweredOff = 0,
        PoweredOn,
        Suspended
    }
}
