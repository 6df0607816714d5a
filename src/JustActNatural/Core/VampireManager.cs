/*
 * Sets the Vampire stage type before calling base.Awake; Start adds no behaviour of its own.
 */
using UnityEngine;

namespace JustActNatural.Core
{
    public class VampireManager : StageManager
    {
        protected override void Awake()
        {
            stageType = StageType.Vampire;
            base.Awake();
        }

        private void Start()
        {

        }
    }
}
