using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class ControlsTests
{
	static UIInputSprite InputSprite(string a_inputName, Transform a_parent)
	{
		GameObject gameObject = new GameObject(a_inputName);
		gameObject.SetActive(false);
		gameObject.transform.parent = a_parent;
		UIInputSprite sprite = gameObject.AddComponent<UIInputSprite>();
		Set(sprite, "m_inputName", a_inputName);
		Set(sprite, "m_controllerSprite", Child<UISprite>("Controller", gameObject.transform));
		Set(sprite, "m_keyboardText", Child<UILabel>("KeyboardText", gameObject.transform));
		Set(sprite, "m_keyboardSprite", Child<UISprite>("KeyboardSprite", gameObject.transform));
		gameObject.SetActive(true);
		return sprite;
	}

	static T Part<T>(UIInputSprite a_sprite, string a_name) where T : Component
	{
		foreach (T part in a_sprite.GetComponentsInChildren<T>(true))
		{
			if (part.name == a_name)
			{
				return part;
			}
		}
		return null;
	}

	[Fact]
	public void ControlsShowTheKeyboardBindingOfEachInputAndBackReturnsToPause()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "controls_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			Set(UIManager.Instance, "m_inputBindings", new[]
			{
				new UIInputSprite.Binding { InputName = "Mouse0", SpriteName = "mouse_left" },
				new UIInputSprite.Binding { InputName = "Space", SpriteName = "key_wide" },
			});
			SettingsScreen controlsScreen;
			PauseScreen pauseScreen = PauseMenuTests.BuildPauseMenu(out controlsScreen);
			UIInputSprite attack = InputSprite("Attack", controlsScreen.transform);
			UIInputSprite dodge = InputSprite("Dodge", controlsScreen.transform);
			Host.RunFrames(1);

			MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Pause);
			Host.RunFrames(2);
			UISelectableItem controlsItem = PauseMenuTests.Find(pauseScreen, "controls");
			controlsItem.OnSelect(true);
			Assert.Same(controlsItem, UISelectionManager.Secondary.SelectedObject);
			PauseMenuTests.Click(controlsItem);

			Assert.Equal(PauseMenuManager.State.StateName.Controls, MenuManager.Instance.PauseMenuManager.CurrentState.Name);
			Menu controlsMenu = MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary);
			Assert.Equal("ControlsMenu", controlsMenu.name);
			Assert.True(controlsMenu.gameObject.activeInHierarchy);
			Assert.Equal("mouse_left", Part<UISprite>(attack, "KeyboardSprite").spriteName);
			Assert.True(Part<UISprite>(attack, "KeyboardSprite").enabled);
			Assert.False(Part<UILabel>(attack, "KeyboardText").enabled);
			Assert.False(Part<UISprite>(attack, "Controller").enabled);
			Assert.Equal("key_wide", Part<UISprite>(dodge, "KeyboardSprite").spriteName);
			Assert.True(Part<UILabel>(dodge, "KeyboardText").enabled);
			Assert.Equal("Space", Part<UILabel>(dodge, "KeyboardText").text);

			UISelectableItem controlsButton = PauseMenuTests.Find(controlsScreen, "Controls");
			controlsButton.CancelAction(controlsButton);
			Host.RunFrames(2);
			Assert.Equal(PauseMenuManager.State.StateName.Pause, MenuManager.Instance.PauseMenuManager.CurrentState.Name);
			Assert.Equal("PauseMenu", MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary).name);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
