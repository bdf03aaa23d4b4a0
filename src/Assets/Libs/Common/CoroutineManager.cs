/*
 * Lets code that has no scene object of its own start and stop Unity coroutines through static
 * calls. The first Start call creates a GameObject marked DontDestroyOnLoad, adds this component
 * and caches it in _mBehaviour, and later calls reuse that host. Stop calls do nothing until a
 * Start call has created the host.
 */
using System.Collections;
using UnityEngine;
namespace Assets.Libs.Common
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager _mBehaviour;
        public static Coroutine StartMonoCoroutine(string methodName, object value = null)
        {
            // Unity's overloaded null check is also true once the host object has been destroyed,
            // so the next Start call builds a fresh host.
            if (_mBehaviour == null)
            {
                var go = new GameObject("CoroutineManager");
                DontDestroyOnLoad(go);
                _mBehaviour = go.AddComponent<CoroutineManager>();
            }
            // Unity finds methodName on this component, and only a coroutine started by name can
            // later be stopped by name.
            return _mBehaviour.StartCoroutine(methodName, value);
        }

        public static Coroutine StartMonoCoroutine(IEnumerator routine)
        {
            if (_mBehaviour == null)
            {
                var go = new GameObject("CoroutineManager");
                DontDestroyOnLoad(go);
                _mBehaviour = go.AddComponent<CoroutineManager>();
            }
            return _mBehaviour.StartCoroutine(routine);
        }

        public static void StopMonoCoroutine(string methodName)
        {
            if (_mBehaviour == null)
            {
                return;
            }
            _mBehaviour.StopCoroutine(methodName);
        }

        public static void StopMonoCoroutine(IEnumerator routine)
        {
            if (_mBehaviour == null)
            {
                return;
            }
            // Stopping works only with the same enumerator instance that was passed when the
            // coroutine was started.
            _mBehaviour.StopCoroutine(routine);
        }

        public static void StopAllCoroutine()
        {
            if (_mBehaviour == null)
            {
                return;
            }
            _mBehaviour.StopAllCoroutines();
        }
    }
}
