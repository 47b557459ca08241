/*
 * A serial network's master radio that adds nothing to BaseRadio.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
    [Serializable]
    public class MasterRadio : BaseRadio
    {
        public MasterRadio() : base() { }
    }
}
