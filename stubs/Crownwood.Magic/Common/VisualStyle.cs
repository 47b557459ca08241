// Stand-in for the Crownwood.Magic library ("Magic Library"), written for this project.
// Only what RadioNetworkEditor uses; it is not the original library's code.
namespace Crownwood.Magic.Common
{
    /// <summary>Drawing style asked for by the callers; the stand-in draws both plainly.</summary>
    public enum VisualStyle
    {
        IDE,
        Plain
    }
}
