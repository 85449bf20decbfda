using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TraitTutorialTests
{
	static T Prefab<T>(string a_name) where T : Component
	{
		GameObject gameObject = new GameObject(a_name);
		Host.MarkPrefab(gameObject);
		return gameObject.AddComponent<T>();
	}

	static EquipmentCard SwordWithTrait(TraitTutorialDialogue a_dialogue)
	{
		EquipmentTemplate trait = Prefab<EquipmentTemplate>("TraitTemplate");
		TraitInfo traitInfo = trait.gameObject.AddComponent<TraitInfo>();
		PauseMenuTests.Set(traitInfo, "m_tutorialId", "TUTORIAL_TRAIT_TEST");
		PauseMenuTests.Set(traitInfo, "m_dialoguePrefab", a_dialogue);
		Weapon weapon = Prefab<Weapon>("sword");
		PauseMenuTests.Set(weapon, "m_traitTemplatePrefabs", new[] { trait });
		PauseMenuTests.Set(weapon, "m_type", WeaponType.OneHandedSword);
		Host.RegisterResource("Equipment/sword", weapon);

		Card court = CardManager.Instance.GetCardById("court_card");
		EquipmentCard card = Prefab<EquipmentCard>("sword_card");
		card.gameObject.AddComponent<MotionController>();
		PauseMenuTests.Set(card, "m_cardData", new Domain.Model.Data.CardData("sword_card"));
		PauseMenuTests.Set(card, "m_title", "sword_card");
		PauseMenuTests.Set(card, "m_description", "");
		foreach (string field in new[] { "m_cardTemplatePrefab", "m_cardTemplate2DPrefab" })
		{
			PauseMenuTests.Set(card, field, typeof(Card).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(court));
		}
		card.EquipmentRef = new EquipmentCard.CachedEquipmentReference { m_equipmentPrefabPath = "Equipment/sword" };
		card.EquipmentRef.CacheData(weapon);
		return card;
	}

	static TraitTutorialDialogue DialoguePrefab()
	{
		GameObject root = new GameObject("TraitDialogue");
		root.SetActive(false);
		TraitTutorialDialogue dialogue = PauseMenuTests.NewMenu<TraitTutorialDialogue>("Dialogue", root.transform, MenuManager.StackPriority.Dialogue);
		UISelectableItem ok = PauseMenuTests.Item("OK", dialogue.transform, UISelection.Category.Dialogue);
		PauseMenuTests.Group(dialogue.gameObject, ok);
		PauseMenuTests.Set(dialogue, "m_optionOK", ok);
		PauseMenuTests.Set(dialogue, "m_nextLabel", PauseMenuTests.Child<UILabel>("Next", dialogue.transform));
		PauseMenuTests.Set(dialogue, "m_inputSprites", new UIInputSprite[0]);
		Host.MarkPrefab(root);
		root.SetActive(true);
		return dialogue;
	}

	static void AddZoomScene()
	{
		UIDarken darken = PauseMenuTests.Child<UIDarken>("Darken", UIManager.Instance.transform);
		FadeUITexture fade = darken.gameObject.AddComponent<FadeUITexture>();
		PauseMenuTests.Set(fade, "m_texture", darken.gameObject.AddComponent<UITexture>());
		PauseMenuTests.Set(darken, "m_fade", fade);
		PauseMenuTests.Set(UIManager.Instance, "m_darken", darken);
		ComparePanelManager compare = PauseMenuTests.Child<ComparePanelManager>("ComparePanel", UIManager.Instance.transform);
		UICardInfoPanel panel = PauseMenuTests.Child<UICardInfoPanel>("New", compare.transform);
		foreach (string label in new[] { "m_name", "m_stat", "m_value", "m_description" })
		{
			PauseMenuTests.Set(panel, label, PauseMenuTests.Child<UILabel>(label, panel.transform));
		}
		PauseMenuTests.Set(panel, "m_tween", PauseMenuTests.Child<UITween>("Tween", panel.transform));
		PauseMenuTests.Set(compare, "m_newPanel", panel);
		PauseMenuTests.Set(UIManager.Instance, "m_comparePanelManager", compare);
		PauseMenuTests.Set(UIManager.Instance, "m_inputBindings", new[]
		{
			new UIInputSprite.Binding { InputName = "Mouse0", ButtonString = "INPUT_MOUSE_LEFT" },
			new UIInputSprite.Binding { InputName = "Mouse1", ButtonString = "INPUT_MOUSE_RIGHT" },
		});
		new GameObject("Voice").AddComponent<Voice>();
		ZoomContainer zoom = DeckManager.Instance.ZoomContainer;
		PauseMenuTests.Set(zoom, "m_selectableGroup", zoom.gameObject.AddComponent<UISelectableGroup>());
	}

	static bool Zoom(Card a_card)
	{
		DeckManager.Instance.ZoomContainer.ZoomCard(a_card, a_card.Container, c => { });
		Host.RunFrames(60);
		return MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue) is TraitTutorialDialogue;
	}

	[Fact]
	public void ZoomingACardWithAnUnseenTraitRunsItsTutorialOnce()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "trait_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			AddZoomScene();
			EquipmentCard prefab = SwordWithTrait(DialoguePrefab());
			Card first = CardManager.Instance.BuildCard(prefab, DeckManager.Instance.OffscreenContainer);
			Card second = CardManager.Instance.BuildCard(prefab, DeckManager.Instance.OffscreenContainer);
			Host.RunFrames(1);

			Assert.True(Zoom(first));
			Dialogue tutorial = (Dialogue)MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue);
			Assert.False(PlayerPrefs.HasKey("TUTORIAL_TRAIT_TEST"));
			PauseMenuTests.Click(PauseMenuTests.Find(tutorial, "OK"));
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue));
			Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_TRAIT_TEST"));

			Assert.False(Zoom(second));
			Assert.Contains(second, DeckManager.Instance.ZoomContainer.Cards);
		}
		finally
		{
			Host.Reset();
			if (Directory.Exists(dataPath))
			{
				Directory.Delete(dataPath, true);
			}
		}
	}
}
