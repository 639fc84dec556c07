using System.Collections.Generic;

namespace TorbeRo.Base
{
    /// <summary>Counts of one kind of request: avE requests made, ave of them failed.</summary>
    public class RequestCounter
    {
        public long avE;
        public long ave;

        public long SuccessCount { get { return avE; } }
        public long FailedCount { get { return ave; } }
    }

    /// <summary>
    /// Process-wide request counters by name, written to the log on exit and shown in diagnostics.
    /// Instance() is the single registry; Dump() is a snapshot of the counters.
    /// </summary>
    public class RequestCounterRegistry
    {
        private static readonly RequestCounterRegistry instance = new RequestCounterRegistry();
        private readonly Dictionary<string, RequestCounter> counters = new Dictionary<string, RequestCounter>();

        public static RequestCounterRegistry Instance()
        {
            return instance;
        }

        public Dictionary<string, RequestCounter> Dump()
        {
            lock (counters)
            {
                var copy = new Dictionary<string, RequestCounter>();
                foreach (KeyValuePair<string, RequestCounter> pair in counters)
                    copy[pair.Key] = new RequestCounter { avE = pair.Value.avE, ave = pair.Value.ave };
                return copy;
            }
        }

        public void Reset()
        {
            lock (counters)
                counters.Clear();
        }
    }
}
