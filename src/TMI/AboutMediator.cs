/*
 * Mediator for the about panel when it is shown on its own through the HUD manager. Back closes it
 * with HideAdditional, and a clicked link id is mapped to one of six pages opened with
 * Application.OpenURL. Show adds the view subscriptions and Hide removes the same ones.
 */
using UnityEngine;

namespace UI.Hud.TMI {
    public sealed class AboutMediator : Game.Core.UI.Mediator<AboutPanelHudView> {
        private const string kStandWithURL = "https://standwithukraine.live/";
        
        private const string kSupportURL = "https://bank.gov.ua/en/about/support-the-armed-forces/";

        private const string kVolontersURL = "http://app-site.example/volonters.html";
        
        private const string kAppStationURL = "http://app-site.example/app-station.html";

        private const string kAppInfoURL = "http://app-site.example/app-info.html";

        private const string kSiteURL = "http://app-site.example/";

        #region Injections

        /// <summary>
        /// Used only to close this mediator from the back handler.
        /// </summary>
        [Injection.Inject]
        private Game.Managers.HudManager _hudManager;

        #endregion

        protected override void Show() {
            _view.ABOUT_BACK_CLICK += OnClickBack;
            _view.TEXT_LINK_CLICK += OnTextLinkClick;
            _view.ABOUT_BACK_CLICK += OnAboutBackButtonClick;
        }

        protected override void Hide() {
            _view.ABOUT_BACK_CLICK -= OnClickBack;
            _view.TEXT_LINK_CLICK -= OnTextLinkClick;
            _view.ABOUT_BACK_CLICK -= OnAboutBackButtonClick;
        }

        private void OnClickBack() {
            _hudManager.HideAdditional<AboutMediator>();
        }

        /// <summary>
        /// Unknown ids fall through the switch and open nothing.
        /// </summary>
        private void OnTextLinkClick(string id) {
            switch (id) {
                case "stand-with-ua":
                    Application.OpenURL(kStandWithURL);
                    break;
                case "support-ua":
                    Application.OpenURL(kSupportURL);
                    break;
                case "volonters":
                    Application.OpenURL(kVolontersURL);
                    break;
                case "app-station":
                    Application.OpenURL(kAppStationURL);
                    break;
                case "app-info":
                    Application.OpenURL(kAppInfoURL);
                    break;
                case "site":
                    Application.OpenURL(kSiteURL);
                    break;
            }
        }

        private void OnAboutBackButtonClick() {
        }

    }
}
