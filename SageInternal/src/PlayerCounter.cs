/*
 * Moves the player's token between map slots with an eased, arcing animation, then counts the move
 * and applies per-move food use and healing. The public slot MoveTo runs the position coroutine
 * and plays the finish effect, except on the first placement. It then advances the move counter,
 * calls OnMove, and drains each after-move coroutine in turn. The counter starts at -1, so the
 * first placement is instant and costs no food. Hide puts the counter back to -1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PlayerCounter : MonoBehaviour
{
	#region Types
	public delegate bool OnConsumeFoodInterceptHandler( int a_stepCount );
	public delegate void OnMoveHandler( MapLayoutSlot a_slot );	
	public delegate IEnumerator OnAfterMoveHandler( MapLayoutSlot a_slot );
	public delegate void ModifyFoodConsumptionDelegate( ref int a_food );
	#endregion

	#region Variables
	[ SerializeField ] private Model m_model;
	[ SerializeField ] private float m_moveTime = 0.5f;
	[ SerializeField ] private float m_height = 0.5f;	
	[ SerializeField ] private EffectSet m_effectSet;

	private OnConsumeFoodInterceptHandler m_onConsumeFoodIntercept;
	private OnMoveHandler m_onMoveEvent;
	private ModifyFoodConsumptionDelegate m_modifyFoodConsumption;

	private MapLayoutSlot m_currentSlot;
	/// <summary>
	/// -1 means not yet placed; the first MoveTo raises it to 0, which gets no move time and
	/// consumes no food.
	/// </summary>
	private int m_moveCounter = -1;
	private ModifiableFloat m_foodConsumptionRate = ( ModifiableFloat )1f;
	private int m_foodConsumptionAmount = 1;
	private List< OnAfterMoveHandler > m_onAfterMove = new List< OnAfterMoveHandler >();
	#endregion

	#region Properties
	public OnConsumeFoodInterceptHandler OnConsumeFoodIntercept { get { return m_onConsumeFoodIntercept; } set { m_onConsumeFoodIntercept = value; } }
	public OnMoveHandler OnMoveEvent { get { return m_onMoveEvent; } set { m_onMoveEvent = value; } }
	public ModifyFoodConsumptionDelegate ModifyFoodConsumption { get { return m_modifyFoodConsumption; } set { m_modifyFoodConsumption = value; } }
	public List< OnAfterMoveHandler > OnAfterMove { get { return m_onAfterMove; } set { m_onAfterMove = value; } }
	public int MoveCounter { get { return m_moveCounter; } set { m_moveCounter = value; } }
	public MapLayoutSlot CurrentSlot { get { return m_currentSlot; } set { m_currentSlot = value; } }
	#endregion

	#region Methods
	private void Start()
	{
		m_model.Init();	
		if ( m_effectSet != null )
			m_effectSet.Init();
	}

	#region Movement
	public IEnumerator MoveTo( MapLayoutSlot a_slot )
	{
		m_currentSlot = a_slot;
		// Read before the position coroutine and the increment, because the inner MoveTo also
		// tests the counter.
		bool initialMove = m_moveCounter == -1;
		
		yield return StartCoroutine( MoveTo( a_slot.transform.position ) );
		
		if ( !initialMove && m_effectSet != null ) 
			m_effectSet.Trigger( "MoveFinish", m_model );
		
		m_moveCounter++;

		OnMove( a_slot, m_moveCounter );

		// Runs handlers last-added first, and drains each one inline, so MoveTo only finishes
		// after every handler's coroutine has ended.
		for ( int i = m_onAfterMove.Count - 1; i >= 0; --i ) {
			IEnumerator enumerator = m_onAfterMove[ i ]( a_slot );
			while ( enumerator.MoveNext() )
				yield return enumerator.Current;
		}
	}

	public void Hide( bool a_tf )
	{
		// Resetting here makes the next MoveTo count as an initial placement again.
		gameObject.SetActive( !a_tf );

		Reset();
	}

	private void Reset()
	{
		m_moveCounter = -1;		
	}

	private void OnMove( MapLayoutSlot a_slot, int a_moveNum )
	{
		if ( m_onMoveEvent != null )
			m_onMoveEvent( a_slot );

		Player player = Player.Instance;

		// A handler that returns false skips consumption, but healing below can still happen.
		bool canConsumeFood = m_onConsumeFoodIntercept == null || m_onConsumeFoodIntercept( a_moveNum );

		if ( a_moveNum > 0 ) {
			bool starved = false;

			// attempt to consume food
			if ( canConsumeFood && a_moveNum % m_foodConsumptionRate.Value == 0 ) {
				int foodToConsume = m_foodConsumptionAmount;
				if ( m_modifyFoodConsumption != null )
					m_modifyFoodConsumption( ref foodToConsume );

				// Units are taken one at a time; with Food 1 and 3 to consume, Food drops to 0 and
				// Starve is called twice.
				while ( foodToConsume > 0 ) {
					foodToConsume--;
					if ( player.Food > 0 )
						player.Food--;
					else {
						player.Starve();
						starved = true;
					}
				}
			}

			// eat if the player is damaged
			if ( !starved && player.Health < player.MaxHealth ) {
				player.Eat();

				HealthStatCard inspectionStatCard = DeckManager.Instance.PlayerStatHand.Cards.OfType< HealthStatCard >().First();
				inspectionStatCard.PlayShowEffects();
			}
		}
	}

	private IEnumerator MoveTo( Vector3 a_position )
	{
		Vector3 from = transform.position;
		// A zero duration skips the loop, so the initial placement snaps straight to the target.
		float moveTime = m_moveCounter >= 0 ? m_moveTime : 0;

		float time = Game.RealTime;

		while ( Game.RealTime - time < moveTime ) {
			float t = ( Game.RealTime - time ) / moveTime;

			transform.position = Vector3.Lerp( from, a_position, Mathf.Sin( t * Mathf.PI * 0.5f ) );
			// Adds a vertical arc that is zero at both ends and peaks at m_height halfway through.
			transform.position += Vector3.up * ( m_height * Mathf.Sin( t * Mathf.PI ) );

			yield return null;
		}

		// The loop exits before t reaches 1, so this sets the exact final position.
		transform.position = a_position;
	}
	#endregion
	#endregion
}
