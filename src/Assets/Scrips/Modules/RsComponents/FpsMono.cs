/*
 * Shows a frame rate and an SDK version in a text field about once per second. Update counts
 * frames and sums frame time scaled by Time.timeScale. When the unscaled one-second interval runs
 * out, it divides frames by that scaled time, writes the text and resets the counters. Nothing is
 * counted on WebPlayer.
 */
using System.Text;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.SensorSdk;
using TMPro;
using UnityEngine;
using Assets.Libs.Core;
using Assets.Libs.Common;

namespace Assets.Scrips.Modules.RsComponents
{
    public class FpsMono : MonoBehaviour
    {
        public TMP_Text textPerformanceStatus;

        private VersionData _versionData;
        private readonly float _updateInterval = 1f;
        private float _timeRecorder;
        private int _frames;
        private float _timeLeft;
        private float _fps;
        private readonly StringBuilder _sb = new StringBuilder();

        // Start is called before the first frame update
        void Start()
        {
            // Fetched once, and it must be non-null by the first status update.
            _versionData = Singleton<SuperSensorRepository>.Instance.VersionData;
            if (textPerformanceStatus != null)
            {
                textPerformanceStatus.text = string.Empty;
            }

            _timeLeft = _updateInterval;
            _fps = 0f;
        }

        // Update is called once per frame
        void Update()
        {
            if (CurrentPlatform.WebPlayer)
            {
                return;
            }

            _timeLeft -= Time.deltaTime;
            // Scaled time: 60 frames in one second at timeScale 0.5 sum to 0.5 s, so the shown
            // rate is 120.
            _timeRecorder += Time.timeScale * Time.deltaTime;
            _frames++;

            if (_timeLeft <= 0f)
            {
                // Reset to the full interval rather than carrying over, so the last frame's
                // overshoot is dropped.
                _timeLeft = _updateInterval;
                CalculateFps();
                UpdateStatus();
                _timeRecorder = 0f;
                _frames = 0;
            }
        }

        private void CalculateFps()
        {
            _fps = _frames / _timeRecorder;
        }

        private void UpdateStatus()
        {
            if (textPerformanceStatus == null)
            {
                return;
            }

            _sb.Clear();
            _sb.Append(_fps.ToString("F0"));
            _sb.Append("hz  ");

            // The version part is left out when it is null or empty, leaving only the rate
            // followed by "hz".
            if (!string.IsNullOrEmpty(_versionData.GetSdkVersion()))
            {
                _sb.Append("v");
                _sb.Append(_versionData.GetSdkVersion());
            }

            textPerformanceStatus.text = _sb.ToString();
        }
    }
}
