/*
 * Shows the sensor devices as one button row per UUID and lets the user choose which device is
 * open. OnDeviceStatusChange runs once on initialization and again on each device-status event. It
 * marks every row stale, updates or creates a row for each device in the repository list, destroys
 * rows that stayed stale, resizes the background, and opens the first row if none is open.
 * Clicking a row calls the panel's Select, which toggles that device and closes any other open
 * one. A row's open mark changes only when the operation returns 0. Clicks are refused with a hint
 * while the loaded record's ReaderSwitch is on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scripts.Modules.RsLanguage;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.SensorSdk;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsModules.LevelModules.SuperSensor.UIPresenters.SuperSensor
{
    
    /// <summary>
    /// Wraps one cloned row; Init must run first, because every other member uses the components it
    /// finds under the child names "Select", "Online" and "Text (TMP)".
    /// </summary>
    public class DeviceItem
    {
        private DeviceMangerPanel _deviceParent;
        
        private  Transform _parent;
        /// <summary>
        /// Latest event for this row; it stays null until UpdateValue, UpdateData or UpdateDataNew
        /// runs, and the click handler and SetOffline read it without a check.
        /// </summary>
        public SdkDeviceEvent sdkDeviceEvent;

        private Button _buttonDevice;

        private Image _selectImage;

        private Image _online;

        private TMP_Text _deviceName;

        /// <summary>
        /// Refresh flag: the panel clears it on every row before a sync, the Update methods set it,
        /// and rows still false afterwards are destroyed.
        /// </summary>
        public bool dataUpdated;
        /// <summary>
        /// 1 means open; any other value is treated as closed by every check in this document.
        /// </summary>
        public int isOpen;
        
        
        /// <summary>
        /// Subscribes the click handler here, so Destroy's RemoveListener has a matching
        /// registration to undo.
        /// </summary>
        public void Init(Transform parentIn, DeviceMangerPanel deviceParentIn)
        {
            _deviceParent = deviceParentIn;
            _parent = parentIn;
            _buttonDevice = _parent.GetComponent<Button>();
            _selectImage= _parent.Find("Select").GetComponent<Image>();
            _online = _parent.Find("Online").GetComponent<Image>();
            _deviceName = _parent.Find("Text (TMP)").GetComponent<TMP_Text>();
            dataUpdated = false;
            isOpen = 0;
            AddListener();
        }
        public void AddListener()
        {
            _buttonDevice.onClick.AddListener(OnButtonDeviceClick);
        }
        public void RemoveListener()
        {
            _buttonDevice.onClick.RemoveListener(OnButtonDeviceClick);
        }

        /// <summary>
        /// Only forwards the UUID; the panel decides whether to open or close, so the toggle rule
        /// lives in Select.
        /// </summary>
        public void OnButtonDeviceClick()
        {
            if (Singleton<SuperSensorRepository>.Instance.LoadRecordData.ReaderSwitch)
            {
                EventDispatcher.TriggerEvent(EventConst.OnShowHintChange,LanguageModel.GetCurLanguageValue(LanguageKey.CanNotOpenDeviceOnPlayingData) );
                return;
            }

            _deviceParent.Select(sdkDeviceEvent.GetUuid());
        }
        public void UpdateValue(SdkDeviceEvent dataIn)
        {
            sdkDeviceEvent = dataIn;
            // Uses the current isOpen, which Init set to 0, so a newly created row starts
            // unselected.
            _selectImage.enabled = isOpen==1 ;
            _deviceName.text = sdkDeviceEvent.GetUuid();
            _online.enabled = sdkDeviceEvent.eventType == 1;
            dataUpdated = true;
        }

        /// <summary>
        /// While the row is open and the device goes from offline to online, it sends the open
        /// command straight to SensorSdkApi and shows a hint. For example, stored eventType 0,
        /// incoming 1 and isOpen 1 give OperatorDevice(uuid, 1).
        /// </summary>
        public void UpdateData(SdkDeviceEvent dataIn)
        {
            if (isOpen==1)
            {
                string uuid = sdkDeviceEvent.GetUuid();
                if (sdkDeviceEvent.eventType == 0&&dataIn.eventType==1)
                {
                    int ret = SensorSdkApi.OperatorDevice(uuid, 1);
                    Debug.Log($"send {uuid} {1}  return :{ret}");
                    EventDispatcher.TriggerEvent(EventConst.OnShowHintChange,$"{uuid} online");
                }
            }
            // The new event is stored only after the comparison above, which needs the previous
            // eventType.
            sdkDeviceEvent = dataIn;
            _online.enabled = sdkDeviceEvent.eventType == 1;
            dataUpdated = true;
        }
        /// <summary>
        /// Same as UpdateData without the reopen step; this is the variant the panel's sync uses.
        /// </summary>
        public void UpdateDataNew(SdkDeviceEvent dataIn)
        {
          sdkDeviceEvent = dataIn;
          _online.enabled = sdkDeviceEvent.eventType == 1;
          dataUpdated = true;
        }
        /// <summary>
        /// Changes only the local flag and highlight; it sends nothing to the device, so callers do
        /// that first and call this on success.
        /// </summary>
        public void SetOpenStatus(int isOpenIn)
        {
            isOpen = isOpenIn;
            _selectImage.enabled =isOpen==1;
        }
        /// <summary>
        /// Shows the offline hint only if the row is open and was online, then writes eventType 0
        /// into the stored event object itself.
        /// </summary>
        public void SetOffline()
        {
            if (isOpen == 1)
            {
                string uuid = sdkDeviceEvent.GetUuid();
                if (sdkDeviceEvent.eventType == 1)
                {
                    EventDispatcher.TriggerEvent(EventConst.OnShowHintChange, $"{uuid} offline");
                }
            }
            sdkDeviceEvent.eventType = 0;
            _online.enabled = sdkDeviceEvent.eventType == 1;
        }
        /// <summary>
        /// The panel must also drop the dictionary entry, or later syncs would touch a destroyed
        /// row.
        /// </summary>
        public void Destroy()
        {
            RemoveListener();
            UnityEngine.Object.Destroy(_parent.gameObject);
        }
    }

    /// <summary>
    /// Keeps the device rows in step with the repository's device list and holds the open or closed
    /// choice for each device.
    /// </summary>
    public class DeviceMangerPanel : BaseUiPresenter
    {
        private Transform _deviceMangerBg;
        private Button _closeDeviceManger;
        
        private Transform _deviceParent;
        private GameObject _template;
        private GameObject _noDevice;

        /// <summary>
        /// Rows keyed by device UUID; every key matches the GetUuid of its row's event.
        /// </summary>
        private readonly Dictionary<string, DeviceItem> _deviceItemDictionary = new Dictionary<string, DeviceItem>();
        
        /// <summary>
        /// Set in OnInitialized; Select and the auto-open step go through it to operate devices.
        /// </summary>
        private DeviceData _data;
        /// <summary>
        /// Reused by Select to build one log line per call.
        /// </summary>
        private readonly StringBuilder _sbLog = new StringBuilder();
        
        
        /// <summary>
        /// The template row is hidden and only its clones are shown; NoDevice starts visible until
        /// a sync finds devices.
        /// </summary>
        protected override void InitComponent()
        {
            Transform trDeviceManger = parent.Find("TopLeft/DeviceManger");
            _deviceMangerBg = trDeviceManger.Find("Bg");
            _closeDeviceManger = trDeviceManger.Find("BtnCloseDeviceManger").GetComponent<Button>();
            _deviceParent = trDeviceManger.Find("DeviceParent");
            _template = _deviceParent.Find("ButtonDevice").gameObject;
            _template.SetActive(false);
            _noDevice = _deviceParent.Find("NoDevice").gameObject;
            _noDevice.SetActive(true);
        }

        protected override void OnInitialized()
        {
           _data= Singleton<SuperSensorRepository>.Instance.DeviceData;
           OnDeviceStatusChange();
        }

        protected override void AddListener()
        {
            _closeDeviceManger.onClick.AddListener(OnCloseDeviceMangerClick);
        }

        protected override void RemoveListener()
        {
            _closeDeviceManger.onClick.RemoveListener(OnCloseDeviceMangerClick);
       }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener(EventConst.OnDeviceStatusChange, OnDeviceStatusChange);
            EventDispatcher.AddEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);

        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(EventConst.OnDeviceStatusChange, OnDeviceStatusChange);
            EventDispatcher.RemoveEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);

        }
        /// <summary>
        /// Resizes on each show, because the row count may have changed while the panel was hidden.
        /// </summary>
        public override void Enable()
        {
            base.Enable();
            UpdateBgSize();
        }

        protected override void PreDispose()
        {}

        private void OnCloseDeviceMangerClick()
        {
            Disable();
        }

        /// <summary>
        /// The height grows by 38 per row on top of 42; for example, 3 devices give 3*38+42 = 156.
        /// With no devices it is 80 and the NoDevice label is shown.
        /// </summary>
        private void UpdateBgSize()
        {
            int height = 80;
            int deviceCount = _deviceItemDictionary.Count;
            if (deviceCount>0)
            {
                height = deviceCount * 38+42;
                _noDevice.SetActive(false);
            }
            else
            {
                _noDevice.SetActive(true);
            }
            RectTransform rect = _deviceMangerBg.transform as RectTransform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
        }

        /// <summary>
        /// Reads the list from the repository singleton each time rather than caching it, so every
        /// event sees the current devices.
        /// </summary>
        private void OnDeviceStatusChange()
        {
          var deviceList = Singleton<SuperSensorRepository>.Instance.DeviceData.GetDeviceList();
          // Every row starts stale; only rows whose UUID appears in this list are marked updated
          // below.
          foreach (var data in _deviceItemDictionary.Values)
          {
              data.dataUpdated = false;
          }

          foreach (var data in deviceList)
          {
              string deviceName = data.GetUuid();
              if (_deviceItemDictionary.ContainsKey(deviceName))
              {
                  _deviceItemDictionary[deviceName].UpdateDataNew(data);
              }
              else
              {
                  // The clone's rotation and scale are reset after SetParent, so the new row
                  // matches its parent's space.
                  Transform tr = UnityEngine.Object.Instantiate(_template.gameObject).transform;
                  tr.SetParent(_deviceParent);
                  tr.localRotation = Quaternion.identity;
                  tr.localScale = Vector3.one;
                  tr.gameObject.SetActive(true);
                  DeviceItem item = new DeviceItem();
                  item.Init(tr, this);
                  item.UpdateValue(data);
                  _deviceItemDictionary.Add(deviceName, item);
              }
          }
          
          // Keys are gathered first, because removing from a dictionary while enumerating it
          // throws.
          List<string> noRefreshName=new List<string>();
          foreach (var data in _deviceItemDictionary)
          {
              if (!data.Value.dataUpdated)
              {
                  noRefreshName.Add(data.Key);
              }
          }

          foreach (var data in noRefreshName)
          {
              if (_deviceItemDictionary.ContainsKey(data))
              {
                  _deviceItemDictionary[data].Destroy();
                  _deviceItemDictionary.Remove(data);
              }
             
          }
          UpdateBgSize();
          
          bool isNodeOpen = false;
          
          foreach (var data in _deviceItemDictionary)
          {
             if (data.Value.isOpen==1)
             {
                 isNodeOpen = true;
                 break;
             }
          }

          // If nothing is open, the first dictionary entry is opened. Dictionary enumeration order
          // is not guaranteed to be insertion order.
          if (!isNodeOpen)
          {
              if (_deviceItemDictionary.Count > 0)
              {
                  var (name, item) = _deviceItemDictionary.First();
                  int ret = _data.OperatorDevice(name, 1);
                  // A return of 0 is the only value treated as success, here and in Select.
                  if (ret==0)
                  {
                      item.SetOpenStatus(1);
                  }
                  Debug.Log($">>>>>> OnDeviceStatusChange OperatorDevice: uuid = {name},operator = {1} , return :{ret}");
              }
          }
         
        }


        /// <summary>
        /// Toggles the named device and closes every other open one. For example, with A open,
        /// clicking B sends A 0 and B 1; clicking A again sends A 0 and leaves nothing open until
        /// the next status sync opens the first row. Rows whose call fails keep their old state.
        /// </summary>
        public void Select(string name)
        {
            _sbLog.Clear();
            _sbLog.Append(">>>>>>Select device OperatorDevice :");
            foreach (var data in _deviceItemDictionary)
            {
                if (data.Key.Equals(name))
                {
                    // Flips the current state: open (1) becomes 0, anything else becomes 1.
                    int isOpen = data.Value.isOpen == 1 ? 0 : 1;
                    int ret = _data.OperatorDevice(data.Key, (byte)isOpen);
                    if (ret==0)
                    {
                        data.Value.SetOpenStatus(isOpen);
                    }
                    _sbLog.Append($"uuid = {data.Key},operator = {isOpen} , return :{ret}");
                    Debug.Log($"send {data.Key} {isOpen}  return :{ret}");
                }
                else
                {
                    if (data.Value.isOpen==1)
                    {
                        int ret = _data.OperatorDevice(data.Key,0);
                        if (ret==0)
                        {
                            data.Value.SetOpenStatus(0);
                        }
                        _sbLog.Append($"uuid = {data.Key},operator = {0} , return :{ret}");
                    }
                }
                
            }
            Debug.Log(_sbLog.ToString());
        }

        private void Clear()
        {
            foreach (var data in _deviceItemDictionary.Values)
            {
                data.Destroy();
            }
            _deviceItemDictionary.Clear();
        }
        private void OnReaderSwitchChange()
        {
            
        }
    }
}
