// Stand-in for the Jotunn mod library, which is not rebuilt here: a button setting, and its registration
// with the game's input under its name and key.
using BepInEx.Configuration;

namespace Jotunn.Configs
{
    public class ButtonConfig
    {
        public string Name { get; set; }
        public ConfigEntry<KeyboardShortcut> ShortcutConfig { get; set; }
        public string HintToken { get; set; }
    }
}

namespace Jotunn.Managers
{
    public class InputManager
    {
        public static InputManager Instance { get; } = new InputManager();

        public void AddButton(string modGuid, Configs.ButtonConfig button)
        {
            ZInput.AddButton(button.Name, button.ShortcutConfig.Value.MainKey);
        }
    }
}
