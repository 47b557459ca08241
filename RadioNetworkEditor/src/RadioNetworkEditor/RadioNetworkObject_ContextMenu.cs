/*
 * Exposes one static ArrayList of radio network objects, shared within the assembly.
 */
namespace DalleTro.RadioNetworkEditor
{
    public class ClipBoard
    {
        public ClipBoard()
        {
        }

        internal static System.Collections.ArrayList RadioNetworkObjects = new System.Collections.ArrayList();

    }
}
