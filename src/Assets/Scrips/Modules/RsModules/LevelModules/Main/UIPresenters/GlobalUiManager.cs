/*
 * Manages the global UI presenters, which persist across scene loads. Init locates the Global root
 * and its GlobalView child and marks the root DontDestroyOnLoad. OnInitialized hides every
 * presenter, and OnShowGlobalPanel events carrying a name and a flag are routed to AlivePresenter.
 */
using Assets.Libs.Common;
using Assets.Libs.Core.Base.Managers;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Main.UIPresenters
{
    public class GlobalUiManager : BasePresenterManager
    {
        private Transform _parent;

        protected override void Init()
        {
            base.Init();
            // GameObject.Find sees only active objects, so an active root named Global must exist
            // or this line throws.
            Transform parentGo = GameObject.Find("Global").transform;
            _parent = parentGo.Find("GlobalView");
            if (_parent == null)
            {
                Debug.LogError("GlobalUiManager init parent is null ... ");
                // Without GlobalView, the root is not kept alive across scene loads.
                return;
            }
            Object.DontDestroyOnLoad(parentGo.gameObject);
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            DisableAll();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            EventDispatcher.AddEventListener<string, bool>(EventConstGlobal.OnShowGlobalPanel, AlivePresenter);
        }

        protected override void RemoveEvent()
        {
            base.RemoveEvent();
            EventDispatcher.RemoveEventListener<string, bool>(EventConstGlobal.OnShowGlobalPanel, AlivePresenter);
        }

        protected override void PreDispose()
        {
            base.PreDispose();
        }
    }
}
