/*
 * A StreamSet window with no behavior of its own, built on the page chosen by
 * ImageStream.ReduceMethod(95094).
 */
namespace IxdaRex
{
    using Seldevel.Controller;

    public class ConnectionContext : StreamSet
    {
        public ConnectionContext(ServerConnection connection)
          : base(connection, ImageStream.ReduceMethod(95094))
        {
        }
    }
}
