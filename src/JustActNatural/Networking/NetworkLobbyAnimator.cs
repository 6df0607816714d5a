/*
 * Does the same animator forwarding as the hide-and-seek animator, but for an entity with lobby
 * player state. The Animator is linked to state in Attached, and later calls go through
 * state.Animator.
 */
using Photon.Bolt;
using UnityEngine;

namespace JustActNatural.Networking
{
    public class NetworkLobbyAnimator : EntityBehaviour<IPlayerLobbyState>
    {
        public Animator myAnimator;

        public override void Attached()
        {
            // Play, Stop, SetBool and SetTrigger rely on this link being in place.
            state.SetAnimator(myAnimator);
            base.Attached();
        }

        public void Play(string anim)
        {
            state.Animator.Play(anim);
        }

        public void Stop()
        {
            state.Animator.StopPlayback();
        }

        public void SetBool(string _name, bool _value)
        {
            state.Animator.SetBool(_name, _value);
        }

        public void SetTrigger(string _triggerName)
        {
            state.Animator.SetTrigger(_triggerName);

        }

    }
}
