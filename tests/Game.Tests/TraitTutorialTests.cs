using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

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
		Set(traitInfo, "m_tutorialId", "TUTORIAL_TRAIT_TEST");
		Set(traitInfo, "m_dialoguePrefab", a_dialogue);
		Weapon weapon = Prefab<Weapon>("sword");
		Set(weapon, "m_traitTemplatePrefabs", new[] { trait });
		Set(weapon, "m_type", WeaponType.OneHandedSword);
		Host.RegisterResource("Equipment/sword", weapon);

		Card court = CardManager.Instance.GetCardById("court_card");
		EquipmentCard card = Prefab<EquipmentCard>("sword_card");
		card.gameObject.AddComponent<MotionController>();
		Set(card, "m_cardData", new Domain.Model.Data.CardData("sword_card"));
		Set(card, "m_title", "sword_card");
		Set(card, "m_description", "");
		foreach (string field in new[] { "m_cardTemplatePrefab", "m_cardTemplate2DPrefab" })
		{
			Set(card, field, typeof(Card).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(court));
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
		Set(dialogue, "m_optionOK", ok);
		Set(dialogue, "m_nextLabel", Child<UILabel>("Next", dialogue.transform));
		Set(dialogue, "m_inputSprites", new UIInputSprite[0]);
		Host.MarkPrefab(root);
		root.SetActive(true);
		return dialogue;
	}

	static void AddZoomScene()
	{
		UIDarken darken = Child<UIDarken>("Darken", UIManager.Instance.transform);
		FadeUITexture fade = darken.gameObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", darken.gameObject.AddComponent<UITexture>());
		Set(darken, "m_fade", fade);
		Set(UIManager.Instance, "m_darken", darken);
		ComparePanelManager compare = Child<ComparePanelManager>("ComparePanel", UIManager.Instance.transform);
		UICardInfoPanel panel = Child<UICardInfoPanel>("New", compare.transform);
		foreach (string label in new[] { "m_name", "m_stat", "m_value", "m_description" })
		{
			Set(panel, label, Child<UILabel>(label, panel.transform));
		}
		Set(panel, "m_tween", Child<UITween>("Tween", panel.transform));
		Set(compare, "m_newPanel", panel);
		Set(UIManager.Instance, "m_comparePanelManager", compare);
		Set(UIManager.Instance, "m_inputBindings", new[]
		{
			new UIInputSprite.Binding { InputName = "Mouse0", ButtonString = "INPUT_MOUSE_LEFT" },
			new UIInputSprite.Binding { InputName = "Mouse1", ButtonString = "INPUT_MOUSE_RIGHT" },
		});
		new GameObject("Voice").AddComponent<Voice>();
		ZoomContainer zoom = DeckManager.Instance.ZoomContainer;
		Set(zoom, "m_selectableGroup", zoom.gameObject.AddComponent<UISelectableGroup>());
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
			EndBoot(dataPath);
		}
	}
}
