/*
 * Entry point of the Windows service process: it runs SchedulerServiceHost through ServiceBase.Run
 * and records failures in the event log and the application log.
 */
using System;

internal static class ServiceProgram
{
    private static void Main()
    {
        // Registered before Run, so exceptions that escape any thread while the service is running
        // are also recorded.
        AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
        try
        {
            // Регистрация экземпляра объекта, наследованного от класса ServiceBase, для выполнения работы.
            System.ServiceProcess.ServiceBase[] servicesToRun = new System.ServiceProcess.ServiceBase[] {new SchedulerServiceHost()};
            // Метод Run класса ServiceBase принимает массив объектов ServiceBase и запускает службы,
            // описанные в этом массиве.
            System.ServiceProcess.ServiceBase.Run(servicesToRun);
        }
        catch (Exception ex)
        {
            // Run blocks until the service stops, so only a failure while starting or running
            // lands here.
            EventLogWriter.WriteException(ex);
        }
    }

    private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // Any failure while logging is swallowed, so the handler itself throws nothing further.
        try
        {
            // ExceptionObject need not be an Exception, so that case is wrapped in a new Exception
            // built from its text.
            if (e.ExceptionObject is Exception)
            {
                EventLogWriter.WriteException((Exception) e.ExceptionObject);
                LogFacade.LogError(Monitoring.ExceptionInCurrentDomainExceptionEx, (Exception) e.ExceptionObject);
            }
            else
            {
                EventLogWriter.WriteException(new Exception(string.Format(Monitoring.MemberOfUnhandledExceptionIsNotAnException, e.ExceptionObject)));
                LogFacade.LogErrorFormat(Monitoring.MemberOfUnhandledExceptionIsNotAnException, e.ExceptionObject);
            }
        }
        catch {}
    }
}
