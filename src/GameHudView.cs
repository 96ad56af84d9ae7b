/*
 * Unity view for the HUD. It owns the settings, joysticks and about panels, the connection input
 * fields, four toggles, two joysticks and the log and about sub-panels. Button clicks are
 * forwarded as plain action events for the controller. SetModel pushes controller state into the
 * widgets, and GetUDPModel reads them back as a snapshot. The view holds no connection logic of
 * its own.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace UI.Hud {
    public class GameHudView : Game.UI.Hud.BaseHud {

        #region Model

        public AboutPanelHudView AboutPanelView { get => _aboutPanelView; }

        public LogPanelHudView LogPanelView { get => _logPanelView; }

        /// <summary>
        /// Read live from the toggle; the controller copies it into the model when the joysticks
        /// panel opens.
        /// </summary>
        public bool AutoCenter { get => _autoCenterToggle.isOn; }

        #endregion

        #region Events

        /// <summary>
        /// Raised by the matching buttons' click listeners wired in Awake.
        /// </summary>
        public System.Action JOYSTICKS_CLICK;

        public System.Action ABOUT_CLICK;
        
        public System.Action BACK_CLICK;

        #endregion

        #region Serializate fields

        [SerializeField]
        private GameObject _aboutContent;

        [SerializeField]
        private GameObject _joysticksContent;

        [SerializeField]
        private GameObject _settingsContent;

        [SerializeField]
        private Button _backButton;

        [SerializeField]
        private Button _goToJoysticksButton;
        
        [SerializeField]
        private Button _goToAboutButton;

        [SerializeField]
        private TMP_InputField _ipInputField;

        [SerializeField]
        private TMP_InputField _portInputField;

        [SerializeField]
        private TMP_InputField _delayInputField;

        [SerializeField]
        private Toggle _toggle1;
        [SerializeField]
        private Toggle _toggle2;
        [SerializeField]
        private Toggle _toggle3;
        [SerializeField]
        private Toggle _toggle4;

        [SerializeField]
        private Toggle _autoCenterToggle;

        [SerializeField]
        private TextMeshProUGUI _txtDisableInternet;

        [SerializeField]
        private LogPanelHudView _logPanelView;
    
        [SerializeField]
        private AboutPanelHudView _aboutPanelView;

        [SerializeField]
        private Joystick _leftStick;

        [SerializeField]
        private Joystick _rightStick;

        #endregion

        #region Unity methods

        /// <summary>
        /// Button listeners are wired once here and removed in OnDestroy. Settings and joysticks
        /// content both start active until SetModel shows only the panel matching the model's
        /// state.
        /// </summary>
        private void Awake() {
            _backButton.onClick.AddListener(BackButtonClick);
            _goToJoysticksButton.onClick.AddListener(JoysticksButtonClick);
            _goToAboutButton.onClick.AddListener(AboutButtonClick);
            _joysticksContent.SetActive(true);
            _settingsContent.SetActive(true);
            _aboutContent.SetActive(false);
            _logPanelView.gameObject.SetActive(false);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Every call recenters both sticks and first removes the recentering handlers, so repeated
        /// calls never stack them. The handlers are added back only when AutoCenter is set. Each
        /// content panel is active only if it matches PanelState. The input fields are overwritten
        /// with the model texts, which discards unsaved edits.
        /// </summary>
        public void SetModel(GameHudModel model) {
            _leftStick.CenterJoystick();
            _rightStick.CenterJoystick();
            _leftStick.JOYSTICK_END_DRAG -= _leftStick.JoystickDragEnd;
            _rightStick.JOYSTICK_END_DRAG -= _rightStick.JoystickDragEnd;
            if(model.AutoCenter) {
                _leftStick.JOYSTICK_END_DRAG += _leftStick.JoystickDragEnd;
                _rightStick.JOYSTICK_END_DRAG += _rightStick.JoystickDragEnd;
            }
            _joysticksContent.SetActive(model.PanelState == EGameHudState.Joysticks);
            _settingsContent.SetActive(model.PanelState == EGameHudState.Settings);
            _aboutContent.SetActive(model.PanelState == EGameHudState.About);
            _ipInputField.text = model.IPText;
            _portInputField.text = model.PortText;
            _delayInputField.text = model.DelayText;
        }

        /// <summary>
        /// The warning text is shown only while the device reports a carrier data connection, and
        /// is hidden on a local network or with no connection.
        /// </summary>
        public void UpdateInternetReachability() {
            _txtDisableInternet.gameObject.SetActive(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork);
        }

        /// <summary>
        /// Returns a fresh snapshot of the fields and toggles. The joysticks are stored as
        /// references, so their coordinates are read when the packet is built, not here.
        /// </summary>
        public UDPDataModel GetUDPModel() {
            var model = new UDPDataModel();
            model.LeftStick = _leftStick;
            model.RightStick = _rightStick;
            model.ToggleOneEnabled = _toggle1.isOn;
            model.ToggleTwoEnabled = _toggle2.isOn;
            model.ToggleThreeEnabled = _toggle3.isOn;
            model.ToggleFourEnabled = _toggle4.isOn;
            model.IP = _ipInputField.text;
            model.Port = _portInputField.text;
            model.Delay = _delayInputField.text;
            return model;
        }

        #endregion

        #region Private methods

        private void AboutButtonClick() {
            ABOUT_CLICK.SafeInvoke();
        }

        private void JoysticksButtonClick() {
            JOYSTICKS_CLICK.SafeInvoke();
        }

        private void BackButtonClick() {
            BACK_CLICK.SafeInvoke();
        }

        private void OnDestroy() {
            _backButton.onClick.RemoveAllListeners();
            _goToJoysticksButton.onClick.RemoveAllListeners();
            _goToAboutButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Empty overrides that do not call the base versions.
        /// </summary>
        protected override void OnEnable() {

        }

        protected override void OnDisable() {

        }

        #endregion
    }


}
