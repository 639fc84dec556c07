/*
 * Keeps disposable sessions by integer id and disposes those left idle for more than an hour. A
 * timer sweeps the map immediately on construction and then every 30 minutes. Get refreshes an
 * entry's last-access time, so sessions in use stay alive. A lock on the map coordinates callers
 * with the timer thread.
 */
using System.Collections.Generic;
using System;
using TorbeRo.Backup.Engine.Plan;
using System.Threading;

class SessionCache
{
	class CacheEntry
	{
		public CacheEntry(IDisposable value)
		{
			Value = value;
			LastAccess = DateTime.UtcNow;
		}

		public DateTime LastAccess { get; set; }

		public IDisposable Value { get; private set; }
	}

	Dictionary<int, CacheEntry> _entryHash = new Dictionary<int, CacheEntry>();
	Timer _timer;

	public SessionCache()
	{
		_timer = new Timer(OnTimerCallback);
		// The period is 30 * 60 * 1000 = 1,800,000 ms. With the one-hour idle limit, a session can
		// live up to about an hour and a half after its last use.
		_timer.Change(0, 30 * 60 * 1000);
	}

	private void CustomCallbackHandleCleanupInternal()
	{
		List<KeyValuePair<int, CacheEntry>> list;

		lock (_entryHash)
		{
			list = new List<KeyValuePair<int, CacheEntry>>();
			// Expired entries are collected first because removing from a Dictionary while
			// enumerating it throws.
			foreach (KeyValuePair<int, CacheEntry> i in _entryHash)
			{
				if (DateTime.UtcNow.Subtract(i.Value.LastAccess).TotalHours > 1)
				{
					list.Add(i);
				}
			}

			foreach (KeyValuePair<int, CacheEntry> i in list)
			{
				LogFacade.LogInfoFormat(LocalizedStrings.PlanServerProxyOfflineBackupManagerCustomCallbackHandleCleanupInternalInformation, i.Key);
				_entryHash.Remove(i.Key);
				// Expired entries are disposed here. Remove below only drops the entry and leaves
				// disposal to its caller.
				i.Value.Value.Dispose();
			}
		}
	}

	void OnTimerCallback(object state)
	{
		try
		{
			// Skips this tick while a previous sweep still holds the lock, since timer callbacks
			// can overlap on the thread pool.
			if (!Monitor.TryEnter(_timer))
			{
				LogFacade.LogWarn(LocalizedStrings.PlanServerProxyOfflineBackupManagerOnCleanupOfflineBackupSessionsInformation);
				return;
			}
			try
			{
				CustomCallbackHandleCleanupInternal();
			}
			finally
			{
				Monitor.Exit(_timer);
			}
		}
		catch (Exception exception)
		{
			LogFacade.LogError(LocalizedStrings.PlanServerProxyOfflineBackupManagerOnCleanupOfflineBackupSessionsError, exception);
		}
	}

	public void Add(int sessionId, IDisposable session)
	{
		lock (_entryHash)
		{
			// A duplicate session id makes Add throw.
			_entryHash.Add(sessionId, new CacheEntry(session));
		}
	}

	public IDisposable Get(int sessionId)
	{
		lock (_entryHash)
		{
			CacheEntry cacheEntry;
			if (_entryHash.TryGetValue(sessionId, out cacheEntry))
			{
				cacheEntry.LastAccess = DateTime.UtcNow;
				return cacheEntry.Value;
			}
		}
		return null;
	}

	public void Remove(int sessionId)
	{
		lock (_entryHash)
		{
			_entryHash.Remove(sessionId);
		}
	}
}
