/*
 * Tween helpers that treat only a non-null tween that is both active and playing as running; a
 * paused tween therefore is not killed by TryKill and reports zero remaining time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Runtime.Common.Extensions
{
    public static class DoTweenAPIExtensions
    {
        public static bool IsActivePlaying(this Tween tween)
        {
            return tween != null && tween.IsActive() && tween.IsPlaying();
        }

        public static bool TryKill(this Tween tween, bool complete = false)
        {
            if(IsActivePlaying(tween))
            {
                tween.Kill(complete);
                return true;
            }
            return false;
        }

        public static float GetRemainingTime(this Tween tween)
        {
            if(!IsActivePlaying(tween))
                return 0;

            // Loops count on both sides: a 2 second tween looped 3 times with 1.5 seconds elapsed
            // gives 6 - 1.5 = 4.5.
            return Mathf.Max(0, tween.Duration(true) - tween.Elapsed(true));
        }
    }
}
