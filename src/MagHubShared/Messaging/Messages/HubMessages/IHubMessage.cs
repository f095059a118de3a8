namespace MagHubShared.Messaging.Messages.HubMessages
{
    /// <summary>
    /// Marks the messages the hub itself sends to its clients (HubMessage root type).
    /// </summary>
    public interface IHubMessage
    {
    }
}
