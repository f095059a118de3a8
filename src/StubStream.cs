/*
 * A TemplateLayout that only passes the connection and the ControlFields resource to its base.
 */
using IxdaRex.Properties;
using Seldevel.Controller;

namespace IxdaRex
{
    public class StubStream : TemplateLayout
    {
        public StubStream(ServerConnection connection) : base(connection, Resources.ControlFields)
        {
        }
    }
}
