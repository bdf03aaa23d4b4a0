/*
 * Turns on depth rendering for the main camera and runs each frame through fogMaterial, falling
 * back to a plain copy when it is unset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scrips.Modules.RsComponents.Rendering
{
    public class ScreenSpaceFog : MonoBehaviour
    {
        public Material fogMaterial;

        void Start()
        {
            // The depth texture is set on Camera.main, not on a camera on this object.
            Camera.main.depthTextureMode = DepthTextureMode.Depth;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (fogMaterial != null)
            {
                Graphics.Blit(source, destination, fogMaterial);
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }

        /// <summary>
        /// Sets the fog color to black when t is true and to light gray (204) otherwise, only while
        /// the active scene is named HmiUser. The material itself is changed, so every user of it
        /// sees the new color.
        /// </summary>
        private void OnSwitchUserSceneStyle(bool t)
        {
            var scene = SceneManager.GetActiveScene();
            if (!scene.name.Equals("HmiUser"))
            {
                return;
            }

            Color32 c = t
                ? new Color32(000, 000, 000, 255)
                : new Color32(204, 204, 204, 255);
            if (fogMaterial != null)
            {
                fogMaterial.SetColor("_FogColor", c);
            }
        }

        private void OnDestroy()
        {
        }
    }
}
