using Assets.Libs.Core.Interface;
using UnityEngine;

namespace Assets.Libs.Core.Base.Presenters {
    /// <summary>
    /// A presenter of the view under <see cref="parent"/>. Create runs InitComponent, AddEvent and
    /// OnInitialized; Enable and Disable show or hide the view; Dispose runs RemoveEvent and
    /// PreDispose.
    /// </summary>
    public abstract class BasePresenter : IPresenter {
        /// <summary>
        /// The root of the view, handed in by Create.
        /// </summary>
        protected Transform parent;

        public bool isAlive { get; set; }

        public virtual void Create(Transform parentIn, IModel modelIn) {
            parent = parentIn;
            InitComponent();
            AddEvent();
            OnInitialized();
        }

        public virtual void Enable() {
            isAlive = true;
            parent.gameObject.SetActive(true);
        }

        public virtual void Disable() {
            isAlive = false;
            parent.gameObject.SetActive(false);
        }

        public virtual void Dispose() {
            RemoveEvent();
            PreDispose();
        }

        /// <summary>
        /// Finds the view's parts under parent.
        /// </summary>
        protected abstract void InitComponent();

        protected abstract void OnInitialized();

        protected abstract void AddEvent();

        protected abstract void RemoveEvent();

        protected abstract void PreDispose();
    }
}
