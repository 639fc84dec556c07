/*
 * Holds a CloudHistoryDatabase and a list of paths that the constructor starts empty. LocalPaths
 * returns that same list, so a change made through either one is seen by both.
 */
using System.Collections.Generic;
using System.ServiceModel;

/// <summary>
///   This class is designed to hold user inputs for multiple restore
/// </summary>
public class ScanRequest
{
    private CloudHistoryDatabase database;
    private List<string> paths;

    public CloudHistoryDatabase Database()
    {
        return database;
    }

    public void Database(CloudHistoryDatabase value)
    {
        this.database = value;
    }

    public List<string> Paths()
    {
        return paths;
    }

    public void Paths(List<string> value)
    {
        this.paths = value;
    }

    public ScanRequest(CloudHistoryDatabase database)
    {
        Database(database);

        Paths(new List<string>());
    }

    public List<string> LocalPaths { get { return Paths(); } }
}
