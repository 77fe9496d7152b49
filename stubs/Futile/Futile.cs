// Stand-in for the Futile 2D renderer (Futile, FutileParams, FScreen): plain replacement, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Futile : MonoBehaviour
{
    static Futile _instance;
    static FStage _stage;
    static FScreen _screen;
    static FTouchManager _touchManager;
    static FAtlasManager _atlasManager;
    static List<Action> _updateCallbacks = new List<Action>();

    public static bool shouldRemoveAtlasElementFileExtensions = true;
    public static string resourceSuffix = "";

    public bool shouldTrackNodesInRXProfiler;

    GameObject _cameraHolder;
    Camera _camera;

    public static Futile instance
    {
        get
        {
            // Awake makes the new component the instance.
            if (_instance == null) new GameObject("Futile").AddComponent<Futile>();
            return _instance;
        }
    }

    /// <summary>
    /// Each of these getters builds its object on first read, so nothing needs Init first; in
    /// Futile the stage and screen are made by Init.
    /// </summary>
    public static FStage stage { get { return _stage ?? (_stage = new FStage()); } }
    public static FScreen screen { get { return _screen ?? (_screen = new FScreen(new FutileParams(false, false, true, true))); } }
    public static FTouchManager touchManager { get { return _touchManager ?? (_touchManager = new FTouchManager()); } }
    public static FAtlasManager atlasManager { get { return _atlasManager ?? (_atlasManager = new FAtlasManager()); } }

    void Awake()
    {
        if (_instance == null) _instance = this;
    }

    public Camera camera
    {
        get { MakeCamera(); return _camera; }
    }

    public GameObject CameraHolder
    {
        get { MakeCamera(); return _cameraHolder; }
    }

    void MakeCamera()
    {
        if (_cameraHolder != null) return;
        _cameraHolder = new GameObject("FCamera");
        _camera = _cameraHolder.AddComponent<Camera>();
    }

    public void Init(FutileParams futileParams)
    {
        _screen = new FScreen(futileParams);
        resourceSuffix = _screen.resourceSuffix;
        camera.backgroundColor = futileParams.backgroundColor;
    }

    internal static void AddUpdateCallback(Action callback)
    {
        if (!_updateCallbacks.Contains(callback)) _updateCallbacks.Add(callback);
    }

    internal static void RemoveUpdateCallback(Action callback)
    {
        _updateCallbacks.Remove(callback);
    }

    void Update()
    {
        touchManager.Update();
        foreach (var callback in _updateCallbacks.ToArray())
        {
            if (_updateCallbacks.Contains(callback)) callback();
        }
        stage.Redraw(false, false);
    }
}

public class FutileParams
{
    internal class ResolutionLevel
    {
        public float maxLength, displayScale;
        public string resourceSuffix;
    }

    internal readonly List<ResolutionLevel> resolutionLevels = new List<ResolutionLevel>();
    internal readonly bool supportsLandscape;
    internal readonly bool supportsPortrait;

    public Vector2 origin = new Vector2(0f, 0f);
    public Color backgroundColor = Color.black;
    public bool shouldLerpToNearestResolutionLevel = true;

    public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
    {
        supportsLandscape = supportsLandscapeLeft || supportsLandscapeRight;
        this.supportsPortrait = supportsPortrait || supportsPortraitUpsideDown;
    }

    /// <summary>
    /// resourceScale is dropped here, while Futile stores it on the resolution level.
    /// </summary>
    public void AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
    {
        resolutionLevels.Add(new ResolutionLevel { maxLength = maxLength, displayScale = displayScale, resourceSuffix = resourceSuffix });
    }
}

public class FScreen
{
    // The device the game runs on here: 640x1136 pixels.
    const float DevicePixelsShort = 640f;
    const float DevicePixelsLong = 1136f;

    public float width;
    public float height;
    public float halfWidth;
    public float halfHeight;

    internal readonly float pixelWidth;
    internal readonly float pixelHeight;
    internal readonly float displayScale = 1f;
    internal readonly string resourceSuffix = "";
    internal readonly Vector2 origin;

    internal FScreen(FutileParams futileParams)
    {
        bool portrait = futileParams.supportsPortrait || !futileParams.supportsLandscape;
        pixelWidth = portrait ? DevicePixelsShort : DevicePixelsLong;
        pixelHeight = portrait ? DevicePixelsLong : DevicePixelsShort;
        origin = futileParams.origin;

        // Takes the level whose maxLength is nearest the long side (levels 960 and 2048 with a
        // 1136 side give 960), where Futile takes the first level at least as long;
        // shouldLerpToNearestResolutionLevel is never read.
        float maxLength = Math.Max(pixelWidth, pixelHeight);
        FutileParams.ResolutionLevel nearest = null;
        foreach (var level in futileParams.resolutionLevels)
        {
            if (nearest == null || Math.Abs(level.maxLength - maxLength) < Math.Abs(nearest.maxLength - maxLength)) nearest = level;
        }
        if (nearest != null)
        {
            displayScale = nearest.displayScale;
            resourceSuffix = nearest.resourceSuffix ?? "";
        }

        width = pixelWidth / displayScale;
        height = pixelHeight / displayScale;
        halfWidth = width / 2f;
        halfHeight = height / 2f;
    }
}
