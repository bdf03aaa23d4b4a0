/*
 * Level contract: named, updatable, disposable, with creation optionally marked as resuming.
 */
using System;

namespace Assets.Libs.Core.Interface {
    public interface ILevel : IDisposable, IUpdate {
        string levelName { get; set; }
        void Create(bool isResumeIn = false);
    }
}
