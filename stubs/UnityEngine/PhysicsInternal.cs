// Placeholder hooks of the engine stand-in's frame loop; the physics/input helper replaces this file.
namespace UnityEngine
{
    public static partial class Physics { internal static void InternalStep(float dt) { } internal static void InternalReset() { } }
    public static partial class Input { internal static void InternalEndFrame() { } internal static void InternalReset() { } }
}
