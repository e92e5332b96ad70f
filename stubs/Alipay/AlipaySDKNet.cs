// Stands in for the namespaces of the AlipaySDKNet package (AlipaySDKNet, .Business, .Enum, .Model):
// the callers import them but name no type from them, so each only holds an internal marker that lets
// the imports resolve.
namespace AlipaySDKNet.Business { internal static class NamespaceMarker { } }
namespace AlipaySDKNet.Enum { internal static class NamespaceMarker { } }
namespace AlipaySDKNet.Model { internal static class NamespaceMarker { } }
