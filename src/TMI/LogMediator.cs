/*
 * Drives the saved-log screen. Show builds a LogScreenModel, fills it with one page of
 * DataManager.SavedLogs and subscribes to the view's actions. Hide detaches the model and
 * unsubscribes. The paging handlers move _currentPage, recompute the page-button flags, refill the
 * model and scroll to the top. Clear empties the saved logs, Copy puts all of them on the system
 * clipboard, and Back swaps this screen for the main menu.
 */
using System.Linq;
using Game.Core.UI;
using Game.Managers;
using Game.Managers.TMI;
using Game.UI.Hud;
using Injection;
using UnityEngine;

namespace UI.Hud.TMI
{
    public sealed class LogMediator : Mediator<LogView>
    {
		#region FIELDS

		/// <summary>
		/// Pages are numbered from 1, and page 1 starts at index 0.
		/// </summary>
		private const int kDefaultPage = 1;

		[Inject]
        private HudManager _hudManager;

        [Inject]
        private DataManager _dataManager;

        /// <summary>
        /// Neither Show nor Hide resets this, so its value lasts as long as the mediator instance
        /// does.
        /// </summary>
        private int                  _currentPage = kDefaultPage;
        private LogScreenModel _model;

		#endregion


		#region LIFECYCLE

		protected override void Show()
        {
            // The model must exist before UpdateItemsByPage runs, because that method writes into
            // _model.
            _model = CreateModel();
            _view.Model = _model;

            UpdateItemsByPage();

            _view.CLICK_ITEM += OnClickItem;
            _view.CLICK_BACK += OnClickBack;
            _view.CLICK_COPY += OnClickCopy;
            _view.CLICK_CLEAR += OnClickClear;

            _view.NEXT_PAGE += OnNextPage;
            _view.PREV_PAGE += OnPrevPage;
        }

		protected override void Hide()
		{
            _view.Model = null;

            _view.CLICK_ITEM -= OnClickItem;
            _view.CLICK_BACK -= OnClickBack;
            _view.CLICK_COPY -= OnClickCopy;
            _view.CLICK_CLEAR -= OnClickClear;

            _view.NEXT_PAGE -= OnNextPage;
            _view.PREV_PAGE -= OnPrevPage;
        }

        #endregion

        #region CALLBACKS

        /// <summary>
        /// Opens the description screen for the tapped entry through the HUD manager.
        /// </summary>
        private void OnClickItem(DataManager.Member itemData) => _hudManager.ShowAdditional<DescriptionMediator>(itemData);

		private void OnClickClear()
		{
            _dataManager.ClearSavedLogs();
            // The model is refilled from the saved logs after clearing and marked changed; the
            // page number and button flags are not touched.
            _model.Items = _dataManager.SavedLogs;
            _model.SetChanged();
		}

        private void OnClickCopy()
		{
            // With no saved logs, nothing is written, so the clipboard keeps whatever it held.
            if (_dataManager.SavedLogs.Count == 0)
                return;

            // Each entry becomes its Title, a blank line, its Description and a dashed line, and
            // entries are joined by newlines.
            var stringToCopy = string.Join("\n", _dataManager.SavedLogs.Select(x => x.Title + " \n\n " + x.Description + " \n -----"));
            GUIUtility.systemCopyBuffer = stringToCopy;
		}

		private void OnClickBack()
		{
            // This screen is hidden before the main menu is shown.
            _hudManager.HideAdditional<LogMediator>();
            _hudManager.ShowAdditional<MainMenuMediator>();
		}

		private void OnNextPage()
		{
			_currentPage++;
			// The flags are computed after the page moves, so they describe the page now being
			// shown.
			_model.IsBtnNextPageActive = IsNextBtnAvailable();
			_model.IsBtnPrevPageActive = _currentPage > kDefaultPage;

			UpdateItemsByPage();

			// A normalized position of Vector2.one puts the scroll view at its top, so the new
			// page opens at its first row.
			_view.ScrollRect.normalizedPosition = Vector2.one;
		}

		private void OnPrevPage()
		{
			_currentPage--;
			_model.IsBtnNextPageActive = IsNextBtnAvailable();
			_model.IsBtnPrevPageActive = _currentPage > kDefaultPage;

			UpdateItemsByPage();

			_view.ScrollRect.normalizedPosition = Vector2.one;
		}

        #endregion

        #region METHODS

        /// <summary>
        /// Takes indices from (page-1)*limit through that plus limit-1, clamped to the last log.
        /// For example, with a limit of 50 and 120 logs, page 3 covers indices 100 to 119, which is
        /// 20 rows. If from is past the end, the loop adds nothing.
        /// </summary>
        private void UpdateItemsByPage()
        {
            _model.Items.Clear();

            var from = _currentPage == kDefaultPage
                ? 0
                : LogView.kPageItemsLimit * _currentPage - LogView.kPageItemsLimit;
            
            var to = from + LogView.kPageItemsLimit - 1;
            if (to > _dataManager.SavedLogs.Count - 1)
                to = _dataManager.SavedLogs.Count - 1;

            for (var i = from; i <= to; i++)
            {
                _model.Items.Add(_dataManager.SavedLogs[i]);
            }

            _model.CurrentPage = _currentPage;
            _model.SetChanged();
        }

        private bool IsNextBtnAvailable()
		{
            // This is a ceiling division: 120 logs with a limit of 50 gives 2 full pages plus a
            // remainder of 20, so 3 pages. With no logs, totalPages is 0 and the method returns
            // false.
            var totalPages = _dataManager.SavedLogs.Count / LogView.kPageItemsLimit;
            if (_dataManager.SavedLogs.Count % LogView.kPageItemsLimit > 0)
				totalPages++;
            
            return _currentPage < totalPages;
		}

		#endregion

		#region MODEL

		private LogScreenModel CreateModel()
        {
            var model                = new LogScreenModel();
            model.CurrentPage        = _currentPage;
            // The next button starts visible only when the logs exceed one page, for example 51
            // logs with a limit of 50; the prev flag keeps its false default.
            model.IsBtnNextPageActive = _dataManager.SavedLogs.Count > LogView.kPageItemsLimit;

            return model;
        }

		#endregion
	}
}
