/*
 * Keeps process-wide state, currently the level type, on a component added lazily to a root
 * GameObject that survives scene loads. SetGlobalRoot must run before Instance; until then
 * Instance returns null. Init resets the level type to None.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LevelUtils = Assets.Scrips.Modules.RsMain.Levels.LevelUtils;

namespace Assets.Scrips.Modules.RsModules.Repository.Global
{
    public class GlobalRepository : MonoBehaviour
    {
        public static GameObject globalRoot;

        private static GlobalRepository _mInstance;
        private static readonly object Lock = new object();

        /// <summary>
        /// Marks the root as DontDestroyOnLoad, so the component added to it lives across scenes.
        /// </summary>
        public static void SetGlobalRoot(GameObject rootIn)
        {
            globalRoot = rootIn;
            DontDestroyOnLoad(globalRoot);
        }
        public static GlobalRepository Instance
        {
            get
            {
                // Checked again inside the lock, so concurrent first calls add only one component.
                if (_mInstance == null)
                {
                    lock (Lock)
                    {
                        if (_mInstance == null&&globalRoot!=null)
                        {
                             _mInstance = globalRoot.AddComponent<GlobalRepository>();
                        }
                    }
                }
                return _mInstance;
            }
        }

        /// <summary>
        /// A coroutine that finishes at once; it still has to be started or enumerated for the
        /// reset to happen.
        /// </summary>
        public IEnumerator Init()
        {
            _levelType = LevelUtils.LevelType.None;
            yield break;
        }
        private LevelUtils.LevelType _levelType;

        public LevelUtils.LevelType LevelType
        {
            get
            {
                return _levelType;
            }
            // Only the setter takes the lock; the getter reads the field directly.
            set
            {
                lock (Lock)
                {
                    _levelType = value;
                }
            }
        }

    }
}
