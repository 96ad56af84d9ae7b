/*
 * Turns the HUD into a UDP transmitter. In the settings panel the IP, port and delay are loaded
 * from PlayerPrefs and validated. On the joysticks panel a coroutine on the view snapshots both
 * sticks and four toggles every delay milliseconds, formats a comma-separated text packet, and
 * sends it to the entered address and as a broadcast on the same port. Separately, a UDP client on
 * a fixed port feeds each received datagram, after clean-up, into the log panel. Show creates both
 * sockets and the view subscriptions, and Hide disposes and removes them.
 */
using System;
using UnityEngine;
using Game.Core;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine.UI;

namespace UI.Hud {
    public sealed class GameHudController : Game.Core.UI.Mediator<GameHudView> {
        #region Const

        private const string kStandWithURL = "https://standwithukraine.live/";
        
        private const string kSupportURL = "https://bank.gov.ua/en/about/support-the-armed-forces/";

        /// <summary>
        /// Local port of the receiving client, also printed in the status line.
        /// </summary>
        private const int kListenPort = 5678;

        /// <summary>
        /// {0} takes the listen port and {1} the latest datagram text, or an empty string right
        /// after the joysticks panel opens.
        /// </summary>
        private const string kStatusStringPattern = "Status string (data from port {0})\n {1}";

        /// <summary>
        /// PlayerPrefs keys for the saved connection settings; only kIP is checked to decide
        /// whether the defaults must be written.
        /// </summary>
        private const string kIP = "ipKeyPlayerPrefs";
        private const string kPort = "portKeyPlayerPrefs";
        private const string kDelay = "delayKeyPlayerPrefs";

        #endregion

        #region Private fields

        /// <summary>
        /// Send-only socket created in Show; both send methods switch broadcast on before each
        /// broadcast send.
        /// </summary>
        private Socket _socket;
        
        private GameHudModel _gameHudModel;

        /// <summary>
        /// Handle of SendDataRepeater, set when the joysticks panel opens and used by
        /// OnBackButtonClick to stop sending.
        /// </summary>
        private Coroutine _coroutine;

        /// <summary>
        /// Packet counter shared by SendData and SendStandartData, kept in 1..9999 and printed as
        /// four digits.
        /// </summary>
        private int _id = 1;

        /// <summary>
        /// Reused for every received datagram; StartListen clears it before each receive.
        /// </summary>
        private StringBuilder _stringBuilder;

        /// <summary>
        /// Listening client bound to kListenPort and read by StartListen.
        /// </summary>
        private UdpClient _server;

        #endregion

        #region Construction

        public GameHudController() {
            _stringBuilder = new StringBuilder();
        }

        #endregion

        #region AbstractMediator

        protected override void Show() {
            // Created each time the screen is shown and disposed in Hide.
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // Every handler added here is removed individually in Hide, so each Show/Hide pair
            // leaves the view's events as they were.
            _view.AboutPanelView.TEXT_LINK_CLICK += OnTextLinkClick;
            _view.AboutPanelView.ABOUT_BACK_CLICK += OnAboutBackButtonClick;

            _view.ABOUT_CLICK += OnAboutButtonClick;
            _view.JOYSTICKS_CLICK += OnGoToJoysticksButtonClick;
            _view.BACK_CLICK += OnBackButtonClick;
            // The model is built from saved prefs before SetModel, which copies its texts into the
            // input fields and opens the settings panel.
            _gameHudModel = CreateModel();
            _view.SetModel(_gameHudModel);

            // The log panel stays hidden until the joysticks panel opens.
            _view.LogPanelView.gameObject.SetActive(false);
            _view.LogPanelView.CLICK_EXPANDE += OnClickExpande;
            _view.LogPanelView.CLICK_CLOSE += OnClickClose;
            // Binding throws if another socket already holds kListenPort; disposing _server in
            // Hide frees the port for the next Show.
            _server = new UdpClient(kListenPort);

            // Not awaited, so Show returns at the first receive and the loop continues on its own.
            StartListen();
        }

        private void OnAboutButtonClick() {
            _gameHudModel.PanelState = EGameHudState.About;
            _view.SetModel(_gameHudModel);
        }

        private void OnAboutBackButtonClick() {
            _gameHudModel.PanelState = EGameHudState.Settings;
            _view.SetModel(_gameHudModel);
        }

        private void OnClickClose() {
            _view.LogPanelView.Hide();
        }

        private void OnClickExpande() {
            _view.LogPanelView.Expande();
        }

        /// <summary>
        /// Each pass waits for one datagram, so every log entry holds one datagram's bytes decoded
        /// as ASCII.
        /// </summary>
        private async void StartListen() {
            while (true) {
                _stringBuilder.Clear();
                UdpReceiveResult result = await _server.ReceiveAsync();
                _stringBuilder.Append(Encoding.ASCII.GetString(result.Buffer));
                LogReceivedData();
            }
        }


        /// <summary>
        /// Cleans the datagram text before display. Control characters 2 to 19, except line feed
        /// (10), become '.', so carriage returns show as '.' too. NUL bytes become line breaks, and
        /// the two-character sequence backslash-n also becomes a line break. Character 1 and
        /// characters 20 and above pass through unchanged. Example: 'A', 0x07, 'B', 0x00 shows as
        /// "A.B" followed by a line break. The status line shows only this datagram, while the log
        /// keeps appending.
        /// </summary>
        private void LogReceivedData() {
            for (int i = 2; i < 20; i++) {
                if(i==10) {
            
                    continue;
                }
                _stringBuilder.Replace((char)i, '.');
            }
            _stringBuilder.Replace('\0', '\n');
            _stringBuilder.Replace("\\n", "\n");
            _view.LogPanelView.PrintStatus(string.Format(kStatusStringPattern, kListenPort, _stringBuilder));
            _view.LogPanelView.PrintLog(_stringBuilder.ToString());
        }   


        /// <summary>
        /// Writes the three defaults only when kIP is missing, then copies the saved strings into a
        /// model that starts on the settings panel.
        /// </summary>
        private GameHudModel CreateModel()
        {
            var model = new GameHudModel();
            if(!PlayerPrefs.HasKey(kIP)) {
                PlayerPrefs.SetString(kIP, "192.168.4.1");
                PlayerPrefs.SetString(kPort, "1234");
                PlayerPrefs.SetString(kDelay, "100");
            }
            model.IPText = PlayerPrefs.GetString(kIP);
            model.PortText = PlayerPrefs.GetString(kPort);
            model.DelayText = PlayerPrefs.GetString(kDelay);
            
            model.PanelState = EGameHudState.Settings;
            return model;
        }

        /// <summary>
        /// Stopping the coroutine first means no live packet follows the neutral one sent next.
        /// SetModel afterwards recenters both sticks and shows the settings panel. The neutral
        /// packet goes to the address still in the input fields.
        /// </summary>
        private void OnBackButtonClick() {
            _view.StopCoroutine(_coroutine);
            _gameHudModel.PanelState =  EGameHudState.Settings;
            SendStandartData(_view.GetUDPModel());
            _view.SetModel(_gameHudModel);
            _view.LogPanelView.gameObject.SetActive(false);
        }

        private void OnGoToJoysticksButtonClick() {
            var model = _view.GetUDPModel();
            // Values the send loop cannot parse keep the settings panel open and are not saved.
            if (!IPAddress.TryParse(model.IP, out _) || !ushort.TryParse(model.Port, out _) || !int.TryParse(model.Delay, out _))
                return;
            // Valid values are saved and stored in the model before the coroutine starts, because
            // SendDataRepeater's SetModel writes the model texts back into the input fields.
            PlayerPrefs.SetString(kIP, model.IP);
            PlayerPrefs.SetString(kPort, model.Port);
            PlayerPrefs.SetString(kDelay, model.Delay);
            _gameHudModel.IPText = model.IP;
            _gameHudModel.PortText = model.Port;
            _gameHudModel.DelayText = model.Delay;
            _gameHudModel.PanelState = EGameHudState.Joysticks;
            // Captured here so that SetModel decides whether the sticks spring back when released.
            _gameHudModel.AutoCenter = _view.AutoCenter;
            _coroutine = _view.StartCoroutine(SendDataRepeater());
            // The log is cleared and the status reset each time the joysticks panel opens.
            _view.LogPanelView.ClearLogs();
            _view.LogPanelView.PrintStatus(string.Format(kStatusStringPattern, kListenPort, string.Empty));
            _view.LogPanelView.gameObject.SetActive(true);
        }

        /// <summary>
        /// Runs on the view's coroutines. It first switches the view to the joysticks panel. Each
        /// pass then takes a new snapshot, so current stick positions and toggles are sent, and the
        /// IP and port are reparsed from the input fields.
        /// </summary>
        private System.Collections.IEnumerator SendDataRepeater() {
            _view.SetModel(_gameHudModel);
            var UDPModel = _view.GetUDPModel();
            // Delay is in milliseconds and read once per session. Example: "100" waits 0.1 s.
            float delay = int.Parse(UDPModel.Delay);
            while (true) {
                UDPModel = _view.GetUDPModel();
                SendData(UDPModel);
                // The carrier-data warning is refreshed at the send rate.
                _view.UpdateInternetReachability();
                yield return new WaitForSeconds(delay/1000f);
            }
        }

        /// <summary>
        /// Builds the live packet. The id is zero-padded to four digits and wraps after 9999: _id 7
        /// gives "0007", and _id 10000 is reset to 1 and gives "0001". Stick values are 1000..2000
        /// from Joystick, and toggles send 2000 when on and 1000 when off. Example:
        /// "$RC,0042,1500,1750,1500,1500,2000,1000,1000,1000,$".
        /// </summary>
        private void SendData(UDPDataModel UDPModel) {
            string id = "";
            if(_id > 9999)
                _id = 1;
                
            if(_id < 10) 
                id = "000" + _id.ToString();
            else if(_id < 100)
                id = "00" + _id.ToString();
            else if(_id < 1000 )
                id = "0" + _id.ToString();
            else 
                id = _id.ToString();
            string str =
                "$RC," + id + ","
                + string.Format("{0}", UDPModel.LeftStick.GetCurrentNormalizedCoordinateX()) 
                + string.Format(",{0}", UDPModel.LeftStick.GetCurrentNormalizedCoordinateY()) 
                + string.Format(",{0}", UDPModel.RightStick.GetCurrentNormalizedCoordinateX()) 
                + string.Format(",{0},", UDPModel.RightStick.GetCurrentNormalizedCoordinateY()) 
                + (UDPModel.ToggleOneEnabled ? "2000," : "1000,") 
                + (UDPModel.ToggleTwoEnabled ? "2000," : "1000,") 
                + (UDPModel.ToggleThreeEnabled ? "2000," : "1000,")
                + (UDPModel.ToggleFourEnabled ? "2000" : "1000")  
                + ",$";

            // Parsing sits outside the try blocks and depends on the validation in
            // OnGoToJoysticksButtonClick.
            var ServerIp = IPAddress.Parse(UDPModel.IP);
            byte[] sendBuffer = Encoding.ASCII.GetBytes(str);
            IPEndPoint ipEnd = new IPEndPoint(ServerIp, Int32.Parse(UDPModel.Port));
            IPEndPoint ipEnd2 = new IPEndPoint(IPAddress.Broadcast, ipEnd.Port);  /* Used to send data as broadcast */
            // Unicast and broadcast each have their own try, so a failed send is logged and the
            // other send is still attempted; _id advances either way.
            try {
                _socket.SendTo(sendBuffer, ipEnd);
            }
            catch (Exception e) {
                Game.Log.Exception(e);
            }
        
            try {
                _socket.EnableBroadcast = true;
                _socket.SendTo(sendBuffer, ipEnd2);
            }
            catch (Exception ee) {
                Game.Log.Exception(ee);
            }
            _id++;
        }

        /// <summary>
        /// Uses the same framing and counter as SendData but with fixed values: both sticks at
        /// their centre value 1500 and all four toggles off at 1000. Example:
        /// "$RC,0043,1500,1500,1500,1500,1000,1000,1000,1000,$".
        /// </summary>
        private void SendStandartData(UDPDataModel UDPModel) {
            string id = "";
            if(_id > 9999)
                _id = 1;
                
            if(_id < 10) 
                id = "000" + _id.ToString();
            else if(_id < 100)
                id = "00" + _id.ToString();
            else if(_id < 1000 )
                id = "0" + _id.ToString();
            else 
                id = _id.ToString();
            string str =
                "$RC," + id + "," + 1500 + "," +1500+ "," +1500 + "," +1500 
                + ",1000,1000,1000,1000" 
                + ",$";

            var ServerIp = IPAddress.Parse(UDPModel.IP);
            byte[] sendBuffer = Encoding.ASCII.GetBytes(str);
            IPEndPoint ipEnd = new IPEndPoint(ServerIp, Int32.Parse(UDPModel.Port));
            IPEndPoint ipEnd2 = new IPEndPoint(IPAddress.Broadcast, ipEnd.Port);  /* Used to send data as broadcast */
            try {
                _socket.SendTo(sendBuffer, ipEnd);
            }
            catch (Exception e) {
                Game.Log.Exception(e);
            }
        
            try {
                _socket.EnableBroadcast = true;
                _socket.SendTo(sendBuffer, ipEnd2);
            }
            catch (Exception ee) {
                Game.Log.Exception(ee);
            }
            _id++;
        }

        /// <summary>
        /// Both sockets are disposed; disposing the listener also ends the StartListen loop.
        /// </summary>
        protected override void Hide() {
            _socket.Dispose();
            _server.Dispose();
            // These removals mirror the subscriptions in Show, so a later Show adds no duplicate
            // handlers.
            _view.LogPanelView.CLICK_CLOSE -= OnClickClose;
            _view.LogPanelView.CLICK_EXPANDE -= OnClickExpande;
            _view.AboutPanelView.TEXT_LINK_CLICK -= OnTextLinkClick;
            _view.AboutPanelView.ABOUT_BACK_CLICK -= OnAboutBackButtonClick;
            _view.ABOUT_CLICK -= OnAboutButtonClick;
            _view.JOYSTICKS_CLICK -= OnGoToJoysticksButtonClick;
            _view.BACK_CLICK -= OnBackButtonClick;
        }

        /// <summary>
        /// Only the two listed link ids open a page; any other id is ignored.
        /// </summary>
        private void OnTextLinkClick(string id) {
            switch (id) {
                case "stand-with-ua":
                    Application.OpenURL(kStandWithURL);
                    break;
                case "support-ua":
                    Application.OpenURL(kSupportURL);
                    break;
            }
        }

        #endregion
    }
}
