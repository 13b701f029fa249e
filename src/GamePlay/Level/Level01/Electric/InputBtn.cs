/*
 * A clickable input that toggles between its Red and Green objects. Each click flips isGreen,
 * updates the shown object, then invokes OnClick. Init resets the input to red.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GamePlay.Level.Level01.Electric
{
    public class InputBtn : MonoBehaviour, IPointerClickHandler
    {
        public GameObject Red;
        public GameObject Green;
        
        private bool isGreen = false;
        
        public System.Action OnClick;

        public bool IsGreen
        {
            get { return isGreen; }
        }

        public void Init()
        {
            isGreen = false;
            
            Red.SetActive(true);
            Green.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The state flips before OnClick, so a listener reading IsGreen sees the new value.
            isGreen = !isGreen;
            
            Red.SetActive(!isGreen);
            Green.SetActive(isGreen);
            
            OnClick?.Invoke();
        }
    }
}
