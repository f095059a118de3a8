/*
 * A TemplateLayout that only passes the connection and the group column header resource to its
 * base.
 */
using IxdaRex.Properties;
using Seldevel.Controller;

namespace IxdaRex
{
    public class GroupStream : TemplateLayout
    {
        public GroupStream(ServerConnection connection) : base(connection, Resources.GroupColumnHeader)
        {
        }
    }
}
