/*
 * A clickable gate that swaps between its And and Or objects on each click and then invokes
 * OnClick. Init puts it back to And.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GamePlay.Level.Level01.Electric
{
    public class ElectricElement : MonoBehaviour, IPointerClickHandler
    {
        public GameObject And;
        public GameObject Or;

        private bool isOr;

        public System.Action OnClick;
        
        public bool IsOr
        {
            get { return isOr; }
        }
        
        public void Init()
        {
            isOr = false;
            
            And.SetActive(true);
            Or.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The toggle flips before OnClick runs, so listeners read the new IsOr value.
            isOr = !isOr;
            
            And.SetActive(!isOr);
            Or.SetActive(isOr);
            
            OnClick?.Invoke();
        }
    }
}
