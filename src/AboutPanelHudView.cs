/*
 * Turns the about panel's input into events. While enabled, it listens to the back button and to
 * the text's link handler. A back click raises ABOUT_BACK_CLICK, and a link click raises
 * TEXT_LINK_CLICK with the clicked link's ID. EGameHudState names the three states a game screen
 * can show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hud {
    /// <summary>
    /// About panel: a back button and a text whose links it reports by ID.
    /// </summary>
    public sealed class AboutPanelHudView : Game.UI.Hud.BaseHud {

        #region Events

        public System.Action ABOUT_BACK_CLICK;

        public System.Action<string> TEXT_LINK_CLICK;

        #endregion

        #region Serialize fields

        [SerializeField]
        private Button _btnBack;

        [SerializeField]
        private TMPLinkClickHandler _linkClickHandler;

        #endregion

        #region Unity methods

        protected override void OnEnable() {
            _btnBack.onClick.AddListener(OnClickBack);
            _linkClickHandler.CLICK_LINK += OnClickLink;
        }

        /// <summary>
        /// Undoing both subscriptions here keeps a panel that is enabled again from reporting each
        /// click twice.
        /// </summary>
        protected override void OnDisable() {
            _btnBack.onClick.RemoveListener(OnClickBack);
            _linkClickHandler.CLICK_LINK -= OnClickLink;
        }

        #endregion

        #region Private methods

        private void OnClickBack() {
            ABOUT_BACK_CLICK.SafeInvoke();
        }

        private void OnClickLink(string id) {
            TEXT_LINK_CLICK.SafeInvoke(id);
        }

        #endregion
    }

    public enum EGameHudState {
        Settings,
        Joysticks,
        About
    }
}
