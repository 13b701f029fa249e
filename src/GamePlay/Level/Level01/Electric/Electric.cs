/*
 * A logic-gate puzzle panel. It has two toggle inputs, one gate element that switches between And
 * and Or, and three indicator lights. Every click on any of them recomputes all three lights. The
 * puzzle passes when input 1 is red, input 2 is green and the gate shows Or. A pass disables the
 * parts and raises OnPass. Show resets the parts and scales the panel in, and Hide scales it out
 * and deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GamePlay.Level.Level01.Electric
{
    public class Electric : MonoBehaviour
    {
        public InputBtn InputBtn1;
        public InputBtn InputBtn2;
        public Light Light1;
        public Light Light2;
        public Light Light3;
        public ElectricElement ElectricElement1;

        private bool isShow = false;

        public System.Action OnPass;

        private void Awake()
        {
            // All three click sources share one handler, so any toggle refreshes every light.
            InputBtn1.OnClick = UpdateLightAndCheckPass;
            InputBtn2.OnClick = UpdateLightAndCheckPass;
            ElectricElement1.OnClick = UpdateLightAndCheckPass;
        }

        private void UpdateLightAndCheckPass()
        {
            // Light1 is green when input 1 is red. Light2 is green when input 1 is red and input 2
            // is green. Example: input 1 red, input 2 green and gate Or make all three green and
            // pass. With the gate on And, Light3 stays red.
            var isBtn1Green = InputBtn1.IsGreen;
            Light1.SetLight(!isBtn1Green);
            var isBtn2Green = InputBtn2.IsGreen;
            Light2.SetLight(!isBtn1Green && isBtn2Green);
            var isOr = ElectricElement1.IsOr;
            var pass = isOr && !isBtn1Green && isBtn2Green;
            Light3.SetLight(pass);
            if (pass)
            {
                // Disabled behaviours no longer get pointer clicks from the EventSystem, so the
                // solved state cannot be toggled away.
                InputBtn1.enabled = false;
                InputBtn2.enabled = false;
                Light1.enabled = false;
                Light2.enabled = false;
                Light3.enabled = false;
                ElectricElement1.enabled = false;
                OnPass?.Invoke();
            }
        }

        public void Show()
        {
            InputBtn1.Init();
            InputBtn2.Init();
            Light1.Init();
            Light2.Init();
            Light3.Init();
            // Runs before ElectricElement1.Init, so it reads the gate's previous state. Both
            // inputs were just reset to red, so only Light1 turns green and there is no pass.
            UpdateLightAndCheckPass();
            ElectricElement1.Init();
            
            gameObject.SetActive(true);
            // The panel grows from zero to 0.3 scale over 0.5 seconds. OutBack overshoots slightly
            // before settling.
            transform.localScale = Vector3.zero;
            
            transform.DOScale(Vector3.one * 0.3f, 0.5f)
                .SetEase(Ease.OutBack)
                .SetLink(gameObject)
                .OnComplete(() =>
                {
                    isShow = true;
                });
        }

        public void Hide()
        {
            // InBack pulls in slightly and then shrinks to zero. The object is deactivated only
            // after the tween ends.
            transform.DOScale(Vector3.zero, 0.5f)
                .SetEase(Ease.InBack)
                .SetLink(gameObject)
                .OnComplete(() =>
                {
                    isShow = false;
                    gameObject.SetActive(false);
                });
        }
    }
}
