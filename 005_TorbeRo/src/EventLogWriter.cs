/*
 * Writes an exception and all of its inner exceptions as a single Error entry in the Windows event
 * log. On first use it registers the event source under the Application log.
 */
using System;
using System.Diagnostics;
using System.Text;
using TorbeRo.Base;

internal class EventLogWriter
{
	static string _sourceName = LocalizedStrings.TordaFenSchedulerService;

	public static void WriteException(Exception exception)
	{
		if (!EventLog.SourceExists(_sourceName))
			EventLog.CreateEventSource(_sourceName, LocalizedStrings.Application);

		EventLog log = new EventLog();
		log.Source = _sourceName;

		StringBuilder traceMessage = new StringBuilder();
		// Walks the chain from the outermost exception inward. For example, one inner exception
		// gives two message-and-stack blocks, separated by a blank line and the inner-exception
		// heading. A null argument writes an empty entry.
		while (exception != null)
		{
			traceMessage.AppendFormat(LocalizedStrings.ExceptionMessage, exception.Message);
			traceMessage.AppendLine();
			traceMessage.AppendFormat(LocalizedStrings.ExceptionStackTrace, exception.StackTrace);
			traceMessage.AppendLine();

			exception = exception.InnerException;

			if (exception != null)
			{
				traceMessage.AppendLine();
				traceMessage.AppendLine(LocalizedStrings.TracingExceptionInnerException);
			}
		}
		log.WriteEntry(traceMessage.ToString(), EventLogEntryType.Error);
	}
}
