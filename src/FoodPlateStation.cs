/*
 * A food plate that sits on a table with one food type, shows that food as a still sprite frame,
 * and can be picked up only by the player. Its food type is set through FoodPlateType and then
 * SpawnedIn records the spawning object and puts the plate on the table. When the player picks it
 * up, the plate marks itself as carried and messages its spawner. BecomeUsed later turns it into a
 * used plate that can no longer be picked up.
 */
using UnityEngine;

public class FoodPlateStation : Station
{
	public enum FoodType
	{
		/// <summary>
		/// None is -1, outside the indexes of m_animName; real food types start at 0.
		/// </summary>
		None = -1,
		
		Salad,
		Soup,
		Steak,
		CheeseCake,
		
		Coffee,
		Coconut,
		FrenchOnion,
		
		Chicken,
		Cheese,
		CremeBrulee,
		
		/// <summary>
		/// Used is a plate state rather than a food, but it still has its own animation name at the
		/// same position, index 10.
		/// </summary>
		Used,
		Bruschetta,
		Pizza,
		Spaghetti,
		Gelato,
		Latte,
		
		/// <summary>
		/// Num equals the count of entries before it, 16, which is also the length of m_animName.
		/// </summary>
		Num
	}
	
	/// <summary>
	/// Only OnTable allows the plate to be picked up; None keeps it inert until SpawnedIn runs.
	/// </summary>
	public enum FoodPlateState
	{
		None = -1,
				
		OnTable = 0,
		BeingCarried,
		Used,
	}
	
	private FoodType m_foodType;
	private FoodPlateState m_foodPlateState;
	/// <summary>
	/// The spawner is the receiver of the PlayerPickedUpFoodPlate message sent on pickup.
	/// </summary>
	private GameObject m_spawnedFromGameObject = null;
	public AudioClip m_pickupPlateAudioClip = null;

	/// <summary>
	/// Indexed by (int)FoodType, so Steak (2) selects "foodplate_steak" and Used (10) selects
	/// "foodplate_used".
	/// </summary>
	static private string[] m_animName = 
	{
		"foodplate_salad", 
		"foodplate_soup", 
		"foodplate_steak", 
		"foodplate_cheesecake",
		
		"foodplate_coffee", 
		"foodplate_coconut", 
		"foodplate_frenchonion",
		
		"foodplate_chicken", 
		"foodplate_cheese", 
		"foodplate_cremebrulee",
		
		"foodplate_used",
		"foodplate_bruschetta", 
		"foodplate_pizza", 
		"foodplate_spaghetti",
		"foodplate_gelato", 
		"foodplate_latte",
		
	};	// must order this in the same way as FoodType enums
	

	// Event handling

	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.FoodPlate;
		
		// Stays None until FoodPlateType is assigned, which has to happen before SpawnedIn indexes
		// m_animName with it.
		m_foodType = FoodType.None;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_spawnedFromGameObject = null;
		m_pickupPlateAudioClip = null;
	}
	
	public void ObjectPoolReset()
	{
		// With the state None, both CanPerformActionAtEmptyStation and
		// CanCharacterMoveToThisStation return false until SpawnedIn sets OnTable.
		m_foodPlateState = FoodPlateState.None;
	}


	// Accessors
		
	public FoodType FoodPlateType
	{
		get
		{
			return m_foodType;
		}
		
		set
		{
			m_foodType = value;
		}
	}

	
	// Actions
	
	public void SpawnedIn(GameObject spawnedFromGameObject)
	{
		m_spawnedFromGameObject = spawnedFromGameObject;
		
		// The station checkbox is hidden for plates.
		if( m_checkbox != null )
		{
			m_checkbox.m_sprite.gameObject.SetActiveRecursively( false );
		}

		// Selects the food's sprite state, starts it at frame 0 and pauses, so the plate shows a
		// single still image.
		m_currentAnimIndex = m_sprite.GetStateIndex( m_animName[ (int)m_foodType ] );
		m_sprite.PlayAnim( m_currentAnimIndex, 0 );
		m_sprite.PauseAnim();

		IsHighlightable = true;
		m_foodPlateState = FoodPlateState.OnTable;
	}
	
	public void BecomeUsed()
	{
		if( m_checkbox != null )
		{
			m_checkbox.m_sprite.gameObject.SetActiveRecursively( false );
		}

		// The food type is overwritten with Used, so FoodPlateType reports Used afterwards and the
		// balloon lookup gives None.
		m_foodType = FoodType.Used;
		m_currentAnimIndex = m_sprite.GetStateIndex( m_animName[ (int)m_foodType ] );
		m_sprite.PlayAnim( m_currentAnimIndex, 0 );
		m_sprite.PauseAnim();

		// Not highlightable and in the Used state, the plate fails both pickup checks.
		IsHighlightable = false;

		m_foodPlateState = FoodPlateState.Used;
	}
	
	
	
	// Station methods
	
	public override bool CanPerformActionAtEmptyStation( Character character ) 
	{
		if( m_foodPlateState == FoodPlateState.OnTable )
		{
			return true;
		}
	
		return false;
	}
	
	public override bool CanPerformServiceOnCustomerAtStation( Character character ) 
	{
		return false;		
	}
	
	public override bool CanWaitAtStationBeforePerformingService( Character character ) 
	{
		return false;
	}

	public override bool CanCharacterMoveToThisStation( Character character )
	{
		// A carried, used or reset plate cannot be walked to by anyone.
		if( m_foodPlateState != FoodPlateState.OnTable )
		{
			return false;
		}

		// Only the player can pick-up a food plate
		if( character is Player )
		{
			return true;
		}

		return false;
	}
	
	public override void StartPerformingActionAtEmptyStation()
	{
		// The sound plays when the action starts; the item itself changes hands in
		// FinishPerformingActionAtEmptyStation.
		if( m_pickupPlateAudioClip != null )
		{
			AudioManager.Instance.Play( m_pickupPlateAudioClip, this.transform );
		}
	}

	public override void FinishPerformingActionAtEmptyStation()
	{
		// Acts on CharacterManager.Player, not on a passed character; if PickUpItem fails, nothing
		// changes and the plate stays OnTable.
		Player player = CharacterManager.Player;
		if( player.PickUpItem( gameObject ) )
		{
			m_foodPlateState = FoodPlateState.BeingCarried;
			IsHighlightable = false;
			
			// Tell the spawned-from object that the player's picked it up, it'll notify us if it needs to be used
			m_spawnedFromGameObject.SendMessage( "PlayerPickedUpFoodPlate", this, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	public override bool IsFinishedPerformingActionAtEmptyStation()
	{
		// The action is complete at once, so no timed work happens between start and finish.
		return true;
	}
	
	

	public void MouseEnter()
	{
		Highlight( true );
	}

	public void MouseExit()
	{
		Highlight( false );
	}

	/// <summary>
	/// Maps each food to its request balloon; Used, None and Num fall through to BalloonType.None.
	/// </summary>
	public static BalloonController.BalloonType GetBalloonTypeFromFoodType( FoodType foodType )
	{
		switch( foodType )
		{
		case FoodType.Salad:		return BalloonController.BalloonType.Request_FoodPlate_Salad;
		case FoodType.Soup:			return BalloonController.BalloonType.Request_FoodPlate_Soup;
		case FoodType.Steak:		return BalloonController.BalloonType.Request_FoodPlate_Steak;
		case FoodType.CheeseCake:	return BalloonController.BalloonType.Request_FoodPlate_CheeseCake;
							
		case FoodType.Coffee:		return BalloonController.BalloonType.Request_FoodPlate_Coffee;
		case FoodType.Coconut:		return BalloonController.BalloonType.Request_FoodPlate_Coconut;
		case FoodType.FrenchOnion:	return BalloonController.BalloonType.Request_FoodPlate_FrenchOnion;
							
		case FoodType.Chicken:		return BalloonController.BalloonType.Request_FoodPlate_Chicken;
		case FoodType.Cheese:		return BalloonController.BalloonType.Request_FoodPlate_Cheese;
		case FoodType.CremeBrulee:	return BalloonController.BalloonType.Request_FoodPlate_CremeBrulee;
		case FoodType.Bruschetta:	return BalloonController.BalloonType.Request_FoodPlate_Bruschetta;
		case FoodType.Pizza:		return BalloonController.BalloonType.Request_FoodPlate_Pizza;
		case FoodType.Spaghetti:	return BalloonController.BalloonType.Request_FoodPlate_Spaghetti;
		case FoodType.Gelato:		return BalloonController.BalloonType.Request_FoodPlate_Gelato;
		case FoodType.Latte:		return BalloonController.BalloonType.Request_FoodPlate_Latte;
		}

		return BalloonController.BalloonType.None;
	}
};
