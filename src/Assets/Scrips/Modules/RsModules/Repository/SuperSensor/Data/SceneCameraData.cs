using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data
{
    /// <summary>
    /// The cameras of the loaded scene that panels share; the UI manager sets uiCamera.
    /// </summary>
    public class SceneCameraData
    {
        public Camera uiCamera;
    }
}
