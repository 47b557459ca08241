/*
 * Base exception for the engine; it carries only a message.
 */
using System;








namespace DalleTro.RadioNetworkEngine

{
public class RadioNetworkEngineException : System.Exception
{

    public RadioNetworkEngineException(string message)
        : base(message)
    {



    }

}
}
