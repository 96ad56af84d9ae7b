/*
 * Lets a row be dragged right to trigger an action while vertical drags still scroll the enclosing
 * ScrollRect. The first delta of a drag sets its mode: mostly vertical drags are forwarded to
 * ScrollRect, and otherwise the row's RectTransform moves horizontally at a fixed speed. Once the
 * row is _dragThreshold to the right of its start, its position is restored, the behaviour
 * disables itself and DRAG_THRESHOLD_REACHED fires. ScrollRect must be set before any drag or
 * scroll event arrives.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Hud.TMI
{
    public sealed class SwipeToRightBehaviour : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IScrollHandler
    {
        #region CONSTS

        /// <summary>
        /// Distance per second, scaled per event by the x component of the normalized delta, so
        /// finger speed does not change the step. For example, at 60 fps a purely horizontal event
        /// moves about 8.3 units.
        /// </summary>
        private const float kDragSpeed = 500f;

        #endregion

        #region ACTIONS

        public Action DRAG_THRESHOLD_REACHED;
        
        #endregion

        #region FIELDS

        [HideInInspector]
        public ScrollRect         ScrollRect;
        [SerializeField] private RectTransform    _rectTransform;

        /// <summary>
        /// Vector2.zero marks that no horizontal drag is in progress.
        /// </summary>
        private Vector2 _dragStartPosition;
        
        private int _dragIteration;
        private Vector2 _swipeStartDirection;
        
        /// <summary>
        /// Set once, when the type is first used, to 20% of the screen width at that moment. For
        /// example, a width of 1080 gives 216 local units.
        /// </summary>
        private static readonly float _dragThreshold;

        #endregion

        static SwipeToRightBehaviour() => _dragThreshold = Screen.width * 0.2f;

        /// <summary>
        /// A drag that disabled this behaviour never gets its end, so the next drag starts afresh.
        /// </summary>
        private void OnEnable()
        {
            _dragIteration = 0;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // A horizontal drag that ended short of the threshold snaps the row back to where it
            // started.
            if (_dragStartPosition != Vector2.zero)
                ResetDrag();
            
            ScrollRect.OnEndDrag(eventData);

            _dragIteration = 0;
        }

		public void OnDrag(PointerEventData e)
        {

            // The first delta of a drag fixes its direction until OnEndDrag or OnEnable resets the
            // counter.
            if (_dragIteration == 0)
            {
                _swipeStartDirection = e.delta;
                _dragIteration++;
            }

            if (MathF.Abs(_swipeStartDirection.y) > Mathf.Abs(_swipeStartDirection.x))
            {
                ScrollRect.OnDrag(e);
            }
            else
            {
                // Horizontal movement is ignored while the list's vertical velocity is above 0.1.
                if (ScrollRect.velocity.y > 0.1f)
                    return;
                
                if (_dragStartPosition == Vector2.zero) 
                    _dragStartPosition = _rectTransform.localPosition;

                // Leftward deltas move the row left as well, but the check below counts only
                // rightward distance from the start.
                _rectTransform.localPosition += Vector3.right * e.delta.normalized.x * kDragSpeed * Time.deltaTime;

                if (_rectTransform.localPosition.x - _dragStartPosition.x >= _dragThreshold)
                {
                    ResetDrag();
                    enabled = false;
                    DRAG_THRESHOLD_REACHED.SafeInvoke();
                }
            }
        }

		/// <summary>
		/// Restores the recorded start and clears the marker. With no drag recorded, the start is
		/// zero, so the row would move to its local origin.
		/// </summary>
		public void ResetDrag()
		{
            _rectTransform.localPosition = _dragStartPosition;
            _dragStartPosition = Vector2.zero;
        }

        public void OnBeginDrag(PointerEventData e)
        {
            // Only a drag that begins with vertical movement starts the scroll rect's own drag.
            if (e.delta.y != 0)
                ScrollRect.OnBeginDrag(e);
        }
        public void OnScroll(PointerEventData eventData)
		{
            ScrollRect.OnScroll(eventData);
        }
    }
}
