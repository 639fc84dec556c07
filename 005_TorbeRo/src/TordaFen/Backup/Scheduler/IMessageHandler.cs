/*
 * Declares a single-method contract for handlers that act on a CallbackSubscriber.
 */
namespace TordaFen.Backup.Scheduler
{
    internal interface IMessageHandler
    {
        void Handle(CallbackSubscriber subscriber);
    }
}
