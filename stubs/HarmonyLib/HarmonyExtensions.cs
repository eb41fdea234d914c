// Stand-in for the two HarmonyX members that BepInEx ships and Lib.Harmony lacks; Lib.Harmony does
// the patching.
using System.Reflection;

namespace HarmonyLib;

public static class HarmonyExtensions
{
    extension(Harmony)
    {
        public static Harmony CreateAndPatchAll(Assembly assembly, string harmonyInstanceId)
        {
            var harmony = new Harmony(harmonyInstanceId);
            harmony.PatchAll(assembly);
            return harmony;
        }
    }

    extension(Harmony harmony)
    {
        public void UnpatchSelf()
        {
            harmony.UnpatchAll(harmony.Id);
        }
    }
}
