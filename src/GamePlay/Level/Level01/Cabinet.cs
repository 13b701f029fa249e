/*
 * Drives a four-dial combination lock: every dial change runs one shared check, and when the dials
 * match a fixed digit sequence they turn green, input is switched off and, a second later, the
 * closed object is swapped for the open one. Dial input starts disabled in Awake, so
 * EnablePasswordInput must be called before the lock can be used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GamePlay.Level.Level01
{
    public class Cabinet : MonoBehaviour
    {
        public GameObject Close;
        public GameObject Open;
        
        public CabinetLockNumber Password1;
        public CabinetLockNumber Password2;
        public CabinetLockNumber Password3;
        public CabinetLockNumber Password4;

        private bool isOpen;

        private void Awake()
        {
            Close.SetActive(true);
            Open.SetActive(false);
            isOpen = false;
            // Assigning rather than adding replaces any earlier handler, so this check is the
            // dial's only listener.
            Password1.OnNumberUpdate = CheckPasswordToOpen;
            Password2.OnNumberUpdate = CheckPasswordToOpen;
            Password3.OnNumberUpdate = CheckPasswordToOpen;
            Password4.OnNumberUpdate = CheckPasswordToOpen;
            DisablePasswordInput();
        }
        
        public void EnablePasswordInput()
        {
            Password1.enabled = true;
            Password2.enabled = true;
            Password3.enabled = true;
            Password4.enabled = true;
        }

        public void DisablePasswordInput()
        {
            // Disabling a dial component makes the event system skip its clicks, so the dials
            // cannot change while they are disabled.
            Password1.enabled = false;
            Password2.enabled = false;
            Password3.enabled = false;
            Password4.enabled = false;
        }

        private void CheckPasswordToOpen()
        {
            // Runs after every single click; e.g. dials reading 6, 8, 1, 9 fail, and one more
            // click on the last dial wraps it to 0 and opens the cabinet.
            if (Password1.CurNumber == 6 
                && Password2.CurNumber == 8 
                && Password3.CurNumber == 1 
                && Password4.CurNumber == 0)
            {
                Password1.SetGreen();
                Password2.SetGreen();
                Password3.SetGreen();
                Password4.SetGreen();
                DisablePasswordInput();
                // The delay keeps the green digits visible before the swap, and input is already
                // off, so no later click can run the check again.
                Invoke(nameof(OpenCabinet), 1f);
            }
        }

        private void OpenCabinet()
        {
            Close.SetActive(false);
            Open.SetActive(true);
            isOpen = true;
        }
    }
}
