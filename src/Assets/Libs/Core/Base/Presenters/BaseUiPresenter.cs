using Assets.Libs.Core.Interface;
using UnityEngine;

namespace Assets.Libs.Core.Base.Presenters {
    /// <summary>
    /// A presenter of a UI panel: Create runs InitComponent, AddListener (the panel's own controls),
    /// AddEvent and OnInitialized; Dispose runs RemoveListener, RemoveEvent and PreDispose.
    /// </summary>
    public abstract class BaseUiPresenter : BasePresenter {
        public override void Create(Transform parentIn, IModel modelIn) {
            parent = parentIn;
            InitComponent();
            AddListener();
            AddEvent();
            OnInitialized();
        }

        public override void Dispose() {
            RemoveListener();
            base.Dispose();
        }

        protected abstract void AddListener();

        protected abstract void RemoveListener();
    }
}
