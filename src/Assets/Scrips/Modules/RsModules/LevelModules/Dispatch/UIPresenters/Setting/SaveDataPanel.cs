/*
 * Lets the user pick an output folder, tick topics with a per-topic compression type and choose a
 * file format, then hands the chosen topic settings to the shared save-record data so writing can
 * start. Each time the panel is enabled, it rebuilds the topic rows by cloning a hidden template
 * row and resets the format dropdown to its first entry. The repository's SaveRecordData object is
 * fetched once and then read and written directly: the folder dialog callback sets the directory,
 * the dropdown sets the format, and Start passes the selected topics. SaveTopicItem wraps one
 * cloned row, keeps its own selection toggle and builds a TopicSettingData from its compression
 * dropdown.
 */
using System.Collections.Generic;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.GarraRen;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scripts.Modules.RsLanguage;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Data = Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Setting
{
    public class SaveDataPanel : BaseUiPresenter
    {
        /// <summary>
        /// Set while InitFileFormat rebuilds the format dropdown, so that OnFileFormatValueChange
        /// ignores any value-change callback caused by assigning options or value in code.
        /// </summary>
        private bool _isUpdateValue;
        private Button _close;
        private TMP_Text _openDirectory;
        private Button _openBrowser;
        private Transform _topicParent;//话题列表-滚动框
        private Transform _itemTemplate;
        /// <summary>
        /// Rows currently shown. Each one owns a cloned GameObject, which ClearTopicList destroys.
        /// </summary>
        private readonly List<SaveTopicItem> _saveTopicItemList = new List<SaveTopicItem>();

        private TMP_Dropdown _fileFormat;
        private Button _start;
        private Data.SaveRecordData _data;

        protected override void InitComponent()
        {
            _close = parent.Find("Close").GetComponent<Button>();
            _openDirectory = parent.Find("TopLeft/MainPanel/DirectorySelect/Image/Text (TMP)").GetComponent<TMP_Text>();
            _openBrowser = parent.Find("TopLeft/MainPanel/DirectorySelect/Image/Button").GetComponent<Button>();
            _topicParent = parent.Find("TopLeft/MainPanel/TopicSelect/Scroll View/Viewport/Content");
            _itemTemplate = parent.Find("TopLeft/MainPanel/TopicSelect/Scroll View/Viewport/Content/Item");
            // The template stays under Content but hidden, so it never shows as a row.
            // ClearTopicList destroys only the clones and leaves the template for later rebuilds.
            _itemTemplate.gameObject.SetActive(false);

            _fileFormat = parent.Find("TopLeft/MainPanel/FileFormat/Dropdown")
                .GetComponent<TMP_Dropdown>();
            _start = parent.Find("TopLeft/MainPanel/StartSave").GetComponent<Button>();
        }

        protected override void AddListener()
        {
            _close.onClick.AddListener(OnBtnCloseClick);
            _openBrowser.onClick.AddListener(OnBtnOpenBrowserClick);
            _start.onClick.AddListener(OnBtnStartClick);
            _fileFormat.onValueChanged.AddListener(OnFileFormatValueChange);
        }

        protected override void RemoveListener()
        {
            _close.onClick.RemoveListener(OnBtnCloseClick);
            _openBrowser.onClick.RemoveListener(OnBtnOpenBrowserClick);
            _start.onClick.RemoveListener(OnBtnStartClick);
            _fileFormat.onValueChanged.RemoveListener(OnFileFormatValueChange);
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener(EventConst.SystemLanguageChange, SystemLanguageChange);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(EventConst.SystemLanguageChange, SystemLanguageChange);
        }

        protected override void OnInitialized()
        {
            // Only a reference is stored, so directory and format changes go straight into the
            // repository's object and are still there the next time the panel opens.
            _data = Singleton<SuperSensorRepository>.Instance.SaveRecordData;
            SystemLanguageChange();
        }

        public override void Enable()
        {
            base.Enable();
            // Init runs on every Enable, so reopening the panel throws away earlier row selections
            // and resets the file format to the first option.
            Init();
        }

        protected override void PreDispose()
        {
        }

        private void Init()
        {
            _openDirectory.text = _data.SaveDirectory;
            InitTopicList();
            InitFileFormat();
        }

        private void ClearTopicList()
        {
            foreach (var saveTopicItem in _saveTopicItemList)
            {
                saveTopicItem.Destroy();
            }

            _saveTopicItemList.Clear();
        }

        private void InitTopicList()
        {
            // Without clearing first, each reopen would add a second set of rows next to the old
            // ones.
            ClearTopicList();

            var saveDataList = _data.GetTopicConfigDataList();
            Debug.Log(string.Format("SaveData : {0}", saveDataList.Count));
            foreach (var topicConfigData in saveDataList)
            {
                var item = GameObject.Instantiate(_itemTemplate.gameObject);
                item.SetActive(true);
                var itemTrans = item.transform;
                // After reparenting, local rotation and scale are reset so the clone lines up with
                // the content layout and keeps no leftover world-space values.
                itemTrans.SetParent(_topicParent);
                itemTrans.localRotation = Quaternion.identity;
                itemTrans.localScale = Vector3.one;

                var saveTopicItem = new SaveTopicItem();
                saveTopicItem.Init(itemTrans, topicConfigData);
                _saveTopicItemList.Add(saveTopicItem);
            }
        }

        private void InitFileFormat()
        {
            // Raised before the options and value are assigned, and lowered only after both are
            // done.
            _isUpdateValue = true;

            var format = _data.GetFileFormatList();
            // Cleared first so that an empty format list leaves FileFormat empty instead of
            // keeping an old value.
            _data.FileFormat = string.Empty;

            var optionDatas = new List<TMP_Dropdown.OptionData>();
            if (format.Count > 0)
            {
                foreach (var s in format)
                {
                    optionDatas.Add(new TMP_Dropdown.OptionData(s.ToText()));
                }
                // The default matches value = 0 below. For example, with two formats both texts
                // become options and FileFormat takes the first one.
                _data.FileFormat = format[0].ToText();
            }

            _fileFormat.options = optionDatas;
            _fileFormat.value = 0;
            _isUpdateValue = false;
        }

        private void OnBtnOpenBrowserClick()
        {
            // The dialog runs asynchronously and opens at the current SaveDirectory. Multiselect
            // is off, so OverPanel uses only the first path it receives.
            StandaloneFileBrowser.OpenFolderPanelAsync("Select Folder", _data.SaveDirectory, false, OverPanel);
        }

        private void OnBtnCloseClick()
        {
            Disable();
        }

        private void OnBtnStartClick()
        {
            // Only rows that are selected and return a setting are collected. A selected row whose
            // compression dropdown is empty returns null and is skipped.
            var list = new List<Data.TopicSettingData>();
            foreach (var saveTopicItem in _saveTopicItemList)
            {
                if (saveTopicItem.select)
                {
                    var settingData = saveTopicItem.GetSetting();
                    if (settingData != null)
                    {
                        list.Add(settingData);
                    }
                }
            }
            
            // For example, with three rows, two selected and one of those having no compression
            // options, the list holds one entry and writing starts. If nothing qualifies, a hint
            // is shown and the panel stays open.
            if (list.Count == 0)
            {
                EventDispatcher.TriggerEvent(EventConst.OnShowHintChange,
                    LanguageModel.GetCurLanguageValue(LanguageKey.PleaseSelectTopic));
                return;
            }
            _data.StartWriter(list);
            Disable();
        }

        private void OnFileFormatValueChange(int index)
        {
            if (_isUpdateValue)
            {
                return;
            }

            // Cleared first, so an index past the end of the options leaves FileFormat empty.
            _data.FileFormat = string.Empty;
            var options = _fileFormat.options;
            if (index <= options.Count - 1)
            {
                _data.FileFormat = options[index].text.ToText();
            }
        }

        /// <summary>
        /// Callback for the folder dialog. A null or empty result, an empty path or a folder that
        /// does not exist leaves SaveDirectory and the label unchanged. Exceptions are caught and
        /// logged.
        /// </summary>
        private void OverPanel(string[] paths)
        {
            try
            {
                if (paths == null || paths.Length == 0)
                {
                    Debug.Log("No folder selected");
                    return;
                }

                var folderPath = paths[0];
                if (string.IsNullOrEmpty(folderPath) || !System.IO.Directory.Exists(folderPath))
                {
                    Debug.Log("directory invalid");
                    return;
                }

                _data.SaveDirectory = folderPath;
                _openDirectory.text = _data.SaveDirectory;
            }
            catch (System.Exception ex)
            {
                Debug.Log($"ScreenRecordSettingPanel OnBrowserBtnClick Exception:{ex.Message}");
            }
        }

        /// <summary>
        /// Each label is looked up by path on every call. It runs once at initialization and again
        /// on every language-change event. Row texts and dropdown options are not relabeled.
        /// </summary>
        private void SystemLanguageChange()
        {
            parent.Find("TopLeft/MainPanel/Tip").GetComponent<TMP_Text>().text =
                LanguageModel.GetCurLanguageValue(LanguageKey.RecordedData);
            parent.Find("TopLeft/MainPanel/DirectorySelect/Tip").GetComponent<TMP_Text>().text =
                LanguageModel.GetCurLanguageValue(LanguageKey.OutputDirectory);
            parent.Find("TopLeft/MainPanel/TopicSelect/Tip").GetComponent<TMP_Text>().text =
                LanguageModel.GetCurLanguageValue(LanguageKey.RecordTopic);
            parent.Find("TopLeft/MainPanel/FileFormat/Tip").GetComponent<TMP_Text>().text =
                LanguageModel.GetCurLanguageValue(LanguageKey.FileFormat);
            parent.Find("TopLeft/MainPanel/StartSave/Text (TMP)").GetComponent<TMP_Text>().text =
                LanguageModel.GetCurLanguageValue(LanguageKey.StartRecordingData);
        }
    }

    /// <summary>
    /// Controller for one cloned topic row. Init must be called before any other member, and
    /// Destroy removes the row's GameObject.
    /// </summary>
    public class SaveTopicItem
    {
        private Transform _parent;
        private Button _btnItem;
        private GameObject _selectImage;
        private TMP_Text _topicText;
        private TMP_Text _typeText;
        private TMP_Dropdown _dropDown;
        /// <summary>
        /// Switched by clicking the row and read by OnBtnStartClick when it gathers settings.
        /// </summary>
        public bool select = false;
        private Data.TopicConfigData _data;
        
        public void Init(Transform parentIn, Data.TopicConfigData dataIn)
        {
            _parent = parentIn;
            _data = dataIn;
            // The clickable Button sits on the row root itself, and the child parts are found by
            // name under it.
            _btnItem = _parent.GetComponent<Button>();
            _selectImage = _parent.Find("Select").gameObject;
            _topicText = _parent.Find("Topic").GetComponent<TMP_Text>();
            _typeText = _parent.Find("Type").GetComponent<TMP_Text>();
            _dropDown = _parent.Find("Dropdown").GetComponent<TMP_Dropdown>();
            InitValue();
            AddListener();
        }

        private void AddListener()
        {
            _btnItem.onClick.AddListener(OnBtnItemClick);
        }

        private void RemoveListener()
        {
            _btnItem.onClick.RemoveListener(OnBtnItemClick);
        }

        /// <summary>
        /// The listener is removed before the GameObject is destroyed. After this call the item
        /// must not be used again.
        /// </summary>
        public void Destroy()
        {
            RemoveListener();
            GameObject.Destroy(_parent.gameObject);
        }

        private void InitValue()
        {
            // New rows start unselected, with the Select image hidden to match.
            select = false;
            UpdateSelect();
            _topicText.text = _data.topic.ToText();
            _typeText.text = _data.type.ToText();
            
            var optionDatas = new List<TMP_Dropdown.OptionData>();
            var list = _data.compressedTypeList;
            if (list.Count > 0)
            {
                foreach (var s in list)
                {
                    optionDatas.Add(new TMP_Dropdown.OptionData(s.ToText()));
                }
            }

            _dropDown.options = optionDatas;
            // Index 0 makes the first compressed type the default. With no options there is no
            // valid selection, and GetSetting returns null.
            _dropDown.value = 0;
        }

        private void OnBtnItemClick()
        {
            select = !select;
            UpdateSelect();
        }

        private void UpdateSelect()
        {
            _selectImage.SetActive(select);
        }

        /// <summary>
        /// The topic is copied as stored, while the compression type is taken from the selected
        /// option's text and passed through ToText.
        /// </summary>
        public Data.TopicSettingData GetSetting()
        {
            if (_dropDown.options.Count == 0)
            {
                return null;
            }
            return new Data.TopicSettingData()
            {
                topic = _data.topic,
                compressedType = _dropDown.options[_dropDown.value].text.ToText()
            };
        }
    }
}
