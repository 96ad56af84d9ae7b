/*
 * Two plain data holders: UDPDataModel is a snapshot of the view's inputs taken for each send, and
 * GameHudModel is the state the controller pushes into the view through SetModel.
 */
namespace UI.Hud {

    public class UDPDataModel {
        public Joystick LeftStick;
        public Joystick RightStick;
        public string IP;
        public string Port;
        public string Delay;
        public bool ToggleOneEnabled;
        public bool ToggleTwoEnabled;
        public bool ToggleThreeEnabled;
        public bool ToggleFourEnabled;
    }

    public class GameHudModel {
        public string IPText;
        public string PortText;
        public string DelayText;
        public EGameHudState PanelState;
        public bool AutoCenter;
    }
}
