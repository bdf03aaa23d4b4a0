/*
 * Holds the current language and a key-to-text lookup in static fields shared by all callers. Init
 * must run first: it sets the language to Ch without raising an event, loads the LanguageData
 * asset from Resources and builds the lookup through SetLanguageData. Setting CurLanguage to a
 * different value raises SystemLanguageChange. GetCurLanguageValue then returns the ch or en text
 * of a key for the current language.
 */
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Modules.RsLanguage
{ 
    public class LanguageModel : Libs.Core.Singleton<LanguageModel>
    {
        //当前语言
        private static Language _curLanguage;
        public static Language CurLanguage
        {
            get { return _curLanguage; }
            set
            {
                if (_curLanguage.Equals(value)) return; 
                _curLanguage = value;
                EventDispatcher.TriggerEvent(EventConst.SystemLanguageChange);
            }
        }

        private static Dictionary<int, LanguageInfo> _languageDic;

        public void Init()
        {
            _curLanguage = Language.Ch;
            LanguageData languageData = Resources.Load<LanguageData>("Data/languageData");

            SetLanguageData(languageData);

            Debug.Log("Language init");
        }

        public void SetLanguageData(LanguageData languageData)
        {
            // A null asset leaves any earlier lookup in place.
            if (languageData == null)
                return;
            //初始化字典
            _languageDic = new Dictionary<int, LanguageInfo>();
            foreach (var languageInfoItem in languageData.languageInfoItems)
            {
                // Items without text are skipped, and for a repeated key the first item wins.
                if (languageInfoItem.languageInfo != null&& !_languageDic.ContainsKey(languageInfoItem.key))
                { 
                    _languageDic.Add(languageInfoItem.key, languageInfoItem.languageInfo);
                } 
            }
        }

        public static LanguageInfo GetLanguageInfo(int key)
        {
            if (!_languageDic.ContainsKey(key))
                return null;
            return _languageDic[key];
        }

        public static string GetCurLanguageValue(int key)
        {
            var languageInfo = GetLanguageInfo(key);
            // A key without text gives an empty string.
            if (languageInfo == null)
                return string.Empty;
            switch (_curLanguage)
            {
                case Language.Ch:
                    return languageInfo.ch;
                case Language.En:
                    return languageInfo.en;

            }
            // Any other language value falls back to the en text.
            return languageInfo.en;
        }
    }
}
