/*
 * Stores the plugin's teleport state in one .dat file per player ID and world UID in the BepInEx
 * config folder. When the player spawns, the file is read as an Int32 length followed by that many
 * bytes and passed to LoadFromPackage; if there is no file, the state is cleared. Before the local
 * player saves, the state is written back in the same format. Any file error is only logged.
 */
using HarmonyLib;
using System;
using System.IO;

namespace PersonalTeleports
{
    [HarmonyPatch]
    class PlayerPatcher
    {
        [HarmonyPatch(typeof(Player), "OnSpawned")]
        [HarmonyPostfix]
        public static void Player_OnSpawned(Player __instance)
        {
            // Because the name contains both IDs, each character and world pair keeps separate
            // positions.
            string fileName = $"PersonalTeleports_{__instance.GetPlayerID()}_{ZNet.instance.GetWorldUID()}.dat";
            string filePath = Path.Combine(BepInEx.Paths.ConfigPath, fileName);
            // With no file yet, this character and world start with no saved positions.
            if (!File.Exists(filePath))
            {
                if (PersonalTeleportsPlugin.instance != null)
                    PersonalTeleportsPlugin.instance.ClearPositions();
                return;
            }
            byte[] bytes;
            try
            {
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (var reader = new BinaryReader(fs))
                    {
                        // This length is the prefix that Player_Save writes before the package
                        // bytes.
                        int size = reader.ReadInt32();
                        bytes = reader.ReadBytes(size);
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log($"Error loading saved positions data. Path: {filePath}, Error: {e.Message}");
                // When a read fails, the state already in memory stays as it is and is not
                // cleared.
                return;
            }
            ZPackage pkg = new ZPackage(bytes);
            if (PersonalTeleportsPlugin.instance != null)
                PersonalTeleportsPlugin.instance.LoadFromPackage(pkg);
        }

        [HarmonyPatch(typeof(Player), "Save")]
        [HarmonyPrefix]
        public static void Player_Save(Player __instance)
        {
            // Save can run for Player objects that are not the local one, and the plugin only
            // holds the local player's state.
            if (Player.m_localPlayer != __instance) return;
            string fileName = $"PersonalTeleports_{__instance.GetPlayerID()}_{ZNet.instance.GetWorldUID()}.dat";
            string filePath = Path.Combine(BepInEx.Paths.ConfigPath, fileName);
            ZPackage pkg = new ZPackage();
            if (PersonalTeleportsPlugin.instance != null)
                PersonalTeleportsPlugin.instance.SaveToPackage(pkg);
            try
            {
                // FileMode.Create overwrites any earlier file.
                using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    using (var writer = new BinaryWriter(fs))
                    {
                        var bytes = pkg.GetArray();
                        writer.Write(bytes.Length);
                        writer.Write(bytes);
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log($"Failed to save personal teleports data: {e.Message}");
            }
        }
    }
}
