// Stand-in for the Crownwood.Magic library ("Magic Library"), written for this project.
// RadioNetworkPackExplorer.cs imports these two namespaces without using anything from
// them; a public type in each lets `using Crownwood.Magic.Plotter.*;` compile.
namespace Crownwood.Magic.Plotter.Controls
{
    public static class NamespacePlaceholder { }
}

namespace Crownwood.Magic.Plotter.Plugins
{
    public static class NamespacePlaceholder { }
}
