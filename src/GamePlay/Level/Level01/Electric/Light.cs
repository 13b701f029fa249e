/*
 * An indicator that shows either its Red or its Green object. Init resets it to red.
 */
using UnityEngine;

namespace GamePlay.Level.Level01.Electric
{
    public class Light : MonoBehaviour
    {
        public GameObject Red;
        public GameObject Green;

        public void Init()
        {
            Red.SetActive(true);
            Green.SetActive(false);
        }

        /// <summary>
        /// Exactly one of the two objects is active after each call.
        /// </summary>
        public void SetLight(bool isGreen)
        {
            Red.SetActive(!isGreen);
            Green.SetActive(isGreen);
        }
    }
}
