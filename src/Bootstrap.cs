using System.Linq;
using Game.Managers;
using Game.Managers.TMI;
using Game.UI.Hud;
using Injection;
using UI.Hud;
using UI.Hud.TMI;
using UnityEngine;

namespace Game {
    /// <summary>
    /// The start: makes the injector, the HudManager with the scene's screens and, for the record
    /// list, the DataManager from the records file; then shows the first screen.
    /// </summary>
    public sealed class Bootstrap : MonoBehaviour {
        [SerializeField]
        private BaseHud[] _huds;

        [SerializeField]
        private TextAsset _records;

        private void Start() {
            var injector = new Injector();
            var hudManager = new HudManager(injector, _huds);
            injector.Bind(hudManager);
            if (_huds.OfType<GameHudView>().Any()) {
                hudManager.ShowAdditional<GameHudController>();
                return;
            }
            injector.Bind(new DataManager(_records.text));
            hudManager.ShowAdditional<MainMenuMediator>();
        }
    }
}
