using UnityEngine;

namespace Assets.Scrips.Modules.RsComponents.RecyclingScrollView
{
    /// <summary>
    /// The list that a RecyclingListViewItem names as its ParentList.
    /// </summary>
    public class RecyclingListView : MonoBehaviour
    {
    }
}
