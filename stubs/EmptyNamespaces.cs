// Stand-in for namespaces the game's scripts import but use nothing from: DOTween's DG.Tweening,
// DG.Tweening.Core and DG.Tweening.Plugins.Options, and FoodQuiz.Avatar, MALMaterialTweener,
// Lib.Core and Config. Each is declared here, empty, so the `using` lines compile. (Each holds one
// internal marker class only because a namespace without a type is not seen by other assemblies.)

namespace DG.Tweening
{
    internal static class NamespaceMarker { }
}

namespace DG.Tweening.Core
{
    internal static class NamespaceMarker { }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class NamespaceMarker { }
}

namespace FoodQuiz.Avatar
{
    internal static class NamespaceMarker { }
}

namespace MALMaterialTweener
{
    internal static class NamespaceMarker { }
}

namespace Lib.Core
{
    internal static class NamespaceMarker { }
}

namespace Config
{
    internal static class NamespaceMarker { }
}
