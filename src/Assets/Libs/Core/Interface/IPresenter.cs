using System;
using UnityEngine;

namespace Assets.Libs.Core.Interface {
    /// <summary>
    /// A presenter attached under a parent Transform and bound to an IModel. Callers can set
    /// isAlive as well as read it.
    /// </summary>
    public interface IPresenter : IDisposable {
        /// <summary>
        /// 是否存活
        /// </summary>
        bool isAlive { get; set; }

        /// <summary>
        /// 实例化
        /// </summary>
        void Create(Transform parentIn, IModel modelIn);

        /// <summary>
        /// 激活view
        /// </summary>
        void Enable();

        /// <summary>
        /// 确保view不存在
        /// </summary>
        void Disable();
    }
}
