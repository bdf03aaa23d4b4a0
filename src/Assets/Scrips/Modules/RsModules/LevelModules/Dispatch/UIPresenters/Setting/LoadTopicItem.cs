/*
 * Wraps one instantiated topic row: it shows the topic text, toggles a "Select" child image, and
 * on click becomes the single selected row through the static selectItem that every row shares.
 * Destroy unhooks the click listener before destroying the row's GameObject.
 */
using Assets.Scrips.GarraRen;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Setting
{
    public class LoadTopicItem
    {
        /// <summary>
        /// Shared by all rows, so at most one row is marked at a time; LoadDataPanel reads it on
        /// Start and resets it to null when rebuilding.
        /// </summary>
        public static LoadTopicItem selectItem;

        private Transform _parent;
        private Button _btnItem;
        private GameObject _selectImage;
        private TMP_Text _topicText;

        public bool select;

        private string _data;

        public void Init(Transform parentIn, string dataIn)
        {
            _parent = parentIn;
            _data = dataIn;

            _btnItem = _parent.GetComponent<Button>();
            _selectImage = _parent.Find("Select").gameObject;
            _topicText = _parent.Find("Topic").GetComponent<TMP_Text>();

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

        public void Destroy()
        {
            RemoveListener();
            Object.Destroy(_parent.gameObject);
        }

        private void InitValue()
        {
            // Every new row starts unmarked with its image hidden.
            UnSelect();
            _topicText.text = _data.ToText();
        }


        private void OnBtnItemClick()
        {
            // The previous selection is cleared first; clicking the row that is already selected
            // unselects and then reselects it, leaving it marked.
            selectItem?.UnSelect();

            selectItem = this;
            selectItem.Select();
        }

        private void Select()
        {
            select = true;
            UpdateSelect();
        }

        private void UnSelect()
        {
            select = false;
            UpdateSelect();
        }

        private void UpdateSelect()
        {
            _selectImage.SetActive(select);
        }

        public string GetSetting()
        {
            return _data.ToText();
        }
    }
}
