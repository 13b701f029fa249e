/*
 * A two-stage clickable box: the first click swaps the closed object for the open one, and every
 * later click raises OnOpenClick instead.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GamePlay.Level.Level01
{
    public class Ebox : MonoBehaviour, IPointerClickHandler
    {
        public GameObject Close;
        public GameObject Open;
        /// <summary>
        /// Starts false and is never reset, so the box cannot be closed again.
        /// </summary>
        private bool isOpen;

        public Action OnOpenClick;

        private void Awake()
        {
            Close.SetActive(true);
            Open.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isOpen)
            {
                Close.SetActive(false);
                Open.SetActive(true);
                isOpen = true;
            }
            else
            {
                OnOpenClick?.Invoke();
            }
        }
    }
}
