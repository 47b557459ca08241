using System.Collections.Generic;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Diagnostics history of the radios the diagnostic view tracks, sorted by network then
    /// radio; Keys is indexable, so the view polls the radios one after the other.
    /// </summary>
    public class RadioDiagnostic : SortedList<NetworkRadio, ParametersHistory>
    {
        /// <summary>
        /// Default comparer: NetworkRadio keys must be comparable, or adding a second key throws.
        /// </summary>
        public RadioDiagnostic()
            : base()
        {

        }
    }
}
