/*
 * Registers four teleport hotkeys through Jotunn, applies this assembly's Harmony patches, and
 * checks those keys each frame to move the local player to the spawn point, a previous position,
 * the death point or the last ship. It keeps a two-slot history of positions and a last ship
 * position, which the patch classes fill and persist through SaveToPackage and LoadFromPackage.
 * Both methods use one fixed field order: bool, vector, int, vector, vector. Changing one means
 * changing the other, or files written earlier will read wrongly. A home teleport pushes the
 * current spot into the history, and each back press swaps the two slots, so repeated presses move
 * between them.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Jotunn.Configs;
using Jotunn.Managers;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace PersonalTeleports
{
    [BepInPlugin(ModGUID, ModName, ModVersion)]
    public class PersonalTeleportsPlugin : BaseUnityPlugin
    {
        // Constants
        internal const string ModName = "PersonalTeleports";
        internal const string ModVersion = "1.0.0";
        internal const string ModAuthor = "RalsaRex";
        private const string ModGUID = ModAuthor + "." + ModName;

        // Static instance
        public static PersonalTeleportsPlugin instance;

        // Saved positions
        private Vector3[] savedPos = new Vector3[2];
        private int savedCount = 0;
        /// <summary>
        /// This value is only read when haveShip is true.
        /// </summary>
        private Vector3 lastShipPos;
        private bool haveShip;

        // Configuration entries
        private ConfigEntry<KeyboardShortcut> homeKeyConfig;
        private ConfigEntry<KeyboardShortcut> backKeyConfig;
        private ConfigEntry<KeyboardShortcut> deathKeyConfig;
        private ConfigEntry<KeyboardShortcut> shipKeyConfig;
        /// <summary>
        /// Home key presses are ignored while the player is closer than this to the home target.
        /// </summary>
        private ConfigEntry<float> safeDistance;
        private ButtonConfig homeButton, backButton, deathButton, shipButton;

        void Awake()
        {
            // The patch classes reach this plugin's state through this static.
            instance = this;

            // Hotkeys
            homeKeyConfig = Config.Bind("General", "Return Home key", new KeyboardShortcut(KeyCode.Home), "Key to teleport to player spawn point");
            // Update polls this button Name through ZInput.GetButtonDown.
            homeButton = new ButtonConfig { Name = "home", ShortcutConfig = homeKeyConfig, HintToken = "$homeButton" };
            InputManager.Instance.AddButton(ModGUID, homeButton);
            backKeyConfig = Config.Bind("General", "Back key", new KeyboardShortcut(KeyCode.Insert), "Key to teleport to last saved position");
            backButton = new ButtonConfig { Name = "back", ShortcutConfig = backKeyConfig, HintToken = "$backButton" };
            InputManager.Instance.AddButton(ModGUID, backButton);
            deathKeyConfig = Config.Bind("General", "Death point key", new KeyboardShortcut(KeyCode.End), "Key to teleport to player last death point");
            deathButton = new ButtonConfig { Name = "death", ShortcutConfig = deathKeyConfig, HintToken = "$deathButton" };
            InputManager.Instance.AddButton(ModGUID, deathButton);
            shipKeyConfig = Config.Bind("General", "Return to last ship key", new KeyboardShortcut(KeyCode.PageUp), "Key to teleport to player last ship");
            shipButton = new ButtonConfig { Name = "ship", ShortcutConfig = shipKeyConfig, HintToken = "$shipButton" };
            InputManager.Instance.AddButton(ModGUID, shipButton);
            safeDistance = Config.Bind("General", "Safe distance", 10f, "Minimal distance from spawn point, after which teleportation to home will be enabled. Used to protect of accidentaly overwriting last return point.");
            Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Reads in exactly the order SaveToPackage writes.
        /// </summary>
        public void LoadFromPackage(ZPackage zpackage)
        {
            haveShip = zpackage.ReadBool();
            lastShipPos = zpackage.ReadVector3();
            savedCount = zpackage.ReadInt();
            savedPos[0] = zpackage.ReadVector3();
            savedPos[1] = zpackage.ReadVector3();
            Debug.Log($"Read from zpackage: have ship pos: {haveShip}, ship pos {lastShipPos}, saved pos count: {savedCount}, pos1: {savedPos[0]}, pos2 {savedPos[1]}");
        }

        public void SaveToPackage(ZPackage zpackage)
        {
            zpackage.Write(haveShip);
            zpackage.Write(lastShipPos);
            zpackage.Write(savedCount);
            zpackage.Write(savedPos[0]);
            zpackage.Write(savedPos[1]);
        }

        /// <summary>
        /// The vectors are left as they are, but a zero count and a false haveShip make Update
        /// ignore them.
        /// </summary>
        public void ClearPositions()
        {
            savedCount = 0;
            haveShip = false;
        }

        public void SaveShipPos(Vector3 shipPos)
        {
            lastShipPos = shipPos;
            haveShip = true;
        }

        private void SavePos()
        {
            // With history [A, B], saving C gives [C, A]; B is dropped, and the count stops at 2.
            savedPos[1] = savedPos[0];
            savedPos[0] = Player.m_localPlayer.transform.position;
            if (savedCount < 2) savedCount++;
            Debug.Log($"Saved pos = {savedPos[1]}");
        }

        private void Update()
        {
            // Does nothing until input, the game and the local player all exist.
            if (ZInput.instance == null || Game.instance == null) return;
            if (Player.m_localPlayer == null) return;

            // Get local profile
            PlayerProfile profile = Game.instance.GetPlayerProfile();

            // Because of the else-if chain, at most one teleport runs per frame, and the home key
            // wins.
            if (ZInput.GetButtonDown(homeButton.Name))
            {
                Vector3 target = profile.HaveCustomSpawnPoint() ? profile.GetCustomSpawnPoint() : profile.GetHomePoint();
                // Lifts the target 0.5 units above the stored point.
                target.y += 0.5f;
                // With the default of 10, a player standing 6 units from home returns here, and
                // nothing is saved or teleported.
                if (Vector3.Distance(Player.m_localPlayer.transform.position, target) < safeDistance.Value) return;
                // The current position is only pushed while the player is not standing on a ship.
                if (Player.m_localPlayer.GetStandingOnShip() == null)
                    SavePos();
                Player.m_localPlayer.TeleportTo(target, Player.m_localPlayer.transform.rotation, distantTeleport: true);
            }
            else if (ZInput.GetButtonDown(backButton.Name) && savedCount > 0)
            {
                Vector3 target = savedPos[0];
                // With [C, A], a press goes to C and leaves [A, C], so the next press goes to A.
                // With one valid slot, every press returns to the same spot.
                if (savedCount > 1)
                {
                    savedPos[0] = savedPos[1];
                    savedPos[1] = target;
                }
                Player.m_localPlayer.TeleportTo(target, Player.m_localPlayer.transform.rotation, distantTeleport: true);
            }
            else if (ZInput.GetButtonDown(deathButton.Name) && profile.HaveDeathPoint())
            {
                Player.m_localPlayer.TeleportTo(profile.GetDeathPoint(), Player.m_localPlayer.transform.rotation, distantTeleport: true);
            }
            else if (ZInput.GetButtonDown(shipButton.Name) && haveShip)
            {
                Debug.Log($"Teleporting to ship at {lastShipPos}");
                Player.m_localPlayer.TeleportTo(lastShipPos, Player.m_localPlayer.transform.rotation, distantTeleport: true);
            }
        }
    }
}
