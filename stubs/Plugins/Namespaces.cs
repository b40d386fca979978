// Stand-in for plug-ins whose namespaces the game only imports: DOTween, Master Audio, HyperText.
// Nothing from them is used. An empty namespace does not reach another assembly's metadata, so each
// holds one internal marker type, which is enough for a `using`.
namespace DG.Tweening
{
    internal static class NamespaceMarker {}
}

namespace DarkTonic.MasterAudio
{
    internal static class NamespaceMarker {}
}

namespace Candlelight.UI
{
    internal static class NamespaceMarker {}
}
