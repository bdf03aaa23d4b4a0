using System.Collections.Generic;
using Assets.Libs.Core.Interface;
using UnityEngine;

namespace Assets.Libs.Core.Base.Managers {
    /// <summary>
    /// Keeps a level's presenters by name. Create runs Init (where the presenters are added),
    /// AddEvent and OnInitialized; Update updates every presenter that has an Update; Dispose runs
    /// RemoveEvent and PreDispose, whose base disposes the presenters.
    /// </summary>
    public abstract class BasePresenterManager : IManager {
        private readonly Dictionary<string, IPresenter> _presenters = new Dictionary<string, IPresenter>();

        public void Create() {
            Init();
            AddEvent();
            OnInitialized();
        }

        public void Update() {
            foreach (IPresenter presenter in _presenters.Values) {
                if (presenter is IUpdate update) {
                    update.Update();
                }
            }
        }

        public void Dispose() {
            RemoveEvent();
            PreDispose();
        }

        protected virtual void Init() {
        }

        protected virtual void OnInitialized() {
        }

        protected virtual void AddEvent() {
        }

        protected virtual void RemoveEvent() {
        }

        protected virtual void PreDispose() {
            foreach (IPresenter presenter in _presenters.Values) {
                presenter.Dispose();
            }
            _presenters.Clear();
        }

        /// <summary>
        /// Creates a T on the view under parent and keeps it under presenterName.
        /// </summary>
        protected void AddPresenter<T>(string presenterName, Transform parent) where T : IPresenter, new() {
            T presenter = new T();
            presenter.Create(parent, null);
            _presenters[presenterName] = presenter;
        }

        /// <summary>
        /// Shows (alive) or hides the presenter kept under presenterName; an unknown name does nothing.
        /// </summary>
        protected void AlivePresenter(string presenterName, bool alive) {
            if (!_presenters.TryGetValue(presenterName, out IPresenter presenter)) {
                return;
            }
            if (alive) {
                presenter.Enable();
            } else {
                presenter.Disable();
            }
        }

        protected void DisableAll() {
            foreach (IPresenter presenter in _presenters.Values) {
                presenter.Disable();
            }
        }
    }
}
