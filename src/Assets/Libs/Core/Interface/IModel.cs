/*
 * Model contract: a parameterless Create, then disposal through IDisposable.
 */
using System;

namespace Assets.Libs.Core.Interface {
    public interface IModel : IDisposable {
        /// <summary>
        /// 实例化
        /// </summary>
        void Create();
    }
}
