/*
 * Observable model and view for a member's title and description. The view copies the member's
 * texts into its labels when its model changes and forwards back and store clicks as events.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Game.Managers.TMI;
using Game.UI.Hud;

namespace UI.Hud.TMI {
    public sealed class DescriptionModel :  Core.Observable {
        public DataManager.Member Data;
    }
   
    public sealed class DescriptionView : BaseHudWithModel<DescriptionModel> {

        #region Events

        public System.Action ON_CLICK_BACK;
        
        public System.Action ON_CLICK_STORE;

        #endregion

        #region Serialize Fields

        [SerializeField]
        private Button _btnBack;

        [SerializeField]
        private Button _btnStore;

        [SerializeField]
        private TMP_Text _txtTitle;

        [SerializeField]
        private TMP_Text _txtDescription;

        #endregion
        
        #region Override

        protected override void OnEnable() {
            _btnBack.onClick.AddListener(OnClickBack);
            _btnStore.onClick.AddListener(OnClickStore);
            // Moving to the last sibling draws the panel above its siblings each time it is
            // enabled.
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Removes only the listeners added in OnEnable, so enable/disable cycles never stack them.
        /// </summary>
        protected override void OnDisable() {
            _btnBack.onClick.RemoveListener(OnClickBack);
            _btnStore.onClick.RemoveListener(OnClickStore);
        }

        #endregion

        #region Private methods

        private void OnClickStore() {
            ON_CLICK_STORE.SafeInvoke();
        }

        private void OnClickBack() {
            ON_CLICK_BACK.SafeInvoke();
        }

        protected override void OnModelChanged(DescriptionModel model) {
            _txtDescription.text = model.Data.Description;
            _txtTitle.text = model.Data.Title;
        }

        #endregion
    }
}
