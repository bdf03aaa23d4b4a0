/*
 * Drives the main camera from mouse and keyboard input and mirrors every change onto the cameras
 * in paramSyncCameraList. Start caches the camera transform and the model parent, applies the
 * configured pose, and subscribes to the view, split-screen and rotate events, which OnDestroy
 * removes. Each frame Update skips input when the pointer is over UI or the platform is not PC. In
 * FrontView it then runs keyboard move, wheel zoom, left-drag orbit and right-drag pan, while any
 * other view only pans and scales orthographic size. Drag state is shared across these handlers,
 * and SyncAxisModel keeps an axis gizmo matching the model rotation and camera pitch.
 */
using System.Collections.Generic;
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsConfig.CameraData;
using Assets.Scrips.Modules.RsModules.Event;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scrips.Modules.RsComponents
{
    public class CameraProperty : MonoBehaviour
    {
        /// <summary>
        /// Set only through SetAxis; while it is null, SyncAxisModel returns without doing
        /// anything.
        /// </summary>
        [HideInInspector]
        private Transform _axis;

        public Camera currentCamera;

        private Transform _currentCameraTransform;

        [SerializeField]
        public bool enableScale = true;

        [SerializeField]
        public bool enableTranslate = true;

        /// <summary>
        /// Cameras that copy the main camera's pose and projection. Each one must have a parent
        /// transform, because view changes and pans write to that parent's localPosition.
        /// </summary>
        public List<Camera> paramSyncCameraList = new List<Camera>();

        private void Start()
        {
            // InitValue runs before AddEvent so that no handler can fire before
            // _currentCameraTransform and _modelParent are set.
            InitValue();
            AddEvent();
        }

        private void Update()
        {
            // Input is ignored while the pointer is over UI, so dragging or scrolling a panel does
            // not also move the scene. The drags start again from where the pointer leaves the UI,
            // so a press or release over UI leaves no stale start point.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                _isDrag = false;
                _lastPosition = Input.mousePosition;
                return;
            }

            // Keyboard and mouse control applies only on PC; on other platforms Update does
            // nothing further.
            if (!CurrentPlatform.Pc)
            {
                return;
            }

            // FrontView is the free 3D view (move, zoom, orbit, pan). Every other view is a fixed
            // projection that only pans and changes orthographic size.
            if (Singleton<ConfigGlobal>.Instance.CameraConfig.currentCameraView == CameraView.FrontView)
            {
                // All four run in the same frame, so held keys, the wheel and drags combine, and
                // each one syncs the listed cameras itself.
                Move();
                Zoom();
                Rotate();
                Drag3d();
            }
            else
            {
                // In fixed views the wheel changes orthographic size instead of moving the camera.
                Drag2d();
                UpdateScaleWithStandalone();
                return;
            }
        }

        private void OnDestroy()
        {
            RemoveEvent();
        }

        private void InitValue()
        {
            // currentCamera must be assigned before Start, or this throws.
            _currentCameraTransform = currentCamera.transform;
            // GameObject.Find returns null when nothing is named "AutomaticDrive", so the scene
            // must contain it or this throws. It is found before the first pose, which a fixed
            // view applies with the model rotation and parent offset.
            _modelParent = GameObject.Find("AutomaticDrive").transform;
            MainCameraViewChange();
            SyncAxisModel();
        }

        private void AddEvent()
        {
            EventDispatcher.AddEventListener(EventConst.MainCameraViewChange, MainCameraViewChange);
            EventDispatcher.AddEventListener<bool, bool, bool>(EventConst.OnSplitScreenSwitchChange, OnSplitScreenSwitchChange);
            EventDispatcher.AddEventListener<float>(EventConst.UpdateCameraOrthographicRotate, UpdateCameraOrthographicRotate);
        }

        /// <summary>
        /// Removal uses the same keys, method groups and generic signatures as AddEvent, so the two
        /// lists must change together.
        /// </summary>
        private void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(EventConst.MainCameraViewChange, MainCameraViewChange);
            EventDispatcher.RemoveEventListener<bool, bool, bool>(EventConst.OnSplitScreenSwitchChange, OnSplitScreenSwitchChange);
            EventDispatcher.RemoveEventListener<float>(EventConst.UpdateCameraOrthographicRotate, UpdateCameraOrthographicRotate);
        }

        private void OnSplitScreenSwitchChange(bool obj, bool needControlNavIn, bool leftRightSplitCallback = true)
        {
        }

        /// <summary>
        /// Applies the pose stored in the camera config for the current view to the main camera and
        /// every synced camera. For fixed views it then turns the model and moves the camera
        /// parents to a view offset.
        /// </summary>
        private void MainCameraViewChange()
        {
            if (currentCamera == null)
            {
                return;
            }

            var config = Singleton<ConfigGlobal>.Instance.CameraConfig;
            var cameraPose = config.cameraPoseConfig[config.currentCameraView];

            Transform t = currentCamera.transform;
            // Zeroing the parent drops any pan made through it, so each view starts from its
            // configured local pose.
            t.parent.localPosition = Vector3.zero;
            t.localPosition = cameraPose.position;
            t.localRotation = Quaternion.Euler(cameraPose.euler);
            t.localScale = cameraPose.scale;

            // A projection value of 1 selects orthographic and any other value selects
            // perspective. Only the matching size or FOV is written; the other setting keeps its
            // previous value.
            var orthographic = cameraPose.projection == 1;
            currentCamera.orthographic = orthographic;
            if (orthographic)
            {
                currentCamera.orthographicSize = cameraPose.size;
            }
            else
            {
                currentCamera.fieldOfView = cameraPose.fov;
            }

            currentCamera.nearClipPlane = cameraPose.near;
            currentCamera.farClipPlane = cameraPose.far;

            foreach (var c in paramSyncCameraList)
            {
                Transform t1 = c.transform;
                // Synced cameras get the same values, so afterwards their local poses equal the
                // main camera's.
                t1.parent.localPosition = Vector3.zero;
                t1.localPosition = cameraPose.position;
                t1.localRotation = Quaternion.Euler(cameraPose.euler);
                t1.localScale = cameraPose.scale;

                c.orthographic = orthographic;
                if (orthographic)
                {
                    c.orthographicSize = cameraPose.size;
                }
                else
                {
                    c.fieldOfView = cameraPose.fov;
                }

                c.nearClipPlane = cameraPose.near;
                c.farClipPlane = cameraPose.far;
            }

            if (_modelParent != null && config.currentCameraView == CameraView.FrontView)
            {
                // FrontView starts with the model unrotated, which clears any yaw left by orbit
                // drags or by a fixed view's turn.
                _modelParent.localRotation = Quaternion.identity;
            }

            if (_modelParent != null && config.currentCameraView != CameraView.FrontView)
            {
                // Each fixed view turns the model toward the camera and moves the camera parent,
                // and each synced camera's parent with it, to a view-specific offset. Views not
                // listed leave both unchanged.
                switch (config.currentCameraView)
                {
                    case CameraView.Top:
                        _modelParent.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                        _currentCameraTransform.parent.localPosition = new Vector3(-36f, -4.35f, 0.174999f);
                        break;
                    case CameraView.Bottom:
                        _modelParent.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                        _currentCameraTransform.parent.localPosition = new Vector3(-36f, 3.225001f, 0.4249991f);
                        break;
                    case CameraView.Left:
                        _modelParent.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                        _currentCameraTransform.parent.localPosition = new Vector3(-36f, -0.2499997f, -5.200001f);
                        break;
                    case CameraView.Right:
                        _modelParent.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                        _currentCameraTransform.parent.localPosition = new Vector3(-36f, -0.4f, 5);
                        break;
                    case CameraView.Forward:
                        _modelParent.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        _currentCameraTransform.parent.localPosition = new Vector3(-36f, -0.28f, 1.3f);
                        break;
                    case CameraView.Back:
                        _modelParent.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                        _currentCameraTransform.parent.localPosition = new Vector3(-36f, -0.4050001f, -1.875f);
                        break;
                }

                // Copied after the switch, so synced parents follow the view offset, or stay at
                // the zero set above when the view has no case.
                foreach (var c in paramSyncCameraList)
                {
                    c.transform.parent.localPosition = _currentCameraTransform.parent.localPosition;
                }
            }

            SyncAxisModel();
        }

        /// <summary>
        /// Rolls this component's transform about its own Z axis by the event's angle in degrees,
        /// only in fixed views. It then copies the camera's local rotation to the synced cameras.
        /// </summary>
        private void UpdateCameraOrthographicRotate(float rotateAngleIn)
        {
            if (currentCamera == null)
            {
                return;
            }

            var cameraView = Singleton<ConfigGlobal>.Instance.CameraConfig.currentCameraView;
            if (cameraView == CameraView.FrontView)
            {
                return;
            }

            transform.Rotate(new Vector3(0, 0, rotateAngleIn), Space.Self);
            UpdateCameraListTransform(1);
        }

        /// <summary>
        /// 改变视场角FOV
        /// </summary>
        private void UpdateFov(float scale)
        {
            // The current FOV is clamped before it is scaled, so the result can leave the range by
            // one step. In FrontView, 70 with scale 1.08 gives 75.6, and the next call clamps back
            // to 70 first. Views other than Left and FrontView are not clamped.
            float fov = currentCamera.fieldOfView;
            var config = Singleton<ConfigGlobal>.Instance.CameraConfig;
            if (config.currentCameraView == CameraView.Left)
            {
                fov = Mathf.Clamp(fov, 20, 70);
            }

            if (config.currentCameraView == CameraView.FrontView)
            {
                fov = Mathf.Clamp(fov, 33, 70);
            }

            currentCamera.fieldOfView = fov * scale;
            // Synced cameras receive the main camera's result, not their own FOV scaled.
            foreach (var c in paramSyncCameraList)
            {
                c.fieldOfView = fov * scale;
            }
        }

        /// <summary>
        /// 控制：中键拖拽，调平面平行移动
        /// </summary>
        public void UpdateLeftMoveWithStandalone()
        {
            // Only the middle mouse button pans here, and enableTranslate gates it separately.
            if (!Input.GetMouseButton(2))
            {
                return;
            }

            if (!enableTranslate)
            {
                return;
            }

            // Axis deltas are halved and negated so the view follows the drag, and Translate works
            // in the parent's own axes.
            float moveX = Input.GetAxis("Mouse X");
            float moveY = Input.GetAxis("Mouse Y");

            // Translate移动只更新相机父节点, and each synced camera's parent takes the same offset.
            _currentCameraTransform.parent.Translate(new Vector3(-moveX * 0.5f, -moveY * 0.5f, 0));
            foreach (var c in paramSyncCameraList)
            {
                c.transform.parent.localPosition = _currentCameraTransform.parent.localPosition;
            }
            UpdateCameraListTransform(0);
        }

        /// <summary>
        /// 控制：鼠标滚轮，缩放画面
        /// </summary>
        private void UpdateScaleWithStandalone()
        {
            // Wheel values within ±zoomThreshold are ignored. Past that, each frame scales the
            // size by 0.92 (size 10 becomes 9.2) or by 1.08, so a larger wheel value does not zoom
            // faster.
            if (Input.GetAxis("Mouse ScrollWheel") < -zoomThreshold)
            {
                // forward
                UpdateSize(0.92f);
            }

            if (Input.GetAxis("Mouse ScrollWheel") > zoomThreshold)
            {
                // backwards
                UpdateSize(1.08f);
            }
        }

        /// <summary>
        /// 改变视窗size，正交投影
        /// </summary>
        private void UpdateSize(float scale)
        {
            // Every camera gets the main camera's size times scale, so synced cameras are set to
            // match rather than scaled from their own size. There is no lower bound, so repeated
            // 0.92 steps keep shrinking the size.
            float size = currentCamera.orthographicSize;
            currentCamera.orthographicSize = size * scale;
            foreach (var c in paramSyncCameraList)
            {
                c.orthographicSize = size * scale;
            }
        }

        /// <summary>
        /// 拉近拉远
        /// </summary>
		private void Zoom()
        {
            // Moves a fixed step of zoomSpeed per frame past the threshold, not scaled by
            // deltaTime. Negative wheel values move against the camera's forward vector and
            // positive values move along it.
            if (Input.GetAxis("Mouse ScrollWheel") < -zoomThreshold)
            {
                // forward
                _currentCameraTransform.position -= _currentCameraTransform.forward * zoomSpeed;
                UpdateCameraListTransform(0);
            }

            if (Input.GetAxis("Mouse ScrollWheel") > zoomThreshold)
            {
                // backwards
                _currentCameraTransform.position += _currentCameraTransform.forward * zoomSpeed;
                UpdateCameraListTransform(0);
            }
        }

        /// <summary>
        /// 移动
        /// </summary>
        private void Move()
        {
            // Speed times frame time, so with moveSpeed 8 a held key moves 8 units a second in
            // this component's local axes. Opposite keys cancel, and each key syncs the cameras
            // separately.
            var velocity = Time.deltaTime * moveSpeed;
            if (Input.GetKey(KeyCode.E))
            {
                // Y+
                transform.Translate(new Vector3(0, velocity, 0));
                UpdateCameraListTransform(0);
            }

            if (Input.GetKey(KeyCode.Q))
            {
                // Y-
                transform.Translate(new Vector3(0, -velocity, 0));
                UpdateCameraListTransform(0);
            }

            if (Input.GetKey(KeyCode.W))
            {
                // Z+
                transform.Translate(new Vector3(0, 0, velocity));
                UpdateCameraListTransform(0);
            }

            if (Input.GetKey(KeyCode.S))
            {
                // Z-
                transform.Translate(new Vector3(0, 0, -velocity));
                UpdateCameraListTransform(0);
            }

            if (Input.GetKey(KeyCode.A))
            {
                // X-
                transform.Translate(new Vector3(-velocity, 0, 0));
                UpdateCameraListTransform(0);
            }

            if (Input.GetKey(KeyCode.D))
            {
                // X+
                transform.Translate(new Vector3(velocity, 0, 0));
                UpdateCameraListTransform(0);
            }
        }

        /// <summary>
        /// 绕模型轴心旋转
        /// </summary>
        private void Rotate()
        {
            // The press frame only records the start point, so the first delta is measured from
            // where the button went down.
            if (Input.GetMouseButtonDown(0))
            {
                _lastPosition = Input.mousePosition;
                return;
            }

            if (!Input.GetMouseButton(0))
            {
                return;
            }

            // dxdy is the cursor travel since the last frame, because _lastPosition is reset at
            // the end of every held frame. Its pixel length multiplies both rotations, so faster
            // drags turn further.
            Vector2 dxdy = (Vector2)Input.mousePosition - _lastPosition;
            float distanceToCenter = dxdy.magnitude;
            // limitY is true when the drag lies within 30 degrees of vertical. For example (10, 0)
            // gives 90 degrees, which blocks pitch, so sideways drags only yaw.
            float absAngle = Mathf.Abs(Vector2.Angle(dxdy.normalized, Vector2.up));
            bool limitY = absAngle < 30 || absAngle > 150;

            float moveX = Input.GetAxis("Mouse X");
            if (Mathf.Abs(moveX) > zoomThreshold)
            {
                // Y轴旋转模型父节点
                _modelParent.Rotate(_modelParent.up, -moveX * rotateSpeed * distanceToCenter, Space.Self);
                UpdateCameraListTransform(0);
                UpdateCameraListTransform(1);
            }

            float moveY = Input.GetAxis("Mouse Y");
            if (Mathf.Abs(moveY) > zoomThreshold && limitY)
            {
                //相机绕X轴旋转，绕原始模型X轴旋转
                Vector3 cachePosition = transform.position;
                // The pose before rotating is kept so that an orbit past the pitch limit can be
                // undone in full, leaving the camera at its last allowed angle.
                Quaternion cacheQuaternion = transform.rotation;

                // Orbits around the world origin about this transform's right axis, at half the
                // yaw rate.
                transform.RotateAround(Vector3.zero, transform.right, -moveY * rotateSpeed * 0.5f * distanceToCenter);
                // 上下锁定角度
                if (RotateYLimit())
                {
                    transform.position = cachePosition;
                    transform.rotation = cacheQuaternion;
                }

                UpdateCameraListTransform(0);
                UpdateCameraListTransform(1);
            }

            // Stored every held frame, even when neither axis passed zoomThreshold, so the next
            // delta covers one frame only.
            _lastPosition = Input.mousePosition;
            SyncAxisModel();
        }

        /// <summary>
        /// 鼠标右键拖动，调整画面中心
        /// </summary>
        private void Drag2d()
        {
            // The first held frame only records the start, and panning begins on the next frame.
            // _isDrag is shared with Drag3d and is cleared on release or while the pointer is over
            // UI.
            if (Input.GetMouseButton(1))
            {
                if (!_isDrag)
                {
                    _isDrag = true;
                    _lastMousePos = Input.mousePosition;
                }
                else
                {
                    var mousePos = Input.mousePosition;
                    var deltaMousePos = mousePos - _lastMousePos;
                    if (currentCamera.orthographic)
                    {
                        // Movement runs opposite to the mouse so the scene follows the cursor. In
                        // orthographic mode a 10-pixel drag at size 5 moves 10 × 0.19 × 5 × 0.01 =
                        // 0.095 units.
                        Vector3 v = _currentCameraTransform.right * -deltaMousePos.x +
                                    _currentCameraTransform.up * -deltaMousePos.y;
                        _currentCameraTransform.position += v * panSpeedOrthographic *
                                                            currentCamera.orthographicSize * 0.01f;
                    }
                    else
                    {
                        // Perspective pans scale with the camera's Z distance from the origin and
                        // with its FOV.
                        float distance = Mathf.Abs(_currentCameraTransform.position.z);
                        Vector3 v = _currentCameraTransform.right * -deltaMousePos.x +
                                    _currentCameraTransform.up * -deltaMousePos.y;
                        _currentCameraTransform.position +=
                            v * distance * panSpeed * currentCamera.fieldOfView * 0.01f;
                    }

                    _lastMousePos = mousePos;
                    UpdateCameraListTransform(0);
                }
            }

            if (Input.GetMouseButtonUp(1))
            {
                _isDrag = false;
            }
        }

        /// <summary>
        /// 鼠标位置拖动，瞬间移动
        /// </summary>
        private void Drag3d()
        {
            if (Input.GetMouseButton(1))
            {
                if (!_isDrag)
                {
                    _isDrag = true;
                    _lastMousePos = Input.mousePosition;
                }
                else
                {
                    var mousePos = Input.mousePosition;
                    var deltaMousePos = mousePos - _lastMousePos;
                    // CalcDragLength gives world units per pixel, and multiplying by dragSpeed
                    // moves the camera dragSpeed times the matching on-screen distance.
                    _currentCameraTransform.position += CalcDragLength(currentCamera, deltaMousePos) * dragSpeed;
                    _lastMousePos = mousePos;
                    UpdateCameraListTransform(0);
                }
            }

            if (Input.GetMouseButtonUp(1))
            {
                _isDrag = false;
            }
        }

        // 计算平移的距离
        private Vector3 CalcDragLength(Camera cameraIn, Vector2 mouseDelta)
        {
            // yLength is the visible height: the full orthographic height, or for perspective the
            // height at one unit from the camera.
            float yLength = -1f;
            if (cameraIn.orthographic)
            {
                yLength = 2 * cameraIn.orthographicSize;
            }
            else
            {
                yLength = 2 * Mathf.Tan(cameraIn.fieldOfView * 0.5f * Mathf.Deg2Rad);
            }

            // The x factor reduces to yLength / Screen.height, so both axes use the same units per
            // pixel. Size 5 on a 1000-pixel-high screen gives 10 / 1000 = 0.01 per pixel. Both
            // terms are negated so the content follows the cursor.
            var v = -(Screen.width * yLength / Screen.height) / Screen.width * mouseDelta.x * cameraIn.transform.right -
                    yLength / Screen.height * mouseDelta.y * cameraIn.transform.up;
            return v;
        }

        /// <summary>
        /// 0-localPosition 1-localRotation 2-localScale
        /// </summary>
        private void UpdateCameraListTransform(int type)
        {
            // 同步其他相机视角
            foreach (var item in paramSyncCameraList)
            {
                // Values are copied as local values, so a synced camera matches in world space
                // only while its parent matches. Types other than 0, 1 and 2 change nothing.
                Transform t = item.transform;
                switch (type)
                {
                    case 0:
                        t.localPosition = _currentCameraTransform.localPosition;
                        break;
                    case 1:
                        t.localRotation = _currentCameraTransform.localRotation;
                        break;
                    case 2:
                        t.localScale = _currentCameraTransform.localScale;
                        break;
                }
            }
        }

        /// <summary>
        /// Aligns the gizmo at once, since otherwise it updates only on view changes or orbit
        /// drags.
        /// </summary>
        public void SetAxis(Transform axisIn)
        {
            _axis = axisIn;
            SyncAxisModel();
        }

        private void SyncAxisModel()
        {
            if (_axis == null || _modelParent == null)
            {
                return;
            }

            // The gizmo copies the model's rotation. Its parent, which must exist, is pitched by
            // the camera's signed angle from -X around Z, the same angle RotateYLimit checks.
            _axis.localRotation = _modelParent.localRotation;
            var parent = _axis.parent;
            float angle = Vector3.SignedAngle(_currentCameraTransform.forward, new Vector3(-1, 0, 0), new Vector3(0, 0, 1));
            parent.localRotation = Quaternion.Euler(angle, 0, 0);
        }

        /// <summary>
        /// 限制上下旋转角度
        /// </summary>
        private bool RotateYLimit()
        {
            // Returns true outside ±82 degrees, and Rotate then restores the pose it cached before
            // rotating.
            float angle = Vector3.SignedAngle(_currentCameraTransform.forward, new Vector3(-1, 0, 0), new Vector3(0, 0, 1));
            if (angle < -82 || angle > 82)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// zoomSpeed is units per wheel frame, moveSpeed is units per second and rotateSpeed scales
        /// both orbit angles. zoomThreshold is also the mouse-axis dead zone in Rotate.
        /// </summary>
        public float zoomSpeed = 1f;
        public float dragSpeed = 10f;
        public float rotateSpeed = 0.5f;
        public float moveSpeed = 8f;
        public float zoomThreshold = 0.05f;
        public float panSpeed = 0.05f;
        public float panSpeedOrthographic = 0.19f;

        /// <summary>
        /// 当前相机视角下鼠标的位置
        /// </summary>
        private Vector3 _lastMousePos;

        /// <summary>
        /// 移动相机时，鼠标按下的状态
        /// </summary>
        private bool _isDrag = false;

        /// <summary>
        /// The scene object named AutomaticDrive. Yaw drags and fixed views rotate it, and the axis
        /// gizmo copies its rotation.
        /// </summary>
        private Transform _modelParent;
        /// <summary>
        /// Cursor position used for orbit deltas, refreshed on each held frame and whenever the
        /// pointer is over UI.
        /// </summary>
        private Vector2 _lastPosition;
    }
}
