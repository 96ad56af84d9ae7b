using System;
using Game.UI.Hud;

namespace Game.Core.UI {
    /// <summary>
    /// What HudManager needs of a mediator, whatever its view.
    /// </summary>
    public interface IMediator {
        Type ViewType { get; }

        void Show(BaseHud view);

        void Hide();
    }

    /// <summary>
    /// Drives one screen view: Show when HudManager shows the screen, Hide before it goes.
    /// </summary>
    public abstract class Mediator<TView> : IMediator where TView : BaseHud {
        protected TView _view;

        protected abstract void Show();

        protected abstract void Hide();

        Type IMediator.ViewType => typeof(TView);

        void IMediator.Show(BaseHud view) {
            _view = (TView)view;
            Show();
        }

        void IMediator.Hide() => Hide();
    }
}
