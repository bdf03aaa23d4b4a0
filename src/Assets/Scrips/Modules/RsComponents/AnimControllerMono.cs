/*
 * Caches the first Animator found on this object or its children in Start; Play restarts that
 * Animator's "Ped" state on layer 0 from normalized time 0.
 */
using Assets.Libs.Core;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using UnityEngine;

namespace Assets.Scrips.Modules.RsComponents
{
    public class AnimControllerMono : MonoBehaviour
    {
        private Animator _animator;
        [Range(1, 50)] public float interval = 10;
        public float sideHalfLength = 600;
        public Color gridColor;


        private void Start()
        {
            _animator = this.gameObject.GetComponentInChildren<Animator>();
        }

        void Update()
        {
        }

        void Play()
        {
            _animator.Play("Ped", 0, 0);
        }

    }
}
