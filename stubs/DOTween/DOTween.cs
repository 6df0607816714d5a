// Stand-in for DOTween's DOTween class (DG.Tweening): runs every live tween once a frame and kills tweens.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static bool s_Hooked;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                EngineLoop.AfterFrame += Update;
            }
            s_Tweens.Add(tween);
            return tween;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                // Only the tween's target is compared here, while DOTween's Kill also kills tweens
                // whose id equals the argument.
                if (!tween.active || !Equals(tween.target, targetOrId))
                {
                    continue;
                }
                if (complete && TargetAlive(tween))
                {
                    tween.Complete();
                }
                tween.active = false;
                s_Tweens.Remove(tween);
                killed++;
            }
            return killed;
        }

        private static void Update()
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (!TargetAlive(tween) || !tween.Step(Time.deltaTime))
                {
                    tween.active = false;
                    s_Tweens.Remove(tween);
                }
            }
        }

        private static bool TargetAlive(Tween tween)
        {
            Object unityTarget = tween.target as Object;
            return !(tween.target is Object) || unityTarget != null;
        }
    }
}
