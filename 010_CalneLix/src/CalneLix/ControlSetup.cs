namespace CalneLix
{
    /// <summary>
    /// Checks made when the tab's control is set up.
    /// </summary>
    internal static class ControlSetup
    {
        /// <summary>
        /// Checks the count of plans against the most the edition allows. No edition of this
        /// tree limits the count of plans (the engine's ProductFeatures and the product's
        /// resources have no such limit), so there is nothing to hold the plans against.
        /// </summary>
        public static void CheckMaxPlansCount()
        {
        }
    }
}
