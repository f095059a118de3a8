/*
 * Holds the integer ID that identifies one remoting client.
 */
namespace Remoting
{
    public class Subscription
    {
        public int ClientID;
        public Subscription(int clientID)
        {
            ClientID = clientID;
        }

    }
}
