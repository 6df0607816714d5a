using JustActNatural.UI;
using UnityEngine;


//This should be a universal monobehaviour for all controlled entities

namespace JustActNatural.Networking
{
    public class EntitySetup : MonoBehaviour
    {
        public GameObject[] localGameObjects;
        public Behaviour[] localBehaviours;

        //For debug testing (Play In Editor), eliminating KTK Freeze update error

        private bool _matchStarted;
    
        private void OnEnable()
        {
            UIOptionsMenu.OpenOptionsEvent += OptionsMenuDisable;
            UIOptionsMenu.CloseOptionsEvent += OptionsMenuEnable;
            NetworkGameManager.LocalRoundStartEvent += OnLocalRoundStart;
            NetworkGameManager.LocalRoundEndEvent += OnLocalRoundEnd;
            
        }

        private void OnDisable()
        {
            UIOptionsMenu.OpenOptionsEvent -= OptionsMenuDisable;
            UIOptionsMenu.CloseOptionsEvent -= OptionsMenuEnable;
            NetworkGameManager.LocalRoundStartEvent -= OnLocalRoundStart;
            NetworkGameManager.LocalRoundEndEvent -= OnLocalRoundEnd;
            
        }

        private void OnLocalRoundStart() { _matchStarted = true; }

        private void OnLocalRoundEnd() { _matchStarted = false; }

        public void IsOwnerSetup()
        {
            // Does nothing after PlayerDeathDisable has disabled this script.
            if (!enabled) return;
            for (var i = 0; i < localGameObjects.Length; i++)
                localGameObjects[i].SetActive(true);
            GetComponent<EntityListener>().enabled = true;
        }
    
        public void DebugSetMatchStarted()
        {
            if (!_matchStarted)
            {
                _matchStarted = true;
            }
        }
        

        //Disables components so that they can be cleaned up
        public void PlayerDeathDisable()
        {
            //Toggle game objects off locally which stops controls and renderers
            for (var i = 0; i < localGameObjects.Length; i++)
                localGameObjects[i].SetActive(false);

            //Toggle behaviours which "kills" the scripts - but only for those that aren't
            //Needed for the player to stop recieving controls
            for (var i = 0; i < localBehaviours.Length; i++)
                localBehaviours[i].enabled = false;
            // Disabling this script makes the option menu handlers and IsOwnerSetup do nothing
            // afterwards.
            enabled = false; //This script resides on the client
        }
        public void OptionsMenuEnable()
        {
            // Closing the menu before the round has started leaves controls off.
            if (!_matchStarted) return;
            if (!enabled) return;
            for (var i = 0; i < localBehaviours.Length; i++)
                localBehaviours[i].enabled = true;
        }
    
        public void OptionsMenuDisable()
        {
            if (!enabled) return;
            for (var i = 0; i < localBehaviours.Length; i++)
                localBehaviours[i].enabled = false;
            // EntityListener is kept on so round events are still received while the menu is open.
            GetComponent<EntityListener>().enabled = true;
        
        }
    }
}
