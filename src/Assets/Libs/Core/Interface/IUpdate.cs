/*
 * Single parameterless Update method, inherited by ILevel and IManager.
 */
namespace Assets.Libs.Core.Interface {
    public interface IUpdate {
        void Update();
    }
}
