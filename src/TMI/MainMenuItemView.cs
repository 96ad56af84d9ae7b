/*
 * One row of the main-menu list, showing an entry's title and description. A rightward swipe past
 * the threshold of its SwipeToRightBehaviour is forwarded as DRAG_THRESHOLD_REACHED with the row's
 * entry. A pointer release at the press position is forwarded as ON_CLICK. IsSaved tints the
 * background with the saved color, or white when the entry is not saved.
 */
using System;
using Game.Managers.TMI;
using Game.UI.Pool;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Hud.TMI
{
    public sealed class MainMenuItemView : MonoBehaviour, IPointerUpHandler
    {
        #region ACTIONS

        public Action<DataManager.Member> DRAG_THRESHOLD_REACHED;
        public Action<DataManager.Member> ON_CLICK;
        
        #endregion

        #region FIELDS

        [SerializeField] private TMPro.TMP_Text          _txtTitle;
        [SerializeField] private TMPro.TMP_Text          _txtDescription;
        /// <summary>
        /// This child behaviour needs ScrollRect set so it can pass vertical drags and scrolls on
        /// to the list.
        /// </summary>
        [SerializeField] private SwipeToRightBehaviour   _swipeToRightBehaviour;
        
        [SerializeField] private Color                   _savedColor;
        [SerializeField] private Image                   _imgBg;

        private bool _isSaved;
        
        /// <summary>
        /// The setter also hands the scroll rect to the swipe behaviour, which forwards vertical
        /// drags and wheel scrolls to it.
        /// </summary>
        public ScrollRect ScrollRect
        {
            get => _scrollRect;
            set
            {
                _scrollRect = value;
                _swipeToRightBehaviour.ScrollRect = value;
            }
        }

        public bool IsSaved
        {
            get
            {
                return _isSaved;
            }
            
            set
            {
                if (value)
                    _imgBg.color = _savedColor;
                else
                    _imgBg.color = Color.white;

                _isSaved = value;
            }

        }

        /// <summary>
        /// Write-only. A null value empties both texts and leaves _data null.
        /// </summary>
        public DataManager.Member Data
		{
            set
			{
                _data = value;

                _txtTitle.text = value != null ? _data.Title : string.Empty;
                _txtDescription.text = value != null ? _data.Description : string.Empty;
            }
        }
        
        private ScrollRect             _scrollRect;
        private DataManager.Member _data;
        
		#endregion

		#region LIFECYCLE

		private void OnEnable()
        {
            _swipeToRightBehaviour.DRAG_THRESHOLD_REACHED += OnDragThresholdReached;
            // Re-enabled each time this row is enabled, because the swipe behaviour turns itself
            // off once its threshold is reached.
            _swipeToRightBehaviour.enabled = true;
        }

		private void OnDisable()
        {
            _swipeToRightBehaviour.DRAG_THRESHOLD_REACHED -= OnDragThresholdReached;
            // Dropping the scroll rect and the entry here means a disabled row keeps no reference
            // to either.
            _swipeToRightBehaviour.ScrollRect = null;
            _data = null;
        }

        private void OnDragThresholdReached()
		{
            // The row shows the saved color as soon as the swipe fires, but _isSaved is left
            // unchanged.
            _imgBg.color = _savedColor;
            DRAG_THRESHOLD_REACHED.SafeInvoke(_data);
		}
		#endregion

		#region PUBLIC

		public void OnPointerUp(PointerEventData e)
		{
            // Only a release where the pointer was pressed, by Vector2 equality, counts as a
            // click, so a row that was dragged does not also fire a click.
            if (e.position == e.pressPosition)
                ON_CLICK.SafeInvoke(_data);
        }
		#endregion
	}
}
