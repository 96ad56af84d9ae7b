/*
 * On-screen stick that follows the pointer inside a clamped area and reports its offset as
 * integers from 1000 to 2000, with 1500 at the centre. Pointer down and up are routed into the
 * drag handlers, so a tap moves the knob at once and a release raises JOYSTICK_END_DRAG. The view
 * subscribes JoystickDragEnd to that event only when auto-centre is on. The coordinate labels are
 * refreshed whenever the knob moves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace UI.Hud {
    public sealed class Joystick : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler {

        #region Events

        public System.Action JOYSTICK_END_DRAG;

        #endregion

        #region Const

        /// <summary>
        /// Label text shown after CenterJoystick, matching what both getters return for a centred
        /// knob.
        /// </summary>
        private const string BaseCoordinatesText = "1500";

        #endregion

        #region Serialize fields

        [SerializeField]
        private RectTransform _joystickRectTransform;

        [SerializeField]
        private RectTransform _rectTransform;

        [SerializeField]
        private TextMeshProUGUI _xCoordinateText;

        [SerializeField]
        private TextMeshProUGUI _yCoordinateText;

        #endregion

        #region Private fields

        /// <summary>
        /// Stays zero, so centring moves the knob to the anchored origin.
        /// </summary>
        private Vector3 m_StartPos;

        #endregion

        #region Unity methods

        private void Start() {
            m_StartPos = Vector3.zero;
        }

        public void OnPointerDown(PointerEventData eventData) {
            OnDrag(eventData);
        }

        /// <summary>
        /// After a drag, a release can also reach OnEndDrag directly, so the event may fire twice;
        /// recentering twice has the same effect as once.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData) {
            OnEndDrag(eventData);
        }

        /// <summary>
        /// Places the knob at the pointer's screen position, then reads it back in anchored
        /// coordinates and clamps each axis to half of 85% of the area size. Example: an area 200
        /// wide gives a limit of ±85, so a pointer 120 units right of centre leaves the knob at 85.
        /// </summary>
        public void OnDrag(PointerEventData data) {
            var newPos = Vector3.zero;
            var boundSizeDelta = _rectTransform.sizeDelta * 0.85f;
            newPos.x = (data.position.x - m_StartPos.x);
            newPos.y = (data.position.y - m_StartPos.y);
            newPos = new Vector3(m_StartPos.x + newPos.x, m_StartPos.y + newPos.y, m_StartPos.z + newPos.z);
            _joystickRectTransform.position = newPos;
            newPos = _joystickRectTransform.anchoredPosition;
            newPos.x = Mathf.Clamp(newPos.x, -boundSizeDelta.x * 0.5f, boundSizeDelta.x * 0.5f);
            newPos.y = Mathf.Clamp(newPos.y, -boundSizeDelta.y * 0.5f, boundSizeDelta.y * 0.5f);
            _joystickRectTransform.anchoredPosition = newPos;
            _xCoordinateText.text = GetCurrentNormalizedCoordinateX().ToString();
            _yCoordinateText.text = GetCurrentNormalizedCoordinateY().ToString();
        }

        public void OnEndDrag(PointerEventData eventData) {
            JOYSTICK_END_DRAG.SafeInvoke();
        }

        #endregion

        #region Public methods

        public void JoystickDragEnd() {
            _joystickRectTransform.anchoredPosition = m_StartPos;
            _xCoordinateText.text = GetCurrentNormalizedCoordinateX().ToString();
            _yCoordinateText.text = GetCurrentNormalizedCoordinateY().ToString();
        }

        /// <summary>
        /// Maps the anchored offset to 1000..2000. Dividing by the half-limit gives -1..1, which is
        /// shifted to 0..1 for Mathf.Lerp (which clamps t) and then truncated. Example: a limit of
        /// 85 and x of 42.5 give 0.5, so t is 0.75 and the result is 1750.
        /// </summary>
        public int GetCurrentNormalizedCoordinateX() {
            var boundSizeDelta = _rectTransform.sizeDelta * 0.85f;
            var normalizedXPosition = _joystickRectTransform.anchoredPosition.x / (boundSizeDelta.x * 0.5f);
            return (int)Mathf.Lerp(1000, 2000, normalizedXPosition * 0.5f + 0.5f);
        }

        public int GetCurrentNormalizedCoordinateY() {
            var boundSizeDelta = _rectTransform.sizeDelta * 0.85f;
            var normalizedYPosition = _joystickRectTransform.anchoredPosition.y / (boundSizeDelta.y * 0.5f);
            return (int)Mathf.Lerp(1000, 2000, normalizedYPosition * 0.5f + 0.5f);
        }

        /// <summary>
        /// Unlike JoystickDragEnd, this writes the fixed base text instead of recomputing the
        /// labels.
        /// </summary>
        public void CenterJoystick() {
            _joystickRectTransform.anchoredPosition = m_StartPos;
            _xCoordinateText.text = BaseCoordinatesText;
            _yCoordinateText.text = BaseCoordinatesText;
        }

        #endregion

    }
}
