// Stand-in for GMap.NET, written for this project: the editor imports GMap.NET.WindowsForms.Markers
// but draws its own markers (GMapMarkerDorvatia, GMapMarkerRect, GMapMarkerCircle), so this
// namespace holds only a placeholder type that lets the import compile.
namespace GMap.NET.WindowsForms.Markers
{
    internal static class NamespacePlaceholder
    {
    }
}
