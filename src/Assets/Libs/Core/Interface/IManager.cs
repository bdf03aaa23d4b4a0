/*
 * Manager contract: a parameterless Create, plus Update and Dispose.
 */
using System;

namespace Assets.Libs.Core.Interface {
    public interface IManager : IDisposable, IUpdate {
        void Create();
    }
}
