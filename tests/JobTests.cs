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
        private readonly PlayerProfile profile = new PlayerProfile();
        private readonly Player player;

        private static GameObject Load()
        {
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
        }

        private static Player NewPlayer(long id)
        {
            GameObject gameObject = new GameObject();
            gameObject.AddComponent<Collider>();
            Player newPlayer = gameObject.AddComponent<Player>();
            newPlayer.m_playerID = id;
            return newPlayer;
        }

        // One frame with the key down; returns where the player stands after it.
        private string Press(KeyCode key)
        {
            ZInput.m_keyDown = key;
            host.SendMessage("Update");
            ZInput.m_keyDown = KeyCode.None;
            return player.transform.position.ToString();
        }

        [Fact]
        public void LoadedPluginTakesHomeKeyToHomePoint()
        {
            profile.SetHomePoint(new Vector3(100, 0, 0));
            Assert.Equal("(100.00, 0.50, 0.00)", Press(KeyCode.Home));
        }
    }
}
