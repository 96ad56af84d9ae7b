/*
 * Reports the id of the TextMeshPro link under the mouse when the text is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace UI.Hud {
    [RequireComponent(typeof(TextMeshProUGUI))]
    public sealed class TMPLinkClickHandler : MonoBehaviour, IPointerClickHandler {
        public System.Action<string> CLICK_LINK;

        private TMP_Text _txt;

        private void Awake() {
            _txt = GetComponent<TMP_Text>();
        }

        public void OnPointerClick(PointerEventData eventData) {
            // Uses Input.mousePosition rather than the event position; -1 means no link is under
            // the pointer, and the click is ignored.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(_txt, Input.mousePosition, Camera.current);
            if (linkIndex == -1) {
                return;
            }

            var linkInfo = _txt.textInfo.linkInfo[linkIndex];
            var linkID = linkInfo.GetLinkID();
            CLICK_LINK.SafeInvoke(linkID);
        }
    }
}
