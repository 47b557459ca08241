/*
 * A radio type that adds nothing to BaseRadio, so DiagLogger.GetRadio can return it.
 */
using System;








namespace DalleTro.RadioNetworkEngine

{
[Serializable]

public class RepeaterRadio : BaseRadio
{

    public RepeaterRadio()
        : base()
    {
    }
}
}
