// Stand-in for Android.Runtime.ResourceIdManager (Mono.Android), which the Android head's generated
// Resource class calls: there are no Android resource ids to update here.
namespace Android.Runtime { static class ResourceIdManager { public static void UpdateIdValues() { } } }
