/*
 * Pairs a client's callback channel with a display name that is resolved lazily and then cached.
 */
using System.ServiceModel;
using TorbeRo.Backup.Engine.Status.Monitoring;

internal class CallbackSubscriber
{
	string subscriberName;

	public CallbackSubscriber(IPlanStatusMonitorCallback callback, string subscriberName)
	{
		Callback = callback;
		this.subscriberName = subscriberName;
	}

	public IPlanStatusMonitorCallback Callback { get; private set; }

	public string SubscriberName
	{
		get
		{
			// Resolved only once. The name is fetched from the client only while the channel is
			// Opened; otherwise the localized fallback is cached and kept even if the channel
			// opens later.
			if (subscriberName == null)
			{
				if (((ICommunicationObject)Callback).State == CommunicationState.Opened)
				{
					subscriberName = Callback.GetSubscriberName();
				}
				else
				{
					subscriberName = LocalizedStrings.FacadeCallbackChannel;
				}
			}
			return subscriberName;
		}
	}
}
