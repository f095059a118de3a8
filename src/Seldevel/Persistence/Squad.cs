using System;

namespace Seldevel.Persistence
{
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class Squad : ISquad
    {
        public int DbID { get; set; }
        public Guid Guid { get; set; }
        public string Description { get; set; }
        public DateTime CreatedTimestamp { get; set; }
        public bool IsNewlyCreated { get; set; }
        public bool IsCurrentlyRunning { get; set; }

        /// <summary>
        /// True while the squad keeps the name StartNewSquad gives when none is given.
        /// </summary>
        public bool HasDefaultDescription => Description != null && Description.StartsWith("Squad-");
    }
}
