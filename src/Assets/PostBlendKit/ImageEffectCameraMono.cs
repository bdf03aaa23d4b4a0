/*
 * Replaces what the attached camera renders with the contents of a render texture. Awake publishes
 * the instance through a static property and allocates a screen-sized temporary texture, which is
 * exposed as a public field. OnRenderImage copies that texture to the camera output every frame,
 * and OnDestroy returns it to the temporary pool.
 */
using UnityEngine;

//贴图特效图
namespace Assets.PostBlendKit
{
    /// <summary>
    /// 将混合贴图输出到相机画面
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]//脚本依赖于Camera组件
    public class ImageEffectCameraMono:MonoBehaviour 
    {
        public RenderTexture blendTex;

        public static ImageEffectCameraMono Instance { get; private set; }

        void Awake()
        {
            Instance = this;
            blendTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 24, UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_UNorm, 2, RenderTextureMemoryless.MSAA, VRTextureUsage.None, false);
        }

        void Start()
        {

        }

        void OnDestroy()
        {
            RenderTexture.ReleaseTemporary(blendTex);
        }

        /// <summary>
        /// 输出混合贴图
        /// </summary>
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // The camera's own rendered image in source is ignored.
            Graphics.Blit(blendTex, destination);//把2D图像render到帧渲染缓冲中
        } 

    }
}
