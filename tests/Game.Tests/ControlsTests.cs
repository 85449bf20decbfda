/*
 * Checks the controls screen opened from the pause menu. It has one input sprite per cInput input,
 * each showing its keyboard binding and not a controller one, and Escape returns to the pause
 * menu.
 */
using System;
using System.IO;
using Xunit;
using static TestGame;

public class ControlsTests
{
	[Fact]
	public void ControlsShowTheKeyboardBindingOfEachInputAndEscapeReturnsToPause()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "controls_" + Guid.NewGuid().ToString("N"));
		try
		{
			PauseMenuTests.BootToPause(dataPath);
			Click("controls");
			Menu controlsMenu = MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary);
			Assert.Equal("ControlsMenu", controlsMenu.name);
			UIInputSprite[] sprites = controlsMenu.GetComponentsInChildren<UIInputSprite>();
			Assert.Equal(cInput.length, sprites.Length);
			foreach (UIInputSprite sprite in sprites)
			{
				// The sprite's input name is turned into the text of its bound key.
				string key = cInput.GetText(Get<string>(sprite, "m_inputName"));
				UISprite keySprite = Get<UISprite>(sprite, "m_keyboardSprite");
				UILabel keyText = Get<UILabel>(sprite, "m_keyboardText");
				Assert.True(keySprite.enabled);
				Assert.Equal(UIManager.Instance.GetInputBinding(key).SpriteName, keySprite.spriteName);
				// The key label shows only for keys whose name does not start with Mouse; mouse
				// buttons are shown by the sprite alone, as with the attack's mouse_left sprite
				// below.
				Assert.Equal(!key.StartsWith("Mouse"), keyText.enabled);
				Assert.False(Get<UISprite>(sprite, "m_controllerSprite").enabled);
			}
			UIInputSprite attack = Array.Find(sprites, a_sprite => a_sprite.name == "Attack");
			Assert.Equal("mouse_left", Get<UISprite>(attack, "m_keyboardSprite").spriteName);
			Assert.Equal("Space", Get<UILabel>(Array.Find(sprites, a_sprite => a_sprite.name == "Dodge"), "m_keyboardText").text);

			Key("Escape");
			Assert.Equal(PauseMenuManager.State.StateName.Pause, MenuManager.Instance.PauseMenuManager.CurrentState.Name);
			Assert.Equal("PauseMenu", MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary).name);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
