// The scheduler's tests drive its internal service class and monitor (tests/Scheduler.Tests).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Scheduler.Tests")]
