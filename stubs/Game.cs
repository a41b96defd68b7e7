// Stand-in for the game's own types that the plug-in calls and patches; the game is not rebuilt here.
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Keeps the game's state in public fields that the host and tests set directly: the local player,
/// the profile, the world id, the ship being stood on and the key that is down. TeleportTo here
/// moves the transform at once and reports success, and a button counts as pressed only when its
/// registered key is the one key set for the frame.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player m_localPlayer;
    public long m_playerID;
    public Ship m_standingOnShip;

    public long GetPlayerID() => m_playerID;

    public Ship GetStandingOnShip() => m_standingOnShip;

    public bool TeleportTo(Vector3 pos, Quaternion rot, bool distantTeleport)
    {
        transform.position = pos;
        transform.rotation = rot;
        return true;
    }

    // The patched methods are never inlined, so that a caller cannot skip the patch.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSpawned()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Save(ZPackage pkg)
    {
    }
}

public class PlayerProfile
{
    private Vector3? customSpawnPoint, deathPoint;
    private Vector3 homePoint;

    public void SetCustomSpawnPoint(Vector3 point) => customSpawnPoint = point;

    public bool HaveCustomSpawnPoint() => customSpawnPoint.HasValue;

    public Vector3 GetCustomSpawnPoint() => customSpawnPoint.Value;

    public void SetHomePoint(Vector3 point) => homePoint = point;

    public Vector3 GetHomePoint() => homePoint;

    public void SetDeathPoint(Vector3 point) => deathPoint = point;

    public bool HaveDeathPoint() => deathPoint.HasValue;

    public Vector3 GetDeathPoint() => deathPoint.Value;

    // The game writes the character file here; the stand-in writes nothing.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool SavePlayerToDisk() => true;
}

public class Game
{
    public static Game instance;
    public PlayerProfile m_playerProfile;

    public PlayerProfile GetPlayerProfile() => m_playerProfile;
}

public class ZNet
{
    public static ZNet instance;
    public long m_worldUID;

    public long GetWorldUID() => m_worldUID;
}

public class ZInput
{
    public static ZInput instance;
    // The host sets the key that is down before a frame and clears it after.
    public static KeyCode m_keyDown;
    private static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>();

    public static void AddButton(string name, KeyCode key) => buttons[name] = key;

    public static bool GetButtonDown(string name) => m_keyDown != KeyCode.None && buttons.TryGetValue(name, out KeyCode key) && key == m_keyDown;
}

public class ZPackage
{
    private readonly MemoryStream stream = new MemoryStream();
    private readonly BinaryWriter writer;
    private readonly BinaryReader reader;

    public ZPackage()
    {
        writer = new BinaryWriter(stream);
        reader = new BinaryReader(stream);
    }

    public ZPackage(byte[] data) : this()
    {
        stream.Write(data, 0, data.Length);
        stream.Position = 0;
    }

    public void Write(bool value) => writer.Write(value);

    public void Write(int value) => writer.Write(value);

    public void Write(Vector3 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
    }

    public bool ReadBool() => reader.ReadBoolean();

    public int ReadInt() => reader.ReadInt32();

    public Vector3 ReadVector3() => new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

    public byte[] GetArray() => stream.ToArray();
}

public class Ship : MonoBehaviour
{
    public bool m_owner;

    public bool IsOwner() => m_owner;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnTriggerExit(Collider collider)
    {
    }
}
