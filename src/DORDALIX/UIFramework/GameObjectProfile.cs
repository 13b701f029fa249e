/*
 * Switches between three objects by interaction state, activating the one for the current state
 * and deactivating the other two.
 */
using UnityEngine;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// GameObject切换
    /// </summary>
    public class GameObjectProfile : GraphicProfile
    {
        public GameObject Normal;
        public GameObject Hover;
        public GameObject Pressed;

        public override void OnNormal()
        {
            ShowAndHideAllOther(Normal);
        }
        public override void OnHover()
        {
            ShowAndHideAllOther(Hover);
        }
        public override void OnPressed()
        {
            ShowAndHideAllOther(Pressed);
        }

        /// <summary>
        /// Unassigned slots are skipped, and a null showGo hides all of them. If two slots hold the
        /// same object, it ends up active when either of those states is shown.
        /// </summary>
        private void ShowAndHideAllOther(GameObject showGo)
        {
            if (Normal != null)
                Normal.SetActive(Normal == showGo);
            if (Hover != null)
                Hover.SetActive(Hover == showGo);
            if (Pressed != null)
                Pressed.SetActive(Pressed == showGo);
        }
    }
}
