/// <summary>
/// Options of one PowerShell query; carries the caller's cancellation request.
/// </summary>
public class QueryOptions
{
	/// <summary>
	/// Gets or sets whether the caller has asked the query to stop.
	/// </summary>
	public bool IsCancelled { get; set; }
}
