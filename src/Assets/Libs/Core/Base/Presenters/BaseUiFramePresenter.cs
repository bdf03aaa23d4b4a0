using Assets.Libs.Core.Interface;

namespace Assets.Libs.Core.Base.Presenters {
    /// <summary>
    /// A UI panel presenter that its manager updates every frame, shown or not.
    /// </summary>
    public abstract class BaseUiFramePresenter : BaseUiPresenter, IUpdate {
        public abstract void Update();
    }
}
