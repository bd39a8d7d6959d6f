// Stand-in for the packages whose namespaces src/ imports but uses nothing from (Gravity, Gravity.Net, IngameDebugConsole, GracesGames.Common.Scripts, JalvaTia.Utility): one empty placeholder per namespace.
namespace Gravity { internal static class NamespacePlaceholder { } }
namespace Gravity.Net { internal static class NamespacePlaceholder { } }
namespace IngameDebugConsole { internal static class NamespacePlaceholder { } }
namespace GracesGames.Common.Scripts { internal static class NamespacePlaceholder { } }
namespace JalvaTia.Utility { internal static class NamespacePlaceholder { } }
