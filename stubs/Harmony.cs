// Stand-in for HarmonyX's Harmony.CreateAndPatchAll(Assembly), the form of the Harmony that the loader
// ships; the served Lib.Harmony lacks it, so this hands on to its PatchAll.
using System;
using System.Reflection;

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        extension(Harmony)
        {
            public static Harmony CreateAndPatchAll(Assembly assembly)
            {
                Harmony harmony = new Harmony(Guid.NewGuid().ToString());
                harmony.PatchAll(assembly);
                return harmony;
            }
        }
    }
}
