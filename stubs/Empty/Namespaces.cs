// Stand-ins for libraries that src/ names only in `using` lines (DOTween, GameDataEditor,
// BKSystem.IO, Spine.Unity) and for UnityEngine parts named the same way: an empty namespace each.
// A compiled namespace exists only with a type in it, so each holds one internal marker.
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace GameDataEditor { internal static class NamespaceMarker { } }
namespace BKSystem.IO { internal static class NamespaceMarker { } }
namespace Spine.Unity { internal static class NamespaceMarker { } }
namespace UnityEngine.Analytics { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
