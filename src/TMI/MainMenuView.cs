/*
 * Renders the main menu from a MainMenuModel and relays input through public actions. Each model
 * change releases every tracked row with its data, scroll rect and handlers cleared. It then
 * builds one MainMenuItemView per item, tints it from DataManager.IsMemberSaved and gives it the
 * scroll rect so vertical drags still scroll the list. A row's swipe threshold is relayed as
 * SAVE_ITEM_TO_LOG. Disabling removes all listeners and empties the search field.
 */
using System;
using System.Collections.Generic;
using Game.Managers.TMI;
using Game.UI.Hud;
using Game.UI.Pool;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hud.TMI
{
	public sealed class MainMenuView : BaseHudWithModel<MainMenuModel>
    {
        #region CONSTS

        /// <summary>
        /// Rows per page; MainMenuMediator's paging uses this same constant.
        /// </summary>
        public const int kPageItemsLimit = 120;

        #endregion

        #region ACTIONS

        public Action<DataManager.Member> CLICK_ITEM;
        public Action<string> ON_SEARCH_FIELD_VALUE_CHANGED;
        
        public Action NEXT_PAGE;
        public Action PREV_PAGE;
        
        public Action CLICKED_LOG;
        public Action CLICKED_SETTINGS;
        public Action CLICKED_ABOUT;

        /// <summary>
        /// Raised with a row's entry once that row has been swiped past its threshold.
        /// </summary>
        public Action<DataManager.Member> SAVE_ITEM_TO_LOG;

        #endregion

        
		#region FIELDS

		/// <summary>
		/// Set by the mediator and must be non-null whenever the model holds items, because every
		/// built row queries it.
		/// </summary>
		public DataManager DataManager;

		[SerializeField] private ComponentPoolFactory _poolFactory;

		[SerializeField] private Button _btnNextPage;
		[SerializeField] private Button _btnPrevPage;
		[SerializeField] private Button _btnSettings;
		[SerializeField] private Button _btnLog;
		[SerializeField] private Button _btnAbout;

		[SerializeField] private TMPro.TMP_InputField _inputField;
		[SerializeField] private TMPro.TMP_Text _txtCurrentPage;
		[SerializeField] private ScrollRect  _scrollRect;


        public ScrollRect ScrollRect => _scrollRect;
		
		private List<MainMenuItemView> _itemsViews;
		#endregion

        /// <summary>
        /// Capacity is preset to one page of rows.
        /// </summary>
        private void Awake() => _itemsViews = new List<MainMenuItemView>(MainMenuView.kPageItemsLimit);

        protected override void OnEnable()
		{
			_inputField.onValueChanged.AddListener(OnSearchValueChanged);
			_btnNextPage.onClick.AddListener(OnNextPageClicked);
			_btnPrevPage.onClick.AddListener(OnPrevPageClicked);
			
			_btnLog.onClick.AddListener(OnLogClicked);
			_btnSettings.onClick.AddListener(OnSettingsClicked);
			_btnAbout.onClick.AddListener(OnAboutClicked);
		}

        protected override void OnDisable()
        {
            _inputField.onValueChanged.RemoveListener(OnSearchValueChanged);
            _btnNextPage.onClick.RemoveListener(OnNextPageClicked);
            _btnPrevPage.onClick.RemoveListener(OnPrevPageClicked);
            
            _btnLog.onClick.RemoveListener(OnLogClicked);
            _btnSettings.onClick.RemoveListener(OnSettingsClicked);
            _btnAbout.onClick.RemoveListener(OnAboutClicked);

            // The search listener was removed just before this, so emptying the text here does not
            // reach the mediator as a search change.
            _inputField.text = string.Empty;
		}


		private void OnAboutClicked() => CLICKED_ABOUT.SafeInvoke();

		private void OnSettingsClicked() => CLICKED_SETTINGS.SafeInvoke();

        private void OnLogClicked() => CLICKED_LOG.SafeInvoke();

        protected override void OnApplyModel(MainMenuModel model)
        {
	        base.OnApplyModel(model);

	        // A null model means the screen is hiding. All pooled rows are returned, unhooked, and
	        // the tracked list is emptied.
	        if (model == null)
	        {
		        // Both handlers are removed from each row before all pool instances are released.
		        _itemsViews.ForEach(x => { x.ON_CLICK -= OnItemClick; x.DRAG_THRESHOLD_REACHED -= OnDragThresholdReached; });
		        _poolFactory.ReleaseAllInstances();
		        _itemsViews.Clear();
	        }
        }

		protected override void OnModelChanged(MainMenuModel model)
		{
			foreach (var itemsView in _itemsViews)
			{
				// Data and scroll rect are cleared and both handlers removed before release, so a
				// reused row keeps nothing from its last use.
				itemsView.Data = null;
				itemsView.ScrollRect = null;
				itemsView.ON_CLICK -= OnItemClick;
				itemsView.DRAG_THRESHOLD_REACHED -= OnDragThresholdReached;
				_poolFactory.Release(itemsView);
			}
			_itemsViews.Clear();

			foreach (var data in model.Items)
			{
				var itemsView = _poolFactory.Get<MainMenuItemView>();
				itemsView.Data = data;
				// The saved state is read for every row, so its tint matches the saved logs at the
				// time the row is built.
				itemsView.IsSaved = DataManager.IsMemberSaved(data);
				itemsView.DRAG_THRESHOLD_REACHED += OnDragThresholdReached;
				itemsView.ON_CLICK += OnItemClick;
				// Without the scroll rect, the row's swipe behaviour could not pass vertical drags
				// on to the list.
				itemsView.ScrollRect = _scrollRect;
				_itemsViews.Add(itemsView);
			}

			_txtCurrentPage.text = model.CurrentPage.ToString();
			_btnNextPage.gameObject.SetActive(model.IsBtnNextPageActive);
			_btnPrevPage.gameObject.SetActive(model.IsBtnPrevPageActive);
		}

        private void OnItemClick(DataManager.Member itemData) => CLICK_ITEM.SafeInvoke(itemData);

        private void OnDragThresholdReached(DataManager.Member data) => SAVE_ITEM_TO_LOG.SafeInvoke(data);

        private void OnSearchValueChanged(string value) => ON_SEARCH_FIELD_VALUE_CHANGED.SafeInvoke(value);

        private void OnPrevPageClicked() => PREV_PAGE.SafeInvoke();

        private void OnNextPageClicked() => NEXT_PAGE.SafeInvoke();
	}
}
