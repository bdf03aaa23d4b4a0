/*
 * Forces a full garbage collection at a fixed interval: Update adds each frame's delta time and,
 * once the total passes gcInterval seconds, resets it and runs collect, wait for finalizers,
 * collect.
 */
using UnityEngine;

namespace Assets.Scrips.Modules.RsCommon
{
    public class GcTimerMono : MonoBehaviour
    {
        public float gcInterval = 300f;
        private float _timeRecord;

        private void Start()
        {
        }

        private void Update()
        {
            _timeRecord += Time.deltaTime;
            if (_timeRecord > gcInterval)
            {
                _timeRecord = 0;
                GcCollect();
            }
        }

        private void GcCollect()
        {
            System.GC.Collect();
            // The second Collect reclaims objects whose finalizers have just run.
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }
    }
}
