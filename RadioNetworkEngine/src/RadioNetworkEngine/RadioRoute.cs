using System;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// One entry of a serial network's routing table: a unit, the next unit towards the master,
    /// the previous unit and its distance (hops) from the master.
    /// Mode is 0 for the master (distance 0), 1 for a repeater (a unit that others route through), 2 for a remote.
    /// </summary>
    public class RadioRoute
    {
        public RadioRoute(ushort ua, ushort next, ushort prev, byte dist)
        {
            UA = ua;
            IpAddress = string.Empty;
            UpdateRoute(next, dist);
        }

        public ushort UA { get; private set; }
        public ushort Next { get; private set; }
        public int Distance { get; private set; }
        public int Mode { get; set; }
        public string IpAddress { get; set; }

        /// <summary>The unit this one talks to directly on its way to the master.</summary>
        public ushort ImmediateUA
        {
            get { return Next; }
        }

        public void UpdateRoute(ushort next, byte dist)
        {
            UpdateRoute2(next, dist);
        }

        /// <summary>
        /// Distance 0 always sets Mode 0. A nonzero distance turns a master (or a new route, whose
        /// Mode starts at 0) into a remote (2), but keeps a repeater's Mode 1.
        /// </summary>
        public void UpdateRoute2(ushort next, int dist)
        {
            Next = next;
            Distance = dist;
            if (dist == 0)
                Mode = 0;
            else if (Mode == 0)
                Mode = 2;
        }
    }
}
