/*
 * Runs the return from a finished combat level to the card table as one coroutine started on
 * entry. It reports the combat outcome and may play a final-object camera. It then hides the
 * combat HUD, recalls the player's cards, fades to black and loads the empty scene. Next it
 * restores the card-table camera effects, sky and audio, fades back in, and picks the next state
 * from the player's health and forfeit flag. WatchFinalObjectDestruction chooses the camera prefab
 * and aim point for the final object.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

//////////////////////////////////////////////////////////////////////////////////////

public class GameState_Level_Out : GameState
{
    //==============================

    [SerializeField]
    GloryCamera m_gloryCameraPrefab = null;

	/// <summary>
	/// Played when the final object carries a PlayerController.
	/// </summary>
	[SerializeField]
	GloryCamera m_deathCameraPrefab = null;

	/// <summary>
	/// Played for a court AI; this prefab's yaw is also used to turn the final object to face it.
	/// </summary>
	[SerializeField]
	GloryCamera m_courtCameraPrefab = null;

    /// <summary>
    /// Activated outside dev runs and applied in every run once the level has been unloaded.
    /// </summary>
    [SerializeField]
    mset.Sky m_cardTableSky;
    
    /// <summary>
    /// Optional; enabled only when assigned and not in a dev run.
    /// </summary>
    [SerializeField]
    AudioListener m_cardTableAudioListener;
    

    //==============================

    protected override void OnEnter()
    {
        StartCoroutine(Startup());
    }

    //--------------------------------

    protected override void OnExit()
    {
    }

    //--------------------------------

    IEnumerator Startup()
    {
		// Switched off before any waiting, and this coroutine never turns it back on.
		CombatEffect.CanProcess = false;

        // In a dev run the UI cameras stay on; they are re-enabled further down only under the
        // same condition.
        if (!Game.IsDevRun)
        {
            UIManager.Instance.Camera2D.enabled = false;
            UIManager.Instance.Camera3D.enabled = false;
        }

        // If there is a combat level, we need to do the finishing out animation
        if (CombatEncounter.Instance != null)
        {
			CombatEncounter.CompleteContext encounterCompleteContext = CombatEncounter.Instance.EncounterCompleteContext;
			// A missing completion context counts as a success for analytics and voice.
			if (encounterCompleteContext == null || encounterCompleteContext.Success)
			{
				Analytics.PostCombatSuccess();

				if (Voice.Instance != null)
					Voice.Instance.PostTrigger(Voice.Trigger.CombatSuccess);
			}
			else
			{
				Analytics.PostCombatFailure();
				if (Voice.Instance != null)
					Voice.Instance.PostTrigger(Voice.Trigger.CombatFailure);
			}

			// Three outcomes: a success whose final object was in view gets the glory camera; a
			// context with a dead player retargets the final object to the player so the death
			// camera plays; anything else waits one second.
			if (encounterCompleteContext != null &&
				encounterCompleteContext.Success &&
				encounterCompleteContext.IsInCameraFrustum)
			{
				yield return StartCoroutine(WatchFinalObjectDestruction(encounterCompleteContext));
			}
			else if (encounterCompleteContext != null && Player.Instance.Health <= 0.0f)
			{
				// A dead player with no completion context skips the death camera and waits below.
				encounterCompleteContext.FinalObject =
					PlayerController.Instance.gameObject;

				yield return StartCoroutine(WatchFinalObjectDestruction(encounterCompleteContext));
			}
			else
			{
				yield return new WaitForSeconds(1.0f);
			}

			// A dev run goes straight back to the play state here and skips all card-table
			// restoration below, including the hand blocks.
			if (Game.IsDevRun)
			{
				Game.Instance.SetActiveGameState<GameState_Level_Play>();
				yield break;
			}

            // Pull together all objects in combat level
            CombatEncounter.Instance.OnLevelOut();

			// Wait for HUD outro to finish
			float duration = UIManager.Instance.CombatHUD.Hide();
			// The wait lasts as long as Hide reports the HUD outro takes.
			yield return new WaitForSeconds(duration);
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }
        
        // These blocks stay set for the whole return and are cleared only as the coroutine's last
        // steps.
        DeckManager.Instance.PlayerEquipmentHand.BlockEquipmentChanges = true;
        DeckManager.Instance.PlayerModifierHand.BlockModifierEffects = true;
        DeckManager.Instance.PlayerStatHand.RecallFromCombatContainer();
        DeckManager.Instance.PlayerEquipmentHand.RecallFromCombatContainer();
        DeckManager.Instance.PlayerModifierHand.RecallFromCombatContainer();
        // All three recalls start before any wait, so the hands animate together and the waits run
        // back to back.
        yield return StartCoroutine(DeckManager.Instance.PlayerStatHand.WaitForCardTransitions());
        yield return StartCoroutine(DeckManager.Instance.PlayerEquipmentHand.WaitForCardTransitions());
        yield return StartCoroutine(DeckManager.Instance.PlayerModifierHand.WaitForCardTransitions());

        // Level is destroyed, play black fade and restore cadr table values
        yield return StartCoroutine(UIManager.Instance.BlackFade.Fade(true));
        yield return null;
        
        // Done is called on the alignment component before it is destroyed.
        UICameraAlignment cameraAlignment = UIManager.Instance.GetComponent<UICameraAlignment>();
        cameraAlignment.Done();
        Object.Destroy(cameraAlignment);

        yield return null;
        Application.LoadLevel("empty");
        
		if (!Game.IsDevRun)
		{
	        // The 3D UI camera gets skybox clearing, the player-settings rendering path, and its
	        // SSAO and bloom back where those components exist.
	        Camera camera3dUI = UIManager.Instance.Camera3D.camera;
	        camera3dUI.clearFlags = CameraClearFlags.Skybox;
	        camera3dUI.renderingPath = RenderingPath.UsePlayerSettings;
	
	        SSAOEffect ssao = camera3dUI.GetComponent<SSAOEffect>() as SSAOEffect;
	        if (ssao)
	            ssao.enabled = true;
	        
	        BloomAndLensFlares bloom = camera3dUI.GetComponent<BloomAndLensFlares>() as BloomAndLensFlares;
	        if (bloom)
	            bloom.enabled = true;
	        
	        if (m_cardTableAudioListener != null)
	            m_cardTableAudioListener.enabled = true;
	
	        m_cardTableSky.gameObject.SetActive(true);
		}
		
        UIManager.Instance.HideModels(false);
        m_cardTableSky.Apply();
        
        Map.Instance.Show();

        DeckManager.Instance.HideDecksAndSpreads(false);
        Dealer.Instance.PlayAnimation(Dealer.Animation.Idle);
        
        yield return null;
        yield return StartCoroutine(UIManager.Instance.BlackFade.Fade(false));
        yield return null;
        
        DeckManager.Instance.EncounterContainer.Show();
        DeckManager.Instance.ChanceContainer.Show();
        if (!Game.IsDevRun)
        {
            UIManager.Instance.Camera2D.enabled = true;
            UIManager.Instance.Camera3D.enabled = true;
        }

        // Health is checked before forfeit, so a dead player who also forfeited dies of wounds;
        // only a living, non-forfeiting player goes to the map.
        if (Player.Instance.Health <= 0.0f)
        {
            Player.Instance.Die(PlayerDeathType.Wounds);
        }
        else if (Player.Instance.Forfeit)
        {
            Player.Instance.Die(PlayerDeathType.Forfeit);
        }
        else
        {        
            Game.Instance.SetActiveGameState<GameState_Map>();
        }

        DeckManager.Instance.PlayerModifierHand.BlockModifierEffects = false;
        DeckManager.Instance.PlayerEquipmentHand.BlockEquipmentChanges = false;
    }
    
    //--------------------------------
    
    private IEnumerator WatchFinalObjectDestruction(
		CombatEncounter.CompleteContext a_encounterCompleteContext)
    {
		// The aim point starts at the final object and is refined to its aim transform, then to
		// its highest ragdoll body.
		Transform target =
		    a_encounterCompleteContext.FinalObject.transform;

		// Stays null unless the target has an AIController, and is passed to whichever camera
		// plays.
		float? cameraDurationOverride = null;

		bool isCourtAI = false;

		Targetable targetable = 
		    target.GetComponent<Targetable>();

		if (targetable != null)
		{
		    target = targetable.AimTransform;

            AI ai = targetable.GetComponent<AI>();
            if (ai != null)
            	isCourtAI = ai.IsCourtAI;

			AIController aiController =
				targetable.GetComponent<AIController>();

			if (aiController != null)
			{
				cameraDurationOverride =
					aiController.GloryCameraDurationOverride;
			}

			Model model = 
				targetable.GetModel<Targetable>();

			if (model != null)
			{
				Ragdoll ragdoll = 
					model.GetComponentInChildren<Ragdoll>();

				if (ragdoll != null &&
					ragdoll.RagdollTemplatePrefab != null)
				{
					RagdollDefinition ragdollDefinition =
						ragdoll.RagdollTemplatePrefab.GetComponent<RagdollDefinition>();

					if (ragdollDefinition != null)
					{
						Transform[] impulseBodies = 
							ragdollDefinition.GetRagdollImpulseBodies(ragdoll.transform);

						// Pick the highest body for a more dramatic camera, if possible 
						Transform bestRagdollTarget = null;
						// Example: impulse bodies at heights 0.5, 1.2 and 0.9 pick the 1.2 body;
						// the null test makes the first body win even against float.MinValue.
						float bestRagdollTargetHeight = float.MinValue;

						foreach(Transform t in impulseBodies)
						{
							float height = t.position.y;
							if (bestRagdollTarget == null ||
								height > bestRagdollTargetHeight)
							{
								bestRagdollTarget = t;
								bestRagdollTargetHeight = height;
							}
						}
						
						if (bestRagdollTarget != null)
						{
							target = bestRagdollTarget;
						}
					}
				}
			}
		}

		// For a court AI, every Actor whose Targetable differs from the final object's is
		// deactivated before the court camera plays.
		if(isCourtAI)
		{
			Actor[] actors = FindObjectsOfType(typeof(Actor)) as Actor[];
			foreach(Actor actor in actors)
			{
				Targetable t = actor.GetComponent<Targetable>();
				if(t != targetable)
				{
					actor.gameObject.SetActive(false);
				}
			}

			Transform transform = a_encounterCompleteContext.FinalObject.transform;
			// The final object's yaw is set to the negative of the court camera prefab's yaw.
			transform.rotation = Quaternion.Euler(0.0f, -m_courtCameraPrefab.transform.eulerAngles.y, 0.0f);

			// The first encounter card is treated as the special encounter card and told of the
			// court death.
			SpecialEncounterCard specialEncounterCard = DeckManager.Instance.EncounterContainer.Cards.First() as SpecialEncounterCard;
			specialEncounterCard.CourtDeath();

			// A fresh camera is instantiated from the prefab each time, and this coroutine waits
			// for its Play to finish.
			GloryCamera courtCamera = Object.Instantiate(m_courtCameraPrefab) as GloryCamera;
			yield return StartCoroutine(courtCamera.Play(target, cameraDurationOverride));

		}
		else if (a_encounterCompleteContext.FinalObject.GetComponent<PlayerController>() != null)
		{
			GloryCamera gloryCamera =
				Object.Instantiate(m_deathCameraPrefab) as GloryCamera;

			yield return StartCoroutine(gloryCamera.Play(target, cameraDurationOverride));
		}
		else
		{
			GloryCamera gloryCamera =
				Object.Instantiate(m_gloryCameraPrefab) as GloryCamera;

			yield return StartCoroutine(gloryCamera.Play(target, cameraDurationOverride));
		}
    }
}
