/*
 * Loads the marker, route, rendering and navigation textures, shaders and prefabs from Unity
 * Resources folders into public fields, so other code reads them as fields instead of loading by
 * path. The fields, the battery array and the navigation dictionary stay null until Init runs, so
 * Init must come before GetBatteryTexture or GetAMapNavTexture. Number textures and perception
 * prefabs are instead loaded by path on each call. Resources.Load yields null for a path with no
 * asset, so any field can be null if its asset is missing.
 */
using Assets.Libs.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scrips.Modules.RsCommon
{
    public class ResourceManager : Singleton<ResourceManager>
    {
        public Font font;
        public Texture2D mapMarkerTextureNormal; // 地图mark白色
        public Texture2D markerSearch;
        public Texture2D mapMarkerTextureSelect; // 地图mark黄色
        public Texture2D markerSecondaryEnd; // 地图secondary end
        public Texture2D markerLandChange; // 经停mark
        public Texture2D crossManual; // 手动lane-follow 地图未选中
        public Texture2D crossManualSelected; // 手动lane-follow 地图选中
        public Texture2D mapMarkerSecondaryEndSelected; // 地图secondary end选中

        public Texture2D routeArrow;
        public Texture2D routeArrowDesigned;
        public Texture2D routeArrowSecondaryPath;
        public Texture2D routeArrowRealPath;
        public Texture2D routeSecondaryPath;

        public Texture2D dottedLineTex;

        public Texture2D segmentArrow; //方向盘的线路箭头
        public Texture2D segmentArrowFlag; //方向盘的线路箭头

        public Texture2D triggerAtcArrow; // 触发ATC+IDP路线规划箭头
        public Texture2D triggerAtcArrowFlag; // 触发ATC+IDP路线规划箭头
        public Texture2D triggerAtcArrowFlagSelect; // 触发ATC+IDP路线规划箭头选中
        public Texture2D triggerAtcArrowCanNotSelect; // 无法切换ATC车道

        public Texture2D crossingTex; // 人行横道

        public Texture2D crossingConfluent; // 地图上合流点

        public Texture2D selfCarPath; // 本车外轮迹线
        public Texture2D laneTexture;
        public Texture2D curbTexture;
        public Texture2D curbTextureGray;
        public Texture2D curbTextureApollo;
        public Texture2D intersection; // cross
        public Texture2D intersectionGray; // cross
        public Texture2D pncFullPath; // pnc线路
        public Texture2D pncFullPathTail; // pnc线路尾迹
        public Texture2D pnPath;
        public Texture2D pnPathWhite;
        public Texture2D alphaGradient; // 白蓝渐变图
        public Texture2D pncPathTrajectoryColorGradient; // 颜色渐变图彩色
        public Texture2D pncPathTrajectoryColorGradientGray; // 颜色渐变图灰白色

        // 路口相关图片资源
        public Texture2D crossroadTex;
        public Texture2D dynamicIcon;
        public Texture2D dynamicTex;

        public Texture2D regionPolygonMarker;
        public Texture2D routeArrowDynamic;

        /// <summary>
        /// Five battery textures, indexed 0 to 4, filled by Init.
        /// </summary>
        public Texture2D[] batteryTextureArray;

        public Shader routeDesignedShader;
        public Shader transparentTextureShader;
        public Shader routeReal; // 高亮

        public GameObject markerCar;
        public GameObject markerPoint;
        public GameObject markerPointLocationAnim;

        public GameObject wireFrame2DBox;
        public GameObject wireFrame3DBox;

        /// <summary>
        /// Maps navigation type codes to turn icons; null until LoadAMapNavTextureDic runs,
        /// directly or through Init.
        /// </summary>
        public Dictionary<int, Texture2D> aMapNavTextureDic;

        public GameObject car;

        public Texture2D curbTex1;
        public Texture2D laneTex;
        public Texture2D targetLane;

        public void Init()
        {
            // Outside the web player the font is Arial from the operating system at size 16; on
            // the web player the field is left unchanged.
            if (!Libs.Common.CurrentPlatform.WebPlayer)
            {
                font = Font.CreateDynamicFontFromOSFont("Arial", 16);
            }

            mapMarkerTextureNormal = Resources.Load<Texture2D>("Textures/Markers/MarkerNormal");
            markerSearch = Resources.Load<Texture2D>("Textures/Markers/MarkerSearch");

            mapMarkerTextureSelect = Resources.Load<Texture2D>("Textures/Markers/MarkerSelect");
            markerSecondaryEnd = Resources.Load<Texture2D>("Textures/Markers/secondaryEnd");
            markerLandChange = Resources.Load<Texture2D>("Textures/Markers/landChange");
            crossManual = Resources.Load<Texture2D>("Textures/Markers/CrossManual");
            crossManualSelected = Resources.Load<Texture2D>("Textures/Markers/CrossManualSelected");
            mapMarkerSecondaryEndSelected = Resources.Load<Texture2D>("Textures/Markers/secondaryEndSelected");
            routeArrow = Resources.Load<Texture2D>("Textures/Markers/RouteArrow");
            routeArrowDesigned = Resources.Load<Texture2D>("Textures/Markers/RouteArrowDesign");
            routeArrowSecondaryPath = Resources.Load<Texture2D>("Textures/Markers/RouteArrowSecondaryPath");
            routeArrowRealPath = Resources.Load<Texture2D>("Textures/Markers/RouteArrowRealPath");
            routeSecondaryPath = Resources.Load<Texture2D>("Textures/Markers/RouteSecondaryPath");
            dottedLineTex = Resources.Load<Texture2D>("Textures/Markers/DottedLine");

            segmentArrow = Resources.Load<Texture2D>("Textures/Markers/arrow");
            segmentArrowFlag = Resources.Load<Texture2D>("Textures/Markers/SegmentArrowFlag");
            triggerAtcArrow = Resources.Load<Texture2D>("Textures/Markers/ArrowTruggerAtc");
            triggerAtcArrowFlag = Resources.Load<Texture2D>("Textures/Markers/TriggerAtcArrowFlag");
            triggerAtcArrowFlagSelect = Resources.Load<Texture2D>("Textures/Markers/TriggerAtcArrowFlagSelect");
            triggerAtcArrowCanNotSelect = Resources.Load<Texture2D>("Textures/Markers/TriggerAtcArrowCanNotSelect");
            crossingTex = Resources.Load<Texture2D>("Textures/Markers/crossing");
            crossingConfluent = Resources.Load<Texture2D>("Textures/Markers/CrossingConfluent");

            laneTexture = Resources.Load<Texture2D>("Textures/Rendering/LaneTexture");
            curbTexture = Resources.Load<Texture2D>("Textures/Rendering/CurbTexture");
            curbTextureGray = Resources.Load<Texture2D>("Textures/Rendering/CurbTextureGray");
            curbTextureApollo = Resources.Load<Texture2D>("Textures/Rendering/CurbApollo");
            selfCarPath = Resources.Load<Texture2D>("Textures/Markers/SelfCarPath");
            crossroadTex = Resources.Load<Texture2D>("Textures/Markers/crossroadTex");
            dynamicIcon = Resources.Load<Texture2D>("Textures/Markers/DynamicIcon");
            dynamicTex = Resources.Load<Texture2D>("Textures/Markers/DynamicTex");
            regionPolygonMarker = Resources.Load<Texture2D>("Textures/Markers/RegionPolygonMarker");
            routeArrowDynamic = Resources.Load<Texture2D>("Textures/Markers/RouteArrowDynamic");
            intersection = Resources.Load<Texture2D>("Textures/Markers/Intersection");
            intersectionGray = Resources.Load<Texture2D>("Textures/Markers/IntersectionGray");

            routeDesignedShader = Resources.Load<Shader>("Shader/RouteDesigned");
            transparentTextureShader = Resources.Load<Shader>("Shader/TransparentTexture");
            routeReal = Resources.Load<Shader>("Shader/RouteReal");

            markerCar = Resources.Load<GameObject>("Prefab/Markers/Car");
            markerPoint = Resources.Load<GameObject>("Prefab/Markers/Point");
            markerPointLocationAnim = Resources.Load<GameObject>("Prefab/Markers/Point1LocationAnim");

            wireFrame2DBox = Resources.Load<GameObject>("Prefab/PerceptionModel/WireFrame2DBox");
            wireFrame3DBox = Resources.Load<GameObject>("Prefab/PerceptionModel/WireFrame3DBox");

            pncFullPath = Resources.Load<Texture2D>("Textures/Rendering/PncFullPath");
            pncFullPathTail = Resources.Load<Texture2D>("Textures/Rendering/PncFullPathTail");

            pnPath = Resources.Load<Texture2D>("Textures/Rendering/PncPath");
            pnPathWhite = Resources.Load<Texture2D>("Textures/Rendering/PncPathWhite");

            alphaGradient = Resources.Load<Texture2D>("Textures/Rendering/AlphaGradient");

            car = Resources.Load<GameObject>("Prefab/PerceptionModel/CarGary");
            
            pncPathTrajectoryColorGradient =
                Resources.Load<Texture2D>("Textures/Rendering/bluedistanceGradient2_4");
            pncPathTrajectoryColorGradientGray =
                Resources.Load<Texture2D>("Textures/Rendering/bluedistanceGradient2_3");

            // Resource paths must match the asset names exactly, spaces included.
            curbTex1 = Resources.Load<Texture2D>("Textures/Rendering/curb wihte01");
            laneTex = Resources.Load<Texture2D>("Textures/Rendering/whiteLane222");
            targetLane = Resources.Load<Texture2D>("Textures/Rendering/cedaoxian");

            // Battery0 to Battery4 are loaded; GetBatteryTexture indexes this array directly, so
            // the size of 5 sets its valid range.
            batteryTextureArray = new Texture2D[5];
            for (int i = 0; i < 5; i++)
            {
                batteryTextureArray[i] = Resources.Load<Texture2D>($"Textures/Rendering/Battery/Battery{i}");
            }

            // A new dictionary is built on each call, so calling Init twice replaces the icons
            // rather than failing on duplicate keys.
            LoadAMapNavTextureDic();
        }

        public Texture2D GetTexture2DByNumber(int number)
        {
            // Only digits 1 to 9 have textures; for example 0 or 10 returns null without touching
            // Resources.
            if (number < 1 || number > 9)
            {
                return null;
            }

            // Loaded again on each call rather than kept in a field.
            return Resources.Load<Texture2D>($"Textures/Markers/Number/{number}");
        }

        public GameObject GetDynamicObjectPrefab(string prefabName)
        {
            // prefabName is appended to the PerceptionModel folder path; a name with no asset
            // there yields null.
            return Resources.Load<GameObject>("Prefab/PerceptionModel/" + prefabName);
        }

        public Texture2D GetBatteryTexture(int index)
        {
            // Throws NullReferenceException before Init and IndexOutOfRangeException for an index
            // outside 0 to 4.
            return batteryTextureArray[index];
        }

        public void LoadAMapNavTextureDic()
        {
            // A fresh dictionary on each call, so repeated calls never hit Add's duplicate-key
            // exception.
            aMapNavTextureDic = new Dictionary<int, Texture2D>();
            // Each code n maps to Textures/AMap/sou{n}, for example 8 loads sou8; codes 2 to 9,
            // 11, 12 and 17 to 19 get entries, while codes such as 1, 10 and 13 to 16 have none.
            int navType = 2; // Turn left 左转
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 3; // Turn right 右转
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 4; // 进入环岛
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 5; // 出环岛
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 6; // 到达途径地
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 7; // 到达目的地
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 8; // 直行
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 9; // uturn
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 11; // leftSoft
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 12; // rightSoft
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 17; // leftBack
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 18; // rightBack
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
            navType = 19; // justGo
            aMapNavTextureDic.Add(navType, Resources.Load<Texture2D>($"Textures/AMap/sou{navType}"));
        }

        public Texture2D GetAMapNavTexture(int aMapNavType)
        {
            // Codes without an entry return null; if the dictionary was never built this throws
            // NullReferenceException.
            if (!aMapNavTextureDic.ContainsKey(aMapNavType))
            {
                return null;
            }

            return aMapNavTextureDic[aMapNavType];
        }
    }
}
