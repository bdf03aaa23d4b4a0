/*
 * Repeating timer: Update adds each frame's delta time and, once the total reaches the interval
 * set by Init, resets it to zero and runs the action, so leftover time is dropped and an interval
 * of 0 fires every frame.
 */
using System;
using UnityEngine;

namespace Assets.Scrips.Modules.RsCommon.UnityTimer
{
    public class UnityTimerItem
    {
        private float _timeRecord;
        private float _timeInterval;

        private Action _action;

        public void Init(float timeIntervalIn, Action actionIn)
        {
            _timeInterval = timeIntervalIn;
            _action = actionIn;
            _timeRecord = 0;
        }

        public void Update()
        {
            _timeRecord += Time.deltaTime;
            if (_timeRecord < _timeInterval)
            {
                return;
            }

            _timeRecord = 0;
            _action?.Invoke();
        }
    }
}
