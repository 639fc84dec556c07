using System.Collections.Generic;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    /// <summary>The XML-serializable list of a history folder's sub-folders and files.</summary>
    public class CV<T> : List<T>
    {
    }
}
