/*
 * Holds a list of UnityTimerItem timers and ticks each one from its own Update, which the caller
 * must drive every frame. Nothing ticks until Init sets the running flag, and Destroy both clears
 * the list and stops ticking. Timers are added either from an interval and an action or as
 * prebuilt items, and only prebuilt items can be removed.
 */
using System;
using System.Collections.Generic;
using Assets.Libs.Core;

namespace Assets.Scrips.Modules.RsCommon.UnityTimer
{
    public class UnityTimerManager : Singleton<UnityTimerManager>
    {
        private readonly List<UnityTimerItem> _unityTimerItemList = new List<UnityTimerItem>();
        private bool _isRunning;

        public void Init()
        {
            _isRunning = true;
        }

        public void Update()
        {
            if (!_isRunning)
            {
                return;
            }

            if (_unityTimerItemList.Count == 0)
            {
                return;
            }

            // Timer actions must not add or remove timers here, since changing the list during
            // this foreach throws InvalidOperationException.
            foreach (var item in _unityTimerItemList)
            {
                item?.Update();
            }
        }

        public void Destroy()
        {
            _isRunning = false;
            _unityTimerItemList.Clear();
        }

        /// <summary>
        /// The created item is not returned, so it cannot be passed to RemoveUnityTimerItem; only
        /// Destroy drops it.
        /// </summary>
        public void AddUnityTimerItem(float timeIntervalIn, Action actionIn)
        {
            var unityTimerItem = new UnityTimerItem();
            unityTimerItem.Init(timeIntervalIn, actionIn);
            _unityTimerItemList.Add(unityTimerItem);
        }

        public void AddUnityTimerItem(UnityTimerItem unityTimerItemIn)
        {
            if (unityTimerItemIn == null)
            {
                return;
            }

            _unityTimerItemList.Add(unityTimerItemIn);
        }

        public void RemoveUnityTimerItem(UnityTimerItem unityTimerItemIn)
        {
            if (unityTimerItemIn == null)
            {
                return;
            }

            if (_unityTimerItemList.Contains(unityTimerItemIn))
            {
                _unityTimerItemList.Remove(unityTimerItemIn);
            }
        }
    }
}
