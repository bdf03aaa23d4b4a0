/*
 * Interface languages, with Ch as the default value zero.
 */
namespace Assets.Scripts.Modules.RsLanguage {
    public enum Language {
        Ch,
        En
    }
}
