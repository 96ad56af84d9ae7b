/*
 * Log panel with a one-line status text, a growing log text and a full-log area. The expand and
 * close clicks are forwarded as events, and the controller replies by calling Expande and Hide.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI.Hud {
    public sealed class LogPanelHudView : MonoBehaviour {
        private const int kScrollRectContentBottomPadding = 50;
        
        public System.Action CLICK_CLOSE;

        public System.Action CLICK_EXPANDE;

        [SerializeField]
        private TMP_Text _txtStatus;

        [SerializeField]
        private TMP_Text _txtLogs;

        [SerializeField]
        private Button _btnClose;

        [SerializeField]
        private Button _btnExpand;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private ContentSizeFitter _contentSizeFitter;

        [SerializeField]
        private GameObject _fullLogs;

        private RectTransform _logsRect;

        /// <summary>
        /// The full-log area starts hidden and the log starts empty.
        /// </summary>
        private void Awake() {
            _fullLogs.SetActive(false);
            _txtLogs.text = string.Empty;
            _logsRect = _txtLogs.rectTransform;
        }

        private void OnEnable() {
            _btnClose.onClick.AddListener(FireClickClose);
            _btnExpand.onClick.AddListener(FireClickExpande);
        }

        /// <summary>
        /// Removes the listeners added in OnEnable, so toggling the object does not add duplicates.
        /// </summary>
        private void OnDisable() {
            _btnClose.onClick.RemoveAllListeners();
            _btnExpand.onClick.RemoveAllListeners();
        }

        private void FireClickClose() {
            CLICK_CLOSE.SafeInvoke();
        }

        private void FireClickExpande() {
            CLICK_EXPANDE.SafeInvoke();
        }

        public void Expande() {
            _fullLogs.SetActive(true);
        }

        public void Hide() {
            _fullLogs.SetActive(false);
        }

        /// <summary>
        /// Appends without clearing, then waits 100 ms before sizing the scroll content to the text
        /// height plus 50, so the layout has time to include the new text. Example: text 300 high
        /// gives content 350 high.
        /// </summary>
        public async void PrintLog(string msg) {
            _txtLogs.text += msg;
            await Task.Delay(100);
            _scrollRect.content.sizeDelta = new Vector2(0, _logsRect.rect.height + kScrollRectContentBottomPadding);
        }

        public void PrintStatus(string msg) {
            _txtStatus.text = msg;
        }

        public void ClearLogs() {
            _txtLogs.text = string.Empty;
        }
    }
}
