/*
 * List entry that shows a member's title and description and reports that member when its button
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.UI.Hud;
using Game.Managers.TMI;
using TMPro;

namespace UI.Hud.TMI {
    public sealed class LogItemView : MonoBehaviour {

        public System.Action<DataManager.Member> ON_CLICK;

        [SerializeField]
        private Button _btn;

        [SerializeField]
        private TMP_Text _txtTitle;

        [SerializeField]
        private TMP_Text _txtDescription;

        private DataManager.Member _data;

        /// <summary>
        /// Write-only. Null clears both labels, and the stored value, including null, is what a
        /// click reports.
        /// </summary>
        public DataManager.Member Data {
            set {
                _data = value;
                _txtTitle.text = value != null ? _data.Title : string.Empty;
                _txtDescription.text = value != null ? _data.Description : string.Empty;
            }
        }

        private void OnEnable() {
            _btn.onClick.AddListener(OnClick);
        }

        private void OnDisable() {
            _btn.onClick.RemoveListener(OnClick);
        }

        private void OnClick() {
            ON_CLICK.SafeInvoke(_data);
        }

    }
}
