/*
 * Animates a mouse sprite: Awake starts one looping idle sequence that spins the wheels, swings
 * the tail and bobs the body, while MoveTo and Patrol move it in world space with separate tweens.
 * The idle and patrol sequences are kept in fields so that StopPatrol and ShutDown can kill them,
 * and both are linked to the GameObject so they end when it is destroyed.
 */
using System;
using DG.Tweening;
using Runtime.Common.Extensions;
using UnityEngine;

namespace GamePlay.Level.Level01
{
    public class Mouse : MonoBehaviour
    {
        public Transform[] Wheels;
        public Transform TailRoot;
        public Transform MouseBody;

        private Sequence sequence;
        private Sequence patrolSequence;
        
        private bool isShutDown;
        public bool IsShutDown => isShutDown;

        private void Awake ()
        {
            isShutDown = false;
            sequence = DOTween.Sequence().SetLink(gameObject);
            // 设置轮子转动
            Wheels.ForEach((wheel, index) =>
            {
                // With a 360-degree target and FastBeyond360, each loop is one full turn every 0.5
                // s. The first wheel is appended and the rest are joined, so all wheels spin
                // together. A finite maximum loop count is used because DOTween does not let
                // nested tweens loop infinitely.
                var tween = wheel.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360)
                    .SetLoops(Int32.MaxValue);
                if (index == 0) sequence.Append(tween);
                else sequence.Join(tween);
            });
            // 设置尾巴左右摆动
            TailRoot.SetEulerAngleZ(-10);
            // Starting at -10 and yoyoing to 10 swings the tail through 20 degrees in 0.5 s each
            // way.
            var rotTween = TailRoot.DOLocalRotate(new Vector3(0, 0, 10), 0.5f).SetEase(Ease.Linear)
                .SetLoops(Int32.MaxValue, LoopType.Yoyo);
            sequence.Join(rotTween);
            // 设置上下摆动
            float posY = MouseBody.transform.localPosition.y;
            float offsetY = 0.0519999f;
            // Bobs up by a small fixed offset and back down, 0.2 s each way, from the body's
            // height at Awake.
            var posTween = MouseBody.DOLocalMoveY(posY + offsetY, 0.2f).SetLoops(Int32.MaxValue, LoopType.Yoyo);
            sequence.Join(posTween);
        }

        public void MoveTo(Vector3 worldPos, Action onComplete = null)
        {
            // Always takes 3 s, so the speed grows with distance; this tween is not stored in a
            // field.
            transform.DOMove(worldPos, 3f).SetEase(Ease.Linear)
                .SetLink(gameObject)
                .OnComplete(() =>
                {
                    onComplete?.Invoke();
                });
        }

        public void Patrol(Vector3 worldPoint1, Vector3 worldPoint2)
        {
            patrolSequence.TryKill();
            patrolSequence = DOTween.Sequence().SetLink(gameObject).SetLoops(-1, LoopType.Restart);
            // Flipping once before the loop and once after each leg keeps the facing matched to
            // the direction of travel: scale x 1 becomes -1 for the leg to point 1, then 1 for the
            // leg to point 2, then -1 again when the loop restarts, because each cycle flips
            // twice.
            this.transform.SetLocalScaleX(-this.transform.localScale.x);
            var tween1 = transform.DOMove(worldPoint1, 2f).SetEase(Ease.Linear);
            var tween2 = transform.DOMove(worldPoint2, 2f).SetEase(Ease.Linear);
            patrolSequence.Append(tween1)
                .AppendCallback(() =>
                {
                    this.transform.SetLocalScaleX(-this.transform.localScale.x);
                })
                .Append(tween2)
                .AppendCallback(() =>
                {
                    this.transform.SetLocalScaleX(-this.transform.localScale.x);
                });
        }

        public void StopPatrol()
        {
            patrolSequence.TryKill();
        }

        /// <summary>
        /// Stops all motion for good; only IsShutDown records it.
        /// </summary>
        public void ShutDown()
        {
            sequence.TryKill();
            patrolSequence.TryKill();
            this.isShutDown = true;
        }
    }
}
