/*
 * Base for rows of a RecyclingListView: NotifyCurrentAssignment records the owning list and the
 * row index the item shows, and subclasses may override it or Init. The RectTransform required on
 * the same object is cached in Awake, or fetched on first access if that comes before Awake.
 */
using UnityEngine;

namespace Assets.Scrips.Modules.RsComponents.RecyclingScrollView
{
    [RequireComponent(typeof(RectTransform))]
    public class RecyclingListViewItem : MonoBehaviour
    {
        private int _currentRow;
        private RectTransform _rectTransform;

        public RecyclingListView ParentList { get; private set; }

        public int CurrentRow
        {
            get { return _currentRow; }
        }

        public RectTransform RectTransform
        {
            get
            {
                // Covers access before Awake has run, such as on an object that has not been
                // activated yet.
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        public virtual void NotifyCurrentAssignment(RecyclingListView v, int row)
        {
            ParentList = v;
            _currentRow = row;
        }

        public virtual void Init()
        {
        }
    }
}
