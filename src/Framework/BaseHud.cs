using Core;
using UnityEngine;

namespace Game.UI.Hud {
    /// <summary>
    /// Base of every screen view.
    /// </summary>
    public abstract class BaseHud : MonoBehaviour {
        protected virtual void OnEnable() {
        }

        protected virtual void OnDisable() {
        }
    }

    /// <summary>
    /// A view that draws an observable model: at once when it is set, and again on each SetChanged.
    /// A null model draws nothing.
    /// </summary>
    public abstract class BaseHudWithModel<TModel> : BaseHud where TModel : Observable {
        private TModel _model;

        public TModel Model {
            get => _model;
            set => OnApplyModel(value);
        }

        protected virtual void OnApplyModel(TModel model) {
            if (_model != null) {
                _model.CHANGED -= OnChanged;
            }
            _model = model;
            if (model != null) {
                model.CHANGED += OnChanged;
                OnModelChanged(model);
            }
        }

        protected abstract void OnModelChanged(TModel model);

        private void OnChanged() => OnModelChanged(_model);
    }
}
