using System;
using System.Collections.Generic;
using System.Linq;
using Game.Core.UI;
using Game.UI.Hud;
using Injection;

namespace Game.Managers {
    /// <summary>
    /// Shows and hides screens: makes a screen's mediator, fills its injections and shows its view
    /// from the scene. One mediator a screen at a time.
    /// </summary>
    public sealed class HudManager {
        private readonly Injector _injector;
        private readonly BaseHud[] _huds;
        private readonly Dictionary<Type, IMediator> _mediators = new Dictionary<Type, IMediator>();

        public HudManager(Injector injector, BaseHud[] huds) {
            _injector = injector;
            _huds = huds;
        }

        public void ShowAdditional<T>(params object[] args) where T : IMediator {
            HideAdditional<T>();
            var mediator = (IMediator)Activator.CreateInstance(typeof(T), args);
            _injector.Inject(mediator);
            var view = ViewOf(mediator);
            view.gameObject.SetActive(true);
            _mediators[typeof(T)] = mediator;
            mediator.Show(view);
        }

        public void HideAdditional<T>() where T : IMediator {
            if (_mediators.Remove(typeof(T), out var mediator)) {
                mediator.Hide();
                ViewOf(mediator).gameObject.SetActive(false);
            }
        }

        private BaseHud ViewOf(IMediator mediator) => _huds.First(mediator.ViewType.IsInstanceOfType);
    }
}
