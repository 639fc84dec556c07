// The licence gate of the scheduler. IsLicenseValid is the engine's check (LicenseManager.CheckLicense),
// which stays in force: without an activated key it refuses. The time-interception members come from
// the stand-in of the outside licence integration library (stubs/Scheduler) that this class extends.
internal class LicenseInformation : LicenseIntegration
{
    public static bool IsLicenseValid(out string reason, out bool trial)
    {
        return LicenseManager.CheckLicense(out reason, out trial);
    }
}
