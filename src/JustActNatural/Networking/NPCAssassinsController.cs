using System.Collections;
using UnityEngine;

namespace JustActNatural.Networking
{
  /// <summary>
  /// Assassin NPCs turn in place toward each new destination, then either walk or idle.
  /// </summary>
  public class NPCAssassinsController : NPCEntityController
  {
    public bool isVanishing = true;
    [SerializeField] private GameObject vanishPS;
    //Need this to quaternion rotate NPC to next destination
    private Vector3 _targetposition;
    private bool _rotating;
    private Quaternion targetRot = Quaternion.Euler(Vector3.zero);
    private float _rotationSpeed = .5f;

    private void Start()
    {
      // Each NPC gets its own turn rate between 0.6 and 11 so the crowd does not turn in step.
      _rotationSpeed = Random.Range(.6f, 11f);
      pauseTimeMin = 1f;
      pauseTimemax = 2f;
    }
    //Needed to base method so that we could sklip NPC to its next position
    //When frozen, it not off because needed to make sure the scene has been loaded fully
    //Called more than once at startup otherwise
    protected override void OnDestChanged()
    {
      if (_isFrozen)
      {
        _isFrozen = false;
      }
      //Save target to local variable and quaternion to it
      _targetposition = state.TargetDestination;
      //"Snap" to next position
      isPaused = false;
      // Stops any earlier MoveDelay so only the newest destination is acted on.
      StopAllCoroutines();
      StartCoroutine(MoveDelay());
      _rotating = true;
      Vector3 relativePos = _targetposition - transform.position;
      // The look rotation is taken toward the new target from the current position, without height
      // correction.
      targetRot = Quaternion.LookRotation(relativePos);
    }

    //MoveWalkDelay() to swap walk animation so that latency doesn't make it look odd
    //Rotation code source provided by: https://forum.unity.com/threads/how-to-rotate-a-gameobject-to-face-another-and-slowly-spin-it-even-then.461276/
    protected override void Update()
    {
      if (_rotating)
      {
        // Velocity is zeroed each frame while turning so the agent does not drift.
        npcAgent.velocity = Vector3.zero; //Tell NPC to stop while spining
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, _rotationSpeed * Time.deltaTime);
      }

      if (_isFrozen)
      {
        return;
      }
      //When the distance between our NPC and its target destination is very small, and isPaused is false
      //The PauseMovement function is called, and the NPC does an animation and NavMesh based idle for a set time
      if (npcAgent.hasPath && npcAgent.remainingDistance <= .4f && !isPaused)
      {
        Pause();
      }
      //Make sure NPC pauses when there's no pathways to move to
      else if (!npcAgent.hasPath && !isPaused)
      {
        Pause();
      }
    }

    protected override void FindNewPosition()
    {
      if (entity.IsOwner)
        state.RandomWalk = Random.Range(0, 3); //Between 0-2 to pick a destination
      base.FindNewPosition();
    }

    //Make sure NPC pauses/idles before they choose a new direction
    //Randomly picks one of their states
    IEnumerator MoveDelay()
    {
      yield return new WaitForSeconds(0.75f);
      // A value of 0, one time in three, idles instead of moving; 1 and 2 both walk.
      if (state.RandomWalk == 0) //Pause like regular Wild NPC
      {
        Pause();
      }
      else //Move - increment from 1...
      {
        //========================================================================================
        //REGULAR MOVE
        npcAgent.destination = state.TargetDestination;
        npcAgent.isStopped = false;
        //Start properties/functions that were disabled/stopped - moving, particle, agent, animator
        isPaused = false;
        npcWalkParticleSystem.Play();
        npcAnimator.SetBool("isWalking", true);
        //Remove rotation that's happening so that it doesn't mess up normal movement
        _rotating = false;
        //Let movement happen same as regular NPC
      }
    }

    //Same as base, but this one has the Vanish code and differences
    protected override void OnDestroy()
    {
      //Remove local event listener to round start etc.
      NetworkGameManager.LocalRoundStartEvent -=
        OnLocalRoundStart;
      NetworkGameManager.LocalRoundEndEvent -=
        OnLocalRoundEnd; //Unsubscribe from round end event
      PlayerItemAction.SniperVisionActivated -=
        ActivateOutline;
      PlayerItemAction.SniperVisionEnd -= DeactivateOutline;
      
      //isVanishing variable is used by DeathRace only - vanish Assassin
      if (isVanishing && !_isQuitting) {
        // ReSharper disable once Unity.InefficientPropertyAccess
        Instantiate(vanishPS, transform.position, Quaternion.identity);
      }
      else if (!_isQuitting) {
        // ReSharper disable once Unity.InefficientPropertyAccess
        Instantiate(cloudBurstPS, transform.position, Quaternion.identity);
        // ReSharper disable once Unity.InefficientPropertyAccess
        Instantiate(ghostEffect, transform.position, Quaternion.identity);
      }
    }
  }
}
