/*
 * Drives the main menu. It shows one page of DataManager.Records, or of a title search over them,
 * and routes view actions to the HUD manager and the data manager. _searchResult selects the
 * source: null means all records, and otherwise it holds the filtered list. UpdateItemsByPage
 * pages whichever source is current, refreshes both button flags and marks the model changed. Show
 * sets the model and the view's DataManager before filling the first page.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Core.UI;
using Game.Managers;
using Game.Managers.TMI;
using Game.UI.Hud;
using Injection;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Hud.TMI
{
	[UsedImplicitly]
	public sealed class MainMenuMediator : Mediator<MainMenuView>
	{
		#region FIELDS

		private const int kDefaultPage = 1;

		[Inject]
		private HudManager _hudManager;
		[Inject]
		private DataManager _dataManager;

		private int                         _currentPage = kDefaultPage;
		/// <summary>
		/// Holds the last non-empty query, so an emptied field can be told apart from one that was
		/// already empty.
		/// </summary>
		private string                      _previousSearchQuery = string.Empty;
		private MainMenuModel               _model;
		/// <summary>
		/// Null when no search is active.
		/// </summary>
		private IList<DataManager.Member>   _searchResult;
		
		#endregion

		#region LIFECYCLE

		protected override void Show()
		{
			_model = CreateModel();
			_view.Model = _model;
			// The view asks this manager whether each row's entry is saved, each time it builds
			// rows.
			_view.DataManager = _dataManager;
			UpdateItemsByPage();

			_view.SAVE_ITEM_TO_LOG += OnSaveItemToLog;
			_view.NEXT_PAGE += OnNextPage;
			_view.PREV_PAGE += OnPrevPage;
			_view.ON_SEARCH_FIELD_VALUE_CHANGED += OnSearchFieldValueChanged;
			_view.CLICKED_LOG += OnLogClicked;
			_view.CLICKED_ABOUT += OnAboutClicked;
			_view.CLICK_ITEM += OnClickItem;
		}

		protected override void Hide()
		{
			_view.SAVE_ITEM_TO_LOG -= OnSaveItemToLog;
			_view.NEXT_PAGE -= OnNextPage;
			_view.PREV_PAGE -= OnPrevPage;
			_view.ON_SEARCH_FIELD_VALUE_CHANGED -= OnSearchFieldValueChanged;
			_view.CLICKED_LOG -= OnLogClicked;
			_view.CLICKED_ABOUT -= OnAboutClicked;
			_view.CLICK_ITEM -= OnClickItem;

			_view.Model = null;
			_view.DataManager = null;
		}

		#endregion


		#region METHODS

		private void OnClickItem(DataManager.Member itemData) => _hudManager.ShowAdditional<DescriptionMediator>(itemData);

		private void OnAboutClicked() => _hudManager.ShowAdditional<AboutMediator>();

		private void OnLogClicked()
		{
			// Shows the log screen first, then hides this one.
			_hudManager.ShowAdditional<LogMediator>();
			_hudManager.HideAdditional<MainMenuMediator>();
		}

		private void OnSaveItemToLog(DataManager.Member item)
		{
			// Only the data manager is updated here; the row has already tinted itself and the
			// page is not refilled.
			_dataManager.TryToSaveItemToLog(item);
		}


		private void OnSearchFieldValueChanged(string value)
		{
			// Clearing a non-empty query returns to page 1 over all records. Every other value
			// goes to ExecuteSearch, which ignores an empty value when the previous query was also
			// empty.
			if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_previousSearchQuery))
			{
				_previousSearchQuery = string.Empty;
				_currentPage         = kDefaultPage;
				_searchResult        = null;
				UpdateItemsByPage();
			}
			else
				ExecuteSearch(value);
		}
		private void OnNextPage()
		{
			_currentPage++;
			UpdateItemsByPage();
			_view.ScrollRect.normalizedPosition = Vector2.one;
		}

		private void OnPrevPage()
		{
			_currentPage--;
			UpdateItemsByPage();
			_view.ScrollRect.normalizedPosition = Vector2.one;
		}

		private void ExecuteSearch(string query)
		{
			if (string.IsNullOrEmpty(query) && string.IsNullOrEmpty(_previousSearchQuery))
				return;

			// Any new query starts again from page 1.
			_currentPage = kDefaultPage;

			if (string.IsNullOrEmpty(query))
			{
				_searchResult = null;
				_currentPage = kDefaultPage;
				UpdateItemsByPage();
			}
			else
			{
				// Matches titles by case-insensitive substring using ToLower and skips entries
				// with a null Title. For example, the query "ab" matches the title "Crab".
				_searchResult = _dataManager.Records.Where(x => x.Title != null && x.Title.ToLower().Contains(query.ToLower()))
				                            .ToList();
				_model.Items.Clear();
				UpdateItemsByPage();
				_previousSearchQuery = query;
				_model.SetChanged();
			}
			
		}

		/// <summary>
		/// Pages the current source with a limit of 120. For example, 300 items on page 3 cover
		/// indices 240 to 299. Entries with an empty Title are skipped, so a page can show fewer
		/// rows while the page counts still include them.
		/// </summary>
		private void UpdateItemsByPage()
		{
			var source = GetCurrentlyUsedCollection();

			_model.Items.Clear();
			var from = _currentPage == kDefaultPage
				? 0
				: MainMenuView.kPageItemsLimit * _currentPage - MainMenuView.kPageItemsLimit;
            
			var to = from + MainMenuView.kPageItemsLimit - 1;

			if (to > source.Count() - 1)
				to = source.Count() - 1;

			for (var i = from; i <= to; i++)
			{
				if (string.IsNullOrEmpty(source[i].Title))
					continue;
				
				_model.Items.Add(source[i]);
			}
            
			_model.IsBtnNextPageActive = IsNextBtnAvailable();
			_model.IsBtnPrevPageActive = _currentPage > kDefaultPage;
			
			_model.CurrentPage = _currentPage;
			_model.SetChanged();
		}

		private bool IsNextBtnAvailable()
		{
			// Ceiling division over the full source count, untitled entries included: 300 items
			// gives 2 full pages plus a remainder of 60, so 3 pages.
			var totalPages = GetCurrentlyUsedCollection().Count() / MainMenuView.kPageItemsLimit;
			if (GetCurrentlyUsedCollection().Count() % MainMenuView.kPageItemsLimit > 0)
				totalPages++;
			
			return _currentPage < totalPages;
		}


		/// <summary>
		/// Returns the search result when one exists, otherwise all records.
		/// </summary>
		private IList<DataManager.Member> GetCurrentlyUsedCollection() => _searchResult ?? _dataManager.Records;
		#endregion

		#region MODEL

		private MainMenuModel CreateModel()
		{
			var model = new MainMenuModel();
			model.CurrentPage = _currentPage;
			return model;
		}

		#endregion
	}
}
