/*
 * A serializable asset that holds the texts as a list of items. Each item pairs an integer key
 * with a text pair in the fields ch and en, and LanguageModel loads the list into a lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Modules.RsLanguage
{ 
    [System.Serializable]
    public class LanguageData : ScriptableObject
    {
        [SerializeField]
        public List<LanguageInfoItem> languageInfoItems;
    }

    [System.Serializable]
    public class LanguageInfoItem
    {
        [SerializeField]
        public int key;

        [SerializeField]
        public LanguageInfo languageInfo;
    }

    [System.Serializable]
    public class LanguageInfo
    {
        public string ch;
        public string en;
    }
}
