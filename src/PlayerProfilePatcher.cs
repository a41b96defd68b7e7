/*
 * Prefix on the profile's disk save that always returns true, so the game's own save still runs.
 */
using HarmonyLib;

namespace PersonalTeleports
{
    [HarmonyPatch]
    class PlayerProfilePatcher
    {
		[HarmonyPatch(typeof(PlayerProfile), "SavePlayerToDisk")]
		[HarmonyPrefix]
		public static bool PlayerProfile_SavePlayerToDisk(PlayerProfile __instance)
        {
			return true;
        }
    }
}
