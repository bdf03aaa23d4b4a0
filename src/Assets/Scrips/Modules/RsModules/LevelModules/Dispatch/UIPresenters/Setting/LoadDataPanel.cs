/*
 * Lets the user pick a recording file and a main sync topic, then starts playback through the
 * LoadRecordData held by the SuperSensorRepository singleton. Each Enable calls Init, which shows
 * the stored file path and rebuilds one LoadTopicItem row per topic from the data's topic list.
 * Browsing for a file writes the new path into the data and runs Init again, so the topic rows
 * follow the current file. Start checks that a path and a topic are chosen, hands the chosen topic
 * to the data, starts its reader and hides the panel.
 */
using System;
using System.Collections.Generic;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scripts.Modules.RsLanguage;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SFB;
using IO = System.IO;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Setting
{
    public class LoadDataPanel : BaseUiPresenter
    {
        /// <summary>
        /// Holds the rows built by the last InitTopicList call; ClearTopicList destroys them before
        /// new ones are made.
        /// </summary>
        private readonly List<LoadTopicItem> _loadTopicItemList = new List<LoadTopicItem>();

        private bool _isUpdateValue;
        private Button _close;
        private TMP_Text _openDirectory;
        private Button _openBrowser;
        private Transform _topicParent;
        private Transform _itemTemplate;
        private Button _start;
        private LoadRecordData _data;

        protected override void InitComponent()
        {
            _close = parent.Find("Close").GetComponent<Button>();
            _openDirectory = parent.Find("TopLeft/MainPanel/DirectorySelect/Image/Text (TMP)").GetComponent<TMP_Text>();
            _openBrowser = parent.Find("TopLeft/MainPanel/DirectorySelect/Image/Button").GetComponent<Button>();
            _topicParent = parent.Find("TopLeft/MainPanel/TopicSelect/Scroll View/Viewport/Content");
            _itemTemplate = parent.Find("TopLeft/MainPanel/TopicSelect/Scroll View/Viewport/Content/Item");
            // The template stays hidden so it is not listed as a topic itself; copies made from it
            // also start inactive and are switched on in InitTopicList.
            _itemTemplate.gameObject.SetActive(false);
            _start = parent.Find("TopLeft/MainPanel/StartLoad").GetComponent<Button>();
        }

        protected override void AddListener()
        {
            _close.onClick.AddListener(OnBtnCloseClick);
            _openBrowser.onClick.AddListener(OnBtnOpenBrowserClick);
            _start.onClick.AddListener(OnBtnStartClick);
        }

        protected override void RemoveListener()
        {
            _close.onClick.RemoveListener(OnBtnCloseClick);
            _openBrowser.onClick.RemoveListener(OnBtnOpenBrowserClick);
            _start.onClick.RemoveListener(OnBtnStartClick);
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
            // Read once here; Init, the browse callback and OnBtnStartClick all work on this
            // cached reference.
            _data = Singleton<SuperSensorRepository>.Instance.LoadRecordData;
            SystemLanguageChange();
        }

        public override void Enable()
        {
            base.Enable();
            // Rebuilding on every Enable means a reopened panel lists the topics of whatever file
            // is stored at that moment.
            Init();
        }

        protected override void PreDispose()
        {

        }


        private void Init()
        {
            _openDirectory.text = _data.LoadFilePath;
            InitTopicList();
        }

        private void ClearTopicList()
        {
            // Cleared before the rows are destroyed so the static selection never points at a
            // destroyed row, and Start then needs a fresh choice.
            LoadTopicItem.selectItem = null;
            foreach (var item in _loadTopicItemList)
            {
                item.Destroy();
            }
            _loadTopicItemList.Clear();
        }

        private void InitTopicList()
        {
            ClearTopicList();

            var topicList = _data.GetFileTopicList();
            foreach (var topic in topicList)
            {
                // The template is inactive, so the copy is too until SetActive(true).
                var obj = GameObject.Instantiate(_itemTemplate.gameObject);
                obj.SetActive(true);

                var rectTrans = obj.transform;
                // SetParent keeps the world transform here, so local rotation and scale are reset
                // to make each copy sit in the list like the template.
                rectTrans.SetParent(_topicParent);
                rectTrans.localRotation = Quaternion.identity;
                rectTrans.localScale = Vector3.one;

                var item = new LoadTopicItem();
                item.Init(rectTrans, topic);

                _loadTopicItemList.Add(item);
            }
        }


        private void OnBtnStartClick()
        {
            // The label mirrors _data.LoadFilePath as set in Init, so an empty label means no file
            // has been chosen; a localised hint is raised instead of starting.
            if (string.IsNullOrEmpty(_openDirectory.text))
            {
                EventDispatcher.TriggerEvent(EventConst.OnShowHintChange, LanguageModel.GetCurLanguageValue(LanguageKey.PleaseSelectFilePath));
                return;
            }

            if (LoadTopicItem.selectItem == null)
            {
                EventDispatcher.TriggerEvent(EventConst.OnShowHintChange, LanguageModel.GetCurLanguageValue(LanguageKey.PleaseSelectMainControlTopic));
                return;
            }

            // Data is changed only after both checks pass: topic assigned, reader started, then
            // the panel hides.
            _data.MainSyncTopic = LoadTopicItem.selectItem.GetSetting();
            _data.StartReader();

            Disable();
        }

        private void OnBtnOpenBrowserClick()
        {
            ExtensionFilter[] extensionList = new[]
            {
                new ExtensionFilter("record Files", "bag", "db3"),
            };

            // Multiselect is off and the filter allows bag and db3 files; the browser opens at the
            // data's LoadDirectory and reports through the callback.
            StandaloneFileBrowser.OpenFilePanelAsync("Select File", _data.LoadDirectory, extensionList, false, (paths) =>
            {
                // A cancelled dialog gives null or an empty array; both only log and leave the
                // stored path as it was.
                if (paths == null || paths.Length == 0)
                {
                    Debug.Log("No File selected");
                    return;
                }

                try
                {
                    var path = paths[0];
                    Debug.Log($"File Path Select : {path}");

                    // A path that does not exist on disk is rejected before it can replace
                    // LoadFilePath.
                    if (string.IsNullOrEmpty(path) || !IO.File.Exists(path))
                    {
                        Debug.Log($"File Path invalid");
                        return;
                    }

                    _data.LoadFilePath = path;

                    // Refreshes the path label and rebuilds the topic rows for the new file.
                    Init();
                }
                catch (Exception e)
                {
                    Debug.Log($"ImportTemplate : {e.Message}");
                }
            });
        }

        private void OnBtnCloseClick()
        {
            Disable();
        }

        private void SystemLanguageChange()
        {
            // Runs at init and again on each language change event; the four labels are looked up
            // by path each time rather than cached.
            parent.Find("TopLeft/MainPanel/Tip").GetComponent<TMP_Text>().text = LanguageModel.GetCurLanguageValue(LanguageKey.PlayData);
            parent.Find("TopLeft/MainPanel/DirectorySelect/Tip").GetComponent<TMP_Text>().text = LanguageModel.GetCurLanguageValue(LanguageKey.OpenDirectory);
            parent.Find("TopLeft/MainPanel/TopicSelect/Tip").GetComponent<TMP_Text>().text = LanguageModel.GetCurLanguageValue(LanguageKey.SelectTheMainFrameControlTopic);
            parent.Find("TopLeft/MainPanel/StartLoad/Text (TMP)").GetComponent<TMP_Text>().text = LanguageModel.GetCurLanguageValue(LanguageKey.StartPlayingData);
        }
    }
}
