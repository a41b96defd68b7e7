/*
 * Drives the loaded plug-in one frame per key press and checks where the local player ends up.
 * Home, Insert, End and PageUp act as the home, back, death and ship keys. The host object and its
 * patches live for the whole run. Each test's constructor therefore resets the statics, makes a
 * new profile with home at (100, 0, 0), places a new local player at Start and clears the
 * plug-in's stored positions.
 */
using BepInEx;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the plug-in instance, the local player and the patches.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PersonalTeleports.Tests
{
    public class JobTests
    {
        // Loaded once, as the loader does: a second Awake would patch everything twice.
        private static readonly GameObject host = Load();
        /// <summary>
        /// A press that has nowhere to go leaves the player here.
        /// </summary>
        private const string Start = "(1.00, 0.00, 0.00)";
        private readonly PlayerProfile profile = new PlayerProfile();
        private readonly Player player;

        private static GameObject Load()
        {
            // A fresh temporary folder keeps .dat files from other runs from being loaded.
            Paths.ConfigPath = Directory.CreateTempSubdirectory().FullName;
            GameObject gameObject = new GameObject();
            gameObject.AddComponent<PersonalTeleportsPlugin>();
            return gameObject;
        }

        public JobTests()
        {
            ZInput.instance = new ZInput();
            ZNet.instance = new ZNet { m_worldUID = 1 };
            Game.instance = new Game { m_playerProfile = profile };
            player = NewPlayer(1);
            Player.m_localPlayer = player;
            At(1, 0, 0);
            // Without this, back and ship points from an earlier test would carry over through the
            // shared plug-in.
            host.GetComponent<PersonalTeleportsPlugin>().ClearPositions();
            profile.SetHomePoint(new Vector3(100, 0, 0));
        }

        private void At(float x, float y, float z) => player.transform.position = new Vector3(x, y, z);

        private static Player NewPlayer(long id)
        {
            GameObject gameObject = new GameObject();
            // The ship's OnTriggerExit receives this collider, which tells which player left.
            gameObject.AddComponent<Collider>();
            Player newPlayer = gameObject.AddComponent<Player>();
            newPlayer.m_playerID = id;
            return newPlayer;
        }

        // One frame with the key down; returns where the player stands after it.
        private string Press(KeyCode key)
        {
            // Mirrors a frame in the example host: the key is down for one Update only.
            ZInput.m_keyDown = key;
            host.SendMessage("Update");
            ZInput.m_keyDown = KeyCode.None;
            return player.transform.position.ToString();
        }

        [Fact]
        public void LoadedPluginTakesHomeKeyToHomePoint()
        {
            // The home point (100, 0, 0) is reached 0.5 higher on y.
            Assert.Equal("(100.00, 0.50, 0.00)", Press(KeyCode.Home));
        }

        [Fact]
        public void HomePrefersBedAndStoresNoBackPointNearItOrFromShip()
        {
            profile.SetCustomSpawnPoint(new Vector3(0, 0, 50));
            // This is about 7.07 from the bed at (0, 0, 50). The test expects Home to leave the
            // player in place and Insert to then find no back point.
            At(5, 0, 45);
            Assert.Equal("(5.00, 0.00, 45.00)", Press(KeyCode.Home));
            Assert.Equal("(5.00, 0.00, 45.00)", Press(KeyCode.Insert));
            At(0, 0, 0);
            // Standing on any ship, owned or not, Home still goes to the bed, 0.5 up, but stores
            // no back point.
            player.m_standingOnShip = new GameObject().AddComponent<Ship>();
            Assert.Equal("(0.00, 0.50, 50.00)", Press(KeyCode.Home));
            Assert.Equal("(0.00, 0.50, 50.00)", Press(KeyCode.Insert));
        }

        [Fact]
        public void BackStaysOnOnePointAndAlternatesBetweenTwo()
        {
            // With no back point yet, Insert leaves the player at Start.
            Assert.Equal(Start, Press(KeyCode.Insert));
            Press(KeyCode.Home);
            Assert.Equal(Start, Press(KeyCode.Insert));
            At(2, 0, 0);
            // Only Start is stored, so back goes there even from (2, 0, 0) and stores nothing new.
            Assert.Equal(Start, Press(KeyCode.Insert));
            At(2, 0, 0);
            Press(KeyCode.Home);
            // A second Home from (2, 0, 0) stores a second point. Back goes to the newest first
            // and then swaps between the two.
            Assert.Equal("(2.00, 0.00, 0.00)", Press(KeyCode.Insert));
            Assert.Equal(Start, Press(KeyCode.Insert));
            Assert.Equal("(2.00, 0.00, 0.00)", Press(KeyCode.Insert));
        }

        [Fact]
        public void DeathGoesToDeathPointWhenThereIsOne()
        {
            // With no death point, End leaves the player in place; a set one is reached exactly,
            // without the 0.5 lift.
            Assert.Equal(Start, Press(KeyCode.End));
            profile.SetDeathPoint(new Vector3(-7, 1, 3));
            Assert.Equal("(-7.00, 1.00, 3.00)", Press(KeyCode.End));
        }

        [Fact]
        public void ShipKeepsTurnedPointOnlyWhenLocalPlayerLeavesOwnedShip()
        {
            Ship ship = new GameObject().AddComponent<Ship>();
            ship.transform.position = new Vector3(20, 0, 20);
            // A 90° turn about y, which the stub's rotation maps from local +x to world -z.
            ship.transform.rotation = new Quaternion(0, 0.70710678f, 0, 0.70710678f);
            // The ship is not owned, so this exit stores nothing.
            ship.gameObject.SendMessage("OnTriggerExit", player.GetComponent<Collider>());
            Assert.Equal(Start, Press(KeyCode.PageUp));
            ship.m_owner = true;
            // The ship is owned, but another player's collider is ignored.
            ship.gameObject.SendMessage("OnTriggerExit", NewPlayer(2).GetComponent<Collider>());
            Assert.Equal(Start, Press(KeyCode.PageUp));
            ship.gameObject.SendMessage("OnTriggerExit", player.GetComponent<Collider>());
            // The expected point is 0.5 up from (20, 0, 20) and 0.5 along -z, so it follows the
            // ship's turn.
            Assert.Equal("(20.00, 0.50, 19.50)", Press(KeyCode.PageUp));
        }

        [Fact]
        public void SaveWritesLocalPlayersPointsAndSpawnReadsThemBack()
        {
            // The name holds the player id and then the world id.
            string file = Path.Combine(Paths.ConfigPath, "PersonalTeleports_1_1.dat");
            Press(KeyCode.Home);
            player.Save(new ZPackage());
            Assert.True(File.Exists(file));
            Assert.True(profile.SavePlayerToDisk());
            // Player 2 is not the local player, so saving it writes no file.
            NewPlayer(2).Save(new ZPackage());
            Assert.False(File.Exists(Path.Combine(Paths.ConfigPath, "PersonalTeleports_2_1.dat")));
            At(2, 0, 0);
            Press(KeyCode.Home);
            // Spawning reads the saved file back, replacing the back point from (2, 0, 0) with the
            // saved Start.
            player.OnSpawned();
            Assert.Equal(Start, Press(KeyCode.Insert));
            // Too short for its length: logged, and the points stay.
            File.WriteAllBytes(file, new byte[2]);
            At(3, 0, 0);
            Press(KeyCode.Home);
            player.OnSpawned();
            Assert.Equal("(3.00, 0.00, 0.00)", Press(KeyCode.Insert));
            // Another world with no file yet starts with no points.
            host.GetComponent<PersonalTeleportsPlugin>().SaveShipPos(new Vector3(9, 0, 9));
            ZNet.instance.m_worldUID = 2;
            At(4, 0, 0);
            player.OnSpawned();
            Assert.Equal("(4.00, 0.00, 0.00)", Press(KeyCode.Insert));
            Assert.Equal("(4.00, 0.00, 0.00)", Press(KeyCode.PageUp));
        }

        [Fact]
        public void FrameOutOfWorldDoesNothing()
        {
            // Without a game, the frame does nothing.
            Game.instance = null;
            Assert.Equal(Start, Press(KeyCode.Home));
            Game.instance = new Game { m_playerProfile = profile };
            // Without a local player, the frame also does nothing.
            Player.m_localPlayer = null;
            Assert.Equal(Start, Press(KeyCode.Home));
        }
    }
}
