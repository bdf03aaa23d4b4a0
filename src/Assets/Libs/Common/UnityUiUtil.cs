/*
 * Builds Unity UI objects from code. Each Add method gets a named GameObject from AddEmptyItem,
 * which is parented, layered and given a zeroed RectTransform, and then attaches one component to
 * it. AddCamera also counter-scales itself against its parent. SetDropdownValue fills a dropdown
 * from strings, and RectangleContainsMousePosition hit-tests the mouse through a cached camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace Assets.Libs.Common {
    public class UnityUiUtil {
        public static Image AddImage(Transform parentTransform, Vector3 anchoredPos, Vector2 pivot, Color color, string name = "Image") {
            var item = AddEmptyItem(parentTransform, anchoredPos, pivot, name).AddComponent<Image>();
            item.color = color;
            return item;
        }

        public static RawImage AddRawImage(Transform parentTransform, Vector3 anchoredPos, Vector2 pivot, Color color, string name = "Image") {
            var item = AddEmptyItem(parentTransform, anchoredPos, pivot, name).AddComponent<RawImage>();
            item.color = color;
            return item;
        }

        public static Dropdown AddDropdown(Transform parentTransform, Vector3 anchoredPos, Vector2 pivot, string name = "Dropdown") {
            var item = AddEmptyItem(parentTransform, anchoredPos, pivot, name).AddComponent<Dropdown>();
            return item;
        }

        public static Camera AddCamera(Transform parentTransform, Vector3 anchoredPos, Vector2 pivot, string name = "Camera") {
            var item = AddEmptyItem(parentTransform, anchoredPos, pivot, name).AddComponent<Camera>();
            // The world position is fixed at (0, 1, 90), which overrides the anchored position set
            // by AddEmptyItem.
            item.transform.position = new Vector3(0, 1.0f, 90);
            var scale = parentTransform.localScale;
            // Inverts the parent's local scale so the camera's net scale is 1; a parent scale of
            // (2, 2, 1) gives (0.5, 0.5, 1). A zero axis gives infinity.
            item.transform.localScale = new Vector3(1.0f/ scale.x, 1.0f / scale.y, 1.0f / scale.z);
            item.clearFlags = CameraClearFlags.SolidColor;
            return item;
        }

        public static GameObject AddEmptyItem(Transform parentTransform, Vector3 anchoredPos, Vector2 pivot, string name = "Empty", string layer = "UI") {
            var item = new GameObject(name) {
                transform = {parent = parentTransform},
                layer = LayerMask.NameToLayer(layer),
            };
            // Adding a RectTransform replaces the plain Transform and keeps the parent. The zero
            // sizeDelta leaves the callers to size the item themselves.
            var rectTransform = item.AddComponent<RectTransform>();
            rectTransform.anchoredPosition3D = anchoredPos;
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.localEulerAngles = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            rectTransform.pivot = pivot;
            return item;
        }

        public static void SetDropdownValue(Dropdown dropdown, string[] values) {
            var options = new System.Collections.Generic.List<Dropdown.OptionData> {};
            foreach (var value in values) {
                var item = new Dropdown.OptionData {text = value};
                options.Add(item);
            }
            // Assigning the list replaces every earlier option, so an empty array leaves the
            // dropdown with none.
            dropdown.options = options;
        }

        /// <summary>
        /// Shared by all calls and found once, by the object name "UICamera".
        /// </summary>
        private static Camera _camera;

        public static bool RectangleContainsMousePosition(RectTransform transform) {
            // Unity's overloaded null check also catches a destroyed camera, so the camera is
            // looked up again after a scene change.
            if (_camera == null) {
                // If no object has that name, Find returns null and GetComponent throws.
                _camera = GameObject.Find("UICamera").GetComponent<Camera>();
            }
            return RectTransformUtility.RectangleContainsScreenPoint(transform, Input.mousePosition, _camera);
        }
    }
}
