// The host's part: loads the plug-in as the loader does, starts a world with one player as the game does,
// then plays the game's part from typed commands, one frame a command.
using BepInEx;
using PersonalTeleports;
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// Each input line runs one frame. The first word picks a command that sets the player's position,
// a profile point, a ship under the player, a key or a save. The plug-in's Update then runs once,
// the key is released and the player's position is printed. A line that cannot be parsed prints a
// message and runs no frame. A first argument replaces the config folder, which is created before
// the plug-in is added.
if (args.Length > 0) Paths.ConfigPath = args[0];
Directory.CreateDirectory(Paths.ConfigPath);
GameObject host = new GameObject();
host.AddComponent<PersonalTeleportsPlugin>();

// The plug-in reaches the world, profile and local player through these statics, so they are all
// set before OnSpawned runs.
ZInput.instance = new ZInput();
ZNet.instance = new ZNet { m_worldUID = 1 };
PlayerProfile profile = new PlayerProfile();
Game.instance = new Game { m_playerProfile = profile };
GameObject playerObject = new GameObject();
Player player = playerObject.AddComponent<Player>();
player.m_playerID = 1;
Collider collider = playerObject.AddComponent<Collider>();
Player.m_localPlayer = player;
player.OnSpawned();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        // An empty or blank line leaves words empty, and words[0] throws IndexOutOfRangeException,
        // which is reported as not a command.
        switch (words[0])
        {
            case "at": player.transform.position = Point(words); break;
            case "home": profile.SetHomePoint(Point(words)); break;
            case "bed": profile.SetCustomSpawnPoint(Point(words)); break;
            case "died": profile.SetDeathPoint(Point(words)); break;
            case "ship":
                Ship ship = new GameObject().AddComponent<Ship>();
                // Marks the ship as owned here, so leaving it later counts as leaving an owned
                // ship.
                ship.m_owner = true;
                ship.transform.position = Point(words);
                // Degrees become half the angle in radians, deg * π / 360; for 90 that is π/4, so
                // sin and cos are both about 0.7071, a turn about y.
                double half = Number(words[4]) * Math.PI / 360;
                ship.transform.rotation = new Quaternion(0, (float)Math.Sin(half), 0, (float)Math.Cos(half));
                player.m_standingOnShip = ship;
                break;
            case "leave":
                // Sends the exit with the player's collider, as the engine does when the player
                // steps off. With no ship this does nothing, but a frame still runs.
                player.m_standingOnShip?.gameObject.SendMessage("OnTriggerExit", collider);
                player.m_standingOnShip = null;
                break;
            // Enum.Parse throws ArgumentException for an unknown name, so that line becomes not a
            // command; it also takes a number such as 278.
            case "press": ZInput.m_keyDown = Enum.Parse<KeyCode>(words[1]); break;
            case "save":
                player.Save(new ZPackage());
                profile.SavePlayerToDisk();
                break;
            // An unknown word throws so that it shares the not-a-command path.
            default: throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
    {
        Console.WriteLine($"Not a command: {line}");
        // Skips the frame, so a bad line changes nothing.
        continue;
    }
    host.SendMessage("Update");
    // Clearing the key makes a press last exactly one frame.
    ZInput.m_keyDown = KeyCode.None;
    Console.WriteLine(player.transform.position);
}

// The invariant culture reads "1.5" the same in every locale; text that is not a number throws
// FormatException.
static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

// Point needs words 1 to 3; fewer words throw IndexOutOfRangeException.
static Vector3 Point(string[] words) => new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
