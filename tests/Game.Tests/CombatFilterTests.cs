/*
 * Checks that the category and stage filters pass a container that shares any flag with their
 * setting and fail when there is no container. It uses a small container type whose category and
 * stage can be set and whose other members are empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CombatFilterTests
{
	class Attack : ICombatEffectContainer
	{
		public CombatCategory Category { get; set; }
		public CombatStage Stage { get; set; }
		public Targetable Source { get { return null; } }
		public Model Model { get { return null; } }
		public EffectSet EffectSet { get { return null; } }
		public IEnumerable<CombatEffect> CombatEffects { get { return new CombatEffect[0]; } }
		public CombatSourceInfo CombatSourceInfo { get { return null; } }
		public bool IsBlockable { get { return true; } }
		public bool IsInterceptable { get { return true; } }
	}

	[Fact]
	public void CategoryAndStageFiltersPassOnAnySharedFlagAndFailWithoutAContainer()
	{
		Host.Reset();
		GameObject filters = new GameObject("Filters");
		CombatFilterCategory category = filters.AddComponent<CombatFilterCategory>();
		category.Categories = CombatCategory.Melee;
		CombatFilterStage stage = filters.AddComponent<CombatFilterStage>();
		stage.Stages = CombatStage.Start;

		// HeavyMelee passes the Melee filter and StartUp passes the Start filter, while Ranged and
		// Mid | End fail.
		Assert.True(category.DoCheck(new Attack { Category = CombatCategory.HeavyMelee }, null));
		Assert.False(category.DoCheck(new Attack { Category = CombatCategory.Ranged }, null));
		Assert.False(category.DoCheck((ICombatEffectContainer)null, null));

		Assert.True(stage.DoCheck(new Attack { Stage = CombatStage.StartUp }, null));
		Assert.False(stage.DoCheck(new Attack { Stage = CombatStage.Mid | CombatStage.End }, null));
		Host.Reset();
	}
}
