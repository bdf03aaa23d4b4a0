/*
 * Callback type that receives a drag movement as a two-dimensional delta.
 */
using UnityEngine;

namespace Assets.Scrips.Modules.RsComponents {
    public delegate void ActionDrag(Vector2 delta);
}
