/*
 * Links a local Animator to this Bolt entity's hider state when the entity attaches. Play, stop,
 * bool and trigger calls are then forwarded to state.Animator instead of being sent to the
 * Animator directly.
 */
using Photon.Bolt;
using UnityEngine;

namespace JustActNatural.Networking
{
    public class NetworkHideSeekAnimator : EntityBehaviour<IHiderState>
    {
        public Animator myAnimator;

        public override void Attached()
        {
            // The forwarding methods below go through state.Animator, so this link must exist
            // before any of them are called.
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
