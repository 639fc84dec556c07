namespace TorbeRo.Backup.Console.Controls.Overview
{
    /// <summary>
    /// Hidden strings of the space-used box: each member returns its own name.
    /// </summary>
    public static class Strings
    {
        public static string Calculating { get { return "Calculating"; } }
        public static string ErrorInSpaceUsed { get { return "ErrorInSpaceUsed"; } }
        public static string Estimation { get { return "Estimation"; } }
        public static string PriceFormat { get { return "PriceFormat"; } }
        public static string SpaceUsedFormat { get { return "SpaceUsedFormat"; } }
    }
}
