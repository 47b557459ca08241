/*
 * Editor exception that passes its message unchanged to RadioNetworkEngineException.
 */
namespace DalleTro.RadioNetworkEngine

{
public class RadioNetworkEngineEditorException : RadioNetworkEngineException
{

    public RadioNetworkEngineEditorException(string message)
        : base(message)
    {



    }

}
}
