// Stand-in for the Futile 2D renderer (FTouch, touch interfaces, FTouchManager): plain replacement; touches come from Tap.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FTouch
{
    public int touchIndex;
    public Vector2 position;
    public TouchPhase phase;
}

public interface FCapturedTouchableInterface
{
    int touchPriority { get; }
}

public interface FSingleTouchableInterface : FCapturedTouchableInterface
{
    bool HandleSingleTouchBegan(FTouch touch);
    void HandleSingleTouchEnded(FTouch touch);
}

public interface FMultiTouchableInterface
{
    void HandleMultiTouch(FTouch[] touches);
}

public class FTouchManager
{
    readonly List<FSingleTouchableInterface> _singleTouchables = new List<FSingleTouchableInterface>();
    readonly List<FMultiTouchableInterface> _multiTouchables = new List<FMultiTouchableInterface>();
    readonly Dictionary<int, FSingleTouchableInterface> _capturedTargets = new Dictionary<int, FSingleTouchableInterface>();
    readonly List<Vector2> _pendingTaps = new List<Vector2>();
    List<FTouch> _touchesToEnd = new List<FTouch>();
    int _nextTouchIndex;

    internal FTouchManager()
    {
    }

    public void AddSingleTouchTarget(FSingleTouchableInterface touchable)
    {
        if (touchable != null && !_singleTouchables.Contains(touchable)) _singleTouchables.Add(touchable);
    }

    public void RemoveSingleTouchTarget(FSingleTouchableInterface touchable)
    {
        _singleTouchables.Remove(touchable);
    }

    public void AddMultiTouchTarget(FMultiTouchableInterface touchable)
    {
        if (touchable != null && !_multiTouchables.Contains(touchable)) _multiTouchables.Add(touchable);
    }

    // A touch at screen point (x, y), origin bottom left: it begins in the next frame and ends, at the same place, in the frame after.
    public void Tap(float x, float y)
    {
        var unused = Futile.instance;
        _pendingTaps.Add(new Vector2(x, y));
    }

    // One frame of touches (run from Futile's Update).
    internal void Update()
    {
        var touches = new List<FTouch>();
        foreach (var touch in _touchesToEnd)
        {
            touches.Add(new FTouch { touchIndex = touch.touchIndex, position = touch.position, phase = TouchPhase.Ended });
        }
        var began = new List<FTouch>();
        foreach (var point in _pendingTaps)
        {
            var screen = Futile.screen;
            var position = new Vector2(point.x - screen.origin.x * screen.width, point.y - screen.origin.y * screen.height);
            var touch = new FTouch { touchIndex = _nextTouchIndex++, position = position, phase = TouchPhase.Began };
            touches.Add(touch);
            began.Add(touch);
        }
        _pendingTaps.Clear();
        _touchesToEnd = began;

        var array = touches.ToArray();
        foreach (var target in _multiTouchables.ToArray()) target.HandleMultiTouch(array);

        foreach (var touch in touches)
        {
            if (touch.phase == TouchPhase.Began) HandleBegan(touch);
            else HandleEnded(touch);
        }
    }

    // Targets are asked from the highest touchPriority down (the most recently added first among equals); the first to accept captures the touch.
    void HandleBegan(FTouch touch)
    {
        var ordered = Enumerable.Reverse(_singleTouchables).OrderByDescending(t => t.touchPriority).ToList();
        foreach (var target in ordered)
        {
            if (!_singleTouchables.Contains(target)) continue;
            if (target.HandleSingleTouchBegan(touch))
            {
                _capturedTargets[touch.touchIndex] = target;
                return;
            }
        }
    }

    void HandleEnded(FTouch touch)
    {
        FSingleTouchableInterface target;
        if (!_capturedTargets.TryGetValue(touch.touchIndex, out target)) return;
        _capturedTargets.Remove(touch.touchIndex);
        target.HandleSingleTouchEnded(touch);
    }
}
