/*
 * Shows one member's title and description. The member passed as the first constructor argument is
 * wrapped in a DescriptionModel on Show and handed to the view. Back closes this mediator through
 * the HUD manager, and the store button opens the site page. Hide clears the model and removes the
 * view subscriptions.
 */
using Game.Managers;
using Game.Managers.TMI;

namespace UI.Hud.TMI {
    public sealed class DescriptionMediator : Game.Core.UI.Mediator<DescriptionView> {

        private const string kURL = "http://app-site.example/";

        #region Private fields

        private DataManager.Member _data;

        private DescriptionModel _model;

        #endregion

        #region Injections

        [Injection.Inject]
        private Game.Managers.HudManager _hudManager;

        #endregion

        #region Construction

         /// <summary>
         /// With no arguments, or a first argument of another type, _data stays null.
         /// </summary>
         public DescriptionMediator(params object[] args) {
            if (args.Length == 0) {
                return;
            }
            _data = args[0] as DataManager.Member;
        }

        #endregion

        #region Override

        protected override void Show() {
            _model = CreateModel();
            _view.Model = _model;
            _view.ON_CLICK_BACK += OnClickBack;
            _view.ON_CLICK_STORE += OnClickStore;
        }

        /// <summary>
        /// The model data and the view's model are cleared, so neither holds the member after Hide.
        /// </summary>
        protected override void Hide() {
            _model.Data = null;
            _view.Model = null;
            _view.ON_CLICK_BACK -= OnClickBack;
            _view.ON_CLICK_STORE -= OnClickStore;
        }

        private void OnClickStore() {
            UnityEngine.Application.OpenURL(kURL);
        }

        #endregion

        #region Private methods

        private void OnClickBack() {
            _hudManager.HideAdditional<DescriptionMediator>();
        }

        private DescriptionModel CreateModel() {
            var model = new DescriptionModel();
            model.Data = _data;
            return model;
        }

        #endregion
    }
}
