using System;

namespace Assets.Libs.Core {
    /// <summary>
    /// The one shared instance of T (<c>class X : Singleton&lt;X&gt;</c>), made on first use of
    /// Instance; safe when first used from several threads at once.
    /// </summary>
    public class Singleton<T> where T : class, new() {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance => _instance.Value;
    }
}
