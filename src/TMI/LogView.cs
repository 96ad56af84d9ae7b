/*
 * Renders the log screen from a LogScreenModel and turns button clicks into public actions for the
 * mediator. Each model change releases every tracked row back to the pool, then takes one
 * LogItemView per item, hooks its click, and updates the page label and page-button visibility.
 * Applying a null model releases all pool instances. Button listeners are attached in OnEnable and
 * removed in OnDisable.
 */
using System;
using System.Collections.Generic;
using Game.Managers.TMI;
using Game.UI.Hud;
using Game.UI.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hud.TMI
{
    public sealed class LogView : BaseHudWithModel<LogScreenModel>
    {
        #region CONSTS

        /// <summary>
        /// Rows per page; LogMediator uses this same constant for its page arithmetic.
        /// </summary>
        public const int kPageItemsLimit = 50;

        #endregion

        #region ACTIONS

        /// <summary>
        /// Raised with the entry of the row that was clicked.
        /// </summary>
        public Action<DataManager.Member> CLICK_ITEM;

		public Action NEXT_PAGE;
        public Action PREV_PAGE;

        public Action CLICK_BACK;
        public Action CLICK_COPY;
        public Action CLICK_CLEAR;

        #endregion
        
        
        #region FIELDS

        [SerializeField] private Button               _btnBack;
        [SerializeField] private Button               _btnCopy;
        [SerializeField] private Button               _btnClear;
        [SerializeField] private ComponentPoolFactory _poolFactory;
        [SerializeField] private ScrollRect           _scrollRect;

		[Header("Pagination")]
        [SerializeField] private Button               _btnNextPage;
        [SerializeField] private Button               _btnPrevPage;
        [SerializeField] private TMPro.TMP_Text       _txtCurrentPage;
        
        /// <summary>
        /// Rows currently taken from the pool, tracked so they can be unhooked and released on the
        /// next change.
        /// </summary>
        private List<LogItemView> _itemsViews;

        /// <summary>
        /// Exposed so the mediator can reset the scroll position after paging.
        /// </summary>
        public ScrollRect ScrollRect => _scrollRect;
        
		#endregion
		
        /// <summary>
        /// Capacity is preset to one page of rows, and Awake runs before the first OnEnable.
        /// </summary>
        private void Awake() => _itemsViews = new List<LogItemView>(LogView.kPageItemsLimit);

        protected override void OnEnable()
        {
            _btnBack.onClick.AddListener(OnClickedBack);
            _btnCopy.onClick.AddListener(OnClickedCopy);
            _btnClear.onClick.AddListener(OnClickedClear);
            _btnNextPage.onClick.AddListener(OnNextPageClicked);
            _btnPrevPage.onClick.AddListener(OnPrevPageClicked);
        }

        protected override void OnDisable()
        {
            _btnBack.onClick.RemoveListener(OnClickedBack);
            _btnCopy.onClick.RemoveListener(OnClickedCopy);
            _btnClear.onClick.RemoveListener(OnClickedClear);
            _btnNextPage.onClick.RemoveListener(OnNextPageClicked);
            _btnPrevPage.onClick.RemoveListener(OnPrevPageClicked);
        }

        protected override void OnApplyModel(LogScreenModel model)
        {
            base.OnApplyModel(model);
            
            // A null model means the screen is hiding. Every pooled instance goes back, unhooked,
            // and the tracked row list is emptied.
            if (model == null)
            {
                _itemsViews.ForEach(x => x.ON_CLICK -= OnItemClick);
                _poolFactory.ReleaseAllInstances();
                _itemsViews.Clear();
            }
        }

        protected override void OnModelChanged(LogScreenModel model)
        {
            // Each row is unhooked and its data cleared before release, so a reused instance
            // carries no earlier handler or entry.
            foreach (var itemsView in _itemsViews)
            {
                itemsView.ON_CLICK -= OnItemClick;
                itemsView.Data = null;
                _poolFactory.Release(itemsView);
            }
            _itemsViews.Clear();

            foreach (var data in model.Items)
            {
                var itemsView = _poolFactory.Get<LogItemView>();
                itemsView.Data = data;
                itemsView.ON_CLICK += OnItemClick;
                _itemsViews.Add(itemsView);
            }

            // Shows the 1-based page number.
            _txtCurrentPage.text = model.CurrentPage.ToString();
            _btnNextPage.gameObject.SetActive(model.IsBtnNextPageActive);
            _btnPrevPage.gameObject.SetActive(model.IsBtnPrevPageActive);
        }

        private void OnItemClick(DataManager.Member itemData) => CLICK_ITEM.SafeInvoke(itemData);

        private void OnClickedClear() => CLICK_CLEAR.SafeInvoke();

        private void OnClickedCopy() => CLICK_COPY.SafeInvoke();

        private void OnClickedBack() => CLICK_BACK.SafeInvoke();

        private void OnPrevPageClicked() => PREV_PAGE.SafeInvoke();

        private void OnNextPageClicked() => NEXT_PAGE.SafeInvoke();
    }
}
