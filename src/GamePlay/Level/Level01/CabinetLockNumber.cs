/*
 * One clickable digit dial that cycles from 0 to 9, shows its value in a text label and notifies a
 * single listener after each change.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GamePlay.Level.Level01
{
    public class CabinetLockNumber : MonoBehaviour, IPointerClickHandler
    {
        public TMP_Text text;

        private int curNumber;
        public int CurNumber => curNumber;
        
        public Action OnNumberUpdate;
        
        private void Awake()
        {
            curNumber = 0;
            text.text = curNumber.ToString();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            curNumber += 1;
            // Wraps after nine, so ten clicks starting from 0 bring the dial back to 0; the label
            // is updated before the listener runs.
            if (curNumber > 9)
                curNumber = 0;
            text.text = curNumber.ToString();
            OnNumberUpdate?.Invoke();
        }

        public void SetGreen()
        {
            text.color = Color.green;
        }
    }
}
