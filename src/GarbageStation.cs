using UnityEngine;
using System.Collections.Generic;

public class GarbageStation : Station {

	// serialized fields
  public AudioClip m_dumpGarbageAudioClip;

  // constructor
	public GarbageStation() {
	}

  // Use this for initialization
	public override void Awake () {
    base.Awake();
    m_stationType = StationType.Garbage;
    m_isHighlightable = true;
	}

  public override void OnDestroy() {
    base.OnDestroy();
    m_dumpGarbageAudioClip = null;
  }

  public override bool CanPerformActionAtEmptyStation(Character character) {
    if (character is Player) {
      Player player = (Player)character;
      // if player is carrying any items then they can be dumped
      if (player.GetItemsBeingCarried().Count > 0 ) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// The garbage station never serves or queues customers.
  /// </summary>
  public override bool CanPerformServiceOnCustomerAtStation(Character character) {
    return false;
  }

  public override bool CanWaitAtStationBeforePerformingService(Character character) {
    return false;
  }

  public override bool CanCharacterMoveToThisStation(Character character) {
    /*** only the player can move to garbage station ***/
    if (character is Player) {
      Player player = (Player)character;
      // if player is carrying any items then they can be dumped
      if (player.GetItemsBeingCarried().Count > 0 ) {
        return true;
      }
    }
    return false;
  }

  public override void StartPerformingActionAtEmptyStation() {
    // play dump garbage audio
    if (m_dumpGarbageAudioClip != null) {
      AudioManager.Instance.Play(m_dumpGarbageAudioClip, this.transform);
    }
  }
	
	public override void FinishPerformingActionAtEmptyStation() {
    // Only a Player can pass the checks above, so the global player is the one acting.
    Player player = CharacterManager.Player;
    List<GameObject> itemsBeingCarried = player.GetItemsBeingCarried();
    // Items go back to the pool while the carried list still holds them; DropAllItems comes after.
    foreach(GameObject item in itemsBeingCarried) {
      // remove from pooled objects
      ObjectPoolManager.Instance.DestroyPooled(item);
    }
    // remove all the items being carried
    player.DropAllItems();
	}

	/// <summary>
	/// Dumping takes no time, so the action always reports finished.
	/// </summary>
	public override bool IsFinishedPerformingActionAtEmptyStation() {
    return true;
  }

  public void MouseEnter() {
    this.Highlight(true);
  }

  public void MouseExit() {
    this.Highlight(false);
  }
}
