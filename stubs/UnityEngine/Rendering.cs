// Stand-in for Unity's engine (UnityEngine, UnityEngine.Rendering), written for this project; it is not Unity's code.
// Rendering without a renderer: textures keep their pixels, materials their values, meshes their data;
// cameras project points; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering {
    public enum IndexFormat {
        UInt16 = 0,
        UInt32 = 1
    }
}

namespace UnityEngine.Experimental.Rendering {
    public enum GraphicsFormat {
        None = 0,
        R8G8B8A8_UNorm = 8
    }
}

namespace UnityEngine {
    public enum TextureFormat {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum FilterMode {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    [Flags]
    public enum RenderTextureMemoryless {
        None = 0,
        Color = 1,
        Depth = 2,
        MSAA = 4
    }

    public enum VRTextureUsage {
        None = 0,
        OneEye = 1,
        TwoEyes = 2
    }

    public class Texture : Object {
        public int width { get; protected set; }

        public int height { get; protected set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    /// <summary>A texture whose pixels are kept in its format's raw bytes (RGB24: r, g, b; RGBA32: r, g, b, a; Alpha8: a).</summary>
    public sealed class Texture2D : Texture {
        private readonly byte[] _data;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
            this.width = width;
            this.height = height;
            format = textureFormat;
            _data = new byte[Math.Max(0, width * height * Stride)];
        }

        public TextureFormat format { get; }

        private int Stride => format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGBA32 ? 4 : 3;

        public void LoadRawTextureData(byte[] data) {
            if (data == null || data.Length < _data.Length) {
                throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            }
            Buffer.BlockCopy(data, 0, _data, 0, _data.Length);
        }

        private int Coord(int v, int size) {
            if (size <= 0) {
                return 0;
            }
            return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(v, 0, size - 1) : ((v % size) + size) % size;
        }

        public Color GetPixel(int x, int y) {
            if (width == 0 || height == 0) {
                return Color.clear;
            }
            int i = (Coord(y, height) * width + Coord(x, width)) * Stride;
            return format == TextureFormat.Alpha8
                ? new Color(1f, 1f, 1f, _data[i] / 255f)
                : (Color)new Color32(_data[i], _data[i + 1], _data[i + 2], Stride == 4 ? _data[i + 3] : (byte)255);
        }

        public void SetPixel(int x, int y, Color color) {
            if (x < 0 || y < 0 || x >= width || y >= height) {
                return;
            }
            Color32 c = color;
            int i = (y * width + x) * Stride;
            if (format == TextureFormat.Alpha8) {
                _data[i] = c.a;
            } else {
                _data[i] = c.r;
                _data[i + 1] = c.g;
                _data[i + 2] = c.b;
                if (Stride == 4) {
                    _data[i + 3] = c.a;
                }
            }
        }

        /// <summary>Uploads to the GPU in Unity; there is no GPU here, the pixels are already kept.</summary>
        public void Apply() { }
    }

    /// <summary>A render target; nothing renders into it.</summary>
    public class RenderTexture : Texture {
        /// <summary>A texture asset of the given size, as a scene holds one; the depth buffer is not kept.</summary>
        public RenderTexture(int width, int height, int depth) {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, Experimental.Rendering.GraphicsFormat format,
            int antiAliasing, RenderTextureMemoryless memorylessMode, VRTextureUsage vrUsage, bool useDynamicScale) =>
            new RenderTexture(width, height, depthBuffer);

        /// <summary>There is no pool here: a released temporary texture is destroyed.</summary>
        public static void ReleaseTemporary(RenderTexture temp) {
            if (temp) {
                temp.DestroyNow();
            }
        }
    }

    /// <summary>No art ships, so no sprite is ever made; the type is there for the scripts' fields.</summary>
    public sealed class Sprite : Object {
        private Sprite() { }
    }

    public sealed class Font : Object {
        private Font() { }

        /// <summary>A font named after that OS family; nothing is loaded, since nothing renders text.</summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font { name = fontname };
    }

    public sealed class Shader : Object {
        private static readonly Dictionary<string, Shader> Known = new Dictionary<string, Shader>();

        private Shader() { }

        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name) {
            if (name == null) {
                return null;
            }
            if (!Known.TryGetValue(name, out var shader) || shader == null) {
                Known[name] = shader = new Shader { name = name };
            }
            return shader;
        }
    }

    /// <summary>A material: colors and floats are kept and readable.</summary>
    public class Material : Object {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Shader shader) {
            this.shader = shader;
            name = shader?.name ?? "";
        }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value) => _colors[name] = value;

        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : Color.clear;

        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name) => _floats.TryGetValue(name, out var f) ? f : 0f;
    }

    public enum MeshTopology {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    /// <summary>Mesh data kept and readable: vertices, colors, UVs, and indices with their topology per sub-mesh.</summary>
    public sealed class Mesh : Object {
        private Vector3[] _vertices = new Vector3[0];
        private Color[] _colors = new Color[0];
        private Vector2[] _uv = new Vector2[0];
        private readonly List<(int[] indices, MeshTopology topology)> _subMeshes = new List<(int[], MeshTopology)> { (new int[0], MeshTopology.Triangles) };

        public IndexFormat indexFormat { get; set; } = IndexFormat.UInt16;

        public int vertexCount => _vertices.Length;

        public Vector3[] vertices => (Vector3[])_vertices.Clone();

        public Color[] colors => (Color[])_colors.Clone();

        public Vector2[] uv => (Vector2[])_uv.Clone();

        public int subMeshCount {
            get => _subMeshes.Count;
            set {
                while (_subMeshes.Count < value) {
                    _subMeshes.Add((new int[0], MeshTopology.Triangles));
                }
                if (value >= 0 && _subMeshes.Count > value) {
                    _subMeshes.RemoveRange(value, _subMeshes.Count - value);
                }
            }
        }

        public void SetVertices(List<Vector3> inVertices) => _vertices = inVertices.ToArray();

        public void SetColors(List<Color32> inColors) => _colors = inColors.ConvertAll(c => (Color)c).ToArray();

        public void SetUVs(int channel, List<Vector2> uvs) {
            if (channel == 0) {
                _uv = uvs.ToArray();
            }
        }

        /// <summary>Sets a sub-mesh's indices; like Unity, they must point at existing vertices.</summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) {
            if (submesh < 0 || submesh >= _subMeshes.Count) {
                throw new IndexOutOfRangeException("Failed setting indices. Submesh index is out of bounds.");
            }
            indices = indices ?? new int[0];
            foreach (var i in indices) {
                if (i < 0 || i >= _vertices.Length) {
                    throw new ArgumentException("Mesh.SetIndices: indices reference out of bounds vertices.");
                }
            }
            _subMeshes[submesh] = ((int[])indices.Clone(), topology);
        }

        public void SetIndices(List<int> indices, MeshTopology topology, int submesh) => SetIndices(indices.ToArray(), topology, submesh);

        public int[] GetIndices(int submesh) => (int[])_subMeshes[submesh].indices.Clone();

        public MeshTopology GetTopology(int submesh) => _subMeshes[submesh].topology;

        /// <summary>Drops vertices, colors, UVs and indices; the sub-mesh count stays.</summary>
        public void Clear() {
            _vertices = new Vector3[0];
            _colors = new Color[0];
            _uv = new Vector2[0];
            for (int i = 0; i < _subMeshes.Count; i++) {
                _subMeshes[i] = (new int[0], _subMeshes[i].topology);
            }
        }
    }

    public sealed class MeshFilter : Component {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component {
        private Material _material;

        public bool receiveShadows { get; set; } = true;

        /// <summary>Unity hands back a copy of a shared material the first time; here the one material is used throughout.</summary>
        public Material material {
            get => _material;
            set => _material = value;
        }

        public Material sharedMaterial {
            get => _material;
            set => _material = value;
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public enum CameraClearFlags {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    [Flags]
    public enum DepthTextureMode {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    /// <summary>
    /// A camera with Unity's default projection; it renders nothing but projects between world and screen
    /// (the target texture's size, else Screen's). It looks along its transform's forward (+Z).
    /// </summary>
    public sealed class Camera : Behaviour {
        public float fieldOfView { get; set; } = 60f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public DepthTextureMode depthTextureMode { get; set; }

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;

        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main {
            get {
                foreach (var go in EngineHost.AllGameObjects()) {
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy) {
                        foreach (var c in go.GetComponents<Camera>()) {
                            if (c.enabled) {
                                return c;
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>Half the visible height at distance 1 (perspective) or in world units (orthographic).</summary>
        private float HalfHeight(float z) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        /// <summary>Screen pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeight(local.z);
            if (h == 0f) {
                return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, local.z);
            }
            float nx = local.x / (h * aspect), ny = local.y / h;
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>The ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 pos) {
            var t = transform;
            float nx = pos.x / pixelWidth * 2f - 1f, ny = pos.y / pixelHeight * 2f - 1f;
            if (orthographic) {
                var o = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane);
                return new Ray(t.position + t.rotation * o, t.forward);
            }
            float h = HalfHeight(1f);
            var dir = new Vector3(nx * h * aspect, ny * h, 1f);
            return new Ray(t.position + t.rotation * (dir * nearClipPlane), t.rotation * dir);
        }
    }

    /// <summary>There is no GPU: Blit copies nothing.</summary>
    public static class Graphics {
        public static void Blit(Texture source, RenderTexture dest) { }

        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    /// <summary>There are no animations: Play does nothing.</summary>
    public sealed class Animator : Behaviour {
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }

    public class UnityException : Exception {
        public UnityException(string message) : base(message) { }
    }
}
