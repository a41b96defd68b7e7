/*
 * Postfix on a ship's trigger exit that records a return point when the local player leaves a ship
 * this client owns.
 */
using HarmonyLib;
using UnityEngine;

namespace PersonalTeleports
{
    [HarmonyPatch]
    class ShipPatcher
    {
        [HarmonyPatch(typeof(Ship), "OnTriggerExit")]
        [HarmonyPostfix]
        public static void Ship_OnTriggerExit(ref Ship __instance, Collider collider)
        {
            Debug.Log($"Exited from {__instance}, {__instance.IsOwner()}");
            // Only the owning client records the point.
            if (!__instance.IsOwner()) return;
            Player actor = collider.GetComponent<Player>();
            Debug.Log($"Triggered by player {actor == Player.m_localPlayer}");
            if (actor == Player.m_localPlayer)
            {
                Vector3 relativeBackSide = new Vector3(0.5f, 0.5f, 0f);
                // The offset (0.5, 0.5, 0) is turned by the ship's rotation; an unrotated ship at
                // (100, 0, 50) gives (100.5, 0.5, 50).
                Vector3 backPosition = __instance.transform.position + __instance.transform.rotation * relativeBackSide;
                PersonalTeleportsPlugin.instance.SaveShipPos(backPosition);
            }
        }
    }
}
