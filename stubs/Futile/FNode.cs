// Stand-in for the Futile 2D renderer (FNode, FContainer, FStage): plain replacement, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FNode
{
    protected float _x, _y, _rotation, _sortZ;
    protected float _scaleX = 1f, _scaleY = 1f, _alpha = 1f;
    protected bool _isVisible = true;
    internal FContainer _container;
    internal FStage _stage;
    internal int _depth;
    bool _isSingleTouchable;
    Action _updateCallback;

    public float x { get { return _x; } set { _x = value; } }
    public float y { get { return _y; } set { _y = value; } }
    public float scaleX { get { return _scaleX; } set { _scaleX = value; } }
    public float scaleY { get { return _scaleY; } set { _scaleY = value; } }
    public float scale { get { return _scaleX; } set { _scaleX = value; _scaleY = value; } }
    public float rotation { get { return _rotation; } set { _rotation = value; } }
    public float alpha { get { return _alpha; } set { _alpha = value; } }
    public float sortZ { get { return _sortZ; } set { _sortZ = value; } }
    public bool isVisible { get { return _isVisible; } set { _isVisible = value; } }

    public FContainer container { get { return _container; } }
    public FStage stage { get { return _stage; } }

    // Order in a depth-first walk of the stage (the stage is 0); 0 when off stage.
    public int depth
    {
        get
        {
            if (_stage == null) return 0;
            _stage.UpdateDepths();
            return _depth;
        }
    }

    public virtual int touchPriority { get { return depth; } }

    public void SetPosition(float newX, float newY)
    {
        _x = newX;
        _y = newY;
    }

    public void SetPosition(Vector2 newPosition)
    {
        _x = newPosition.x;
        _y = newPosition.y;
    }

    public void RemoveFromContainer()
    {
        if (_container != null) _container.RemoveChild(this);
    }

    // The point given in stage coordinates, in this node's own coordinates (position, scale and rotation of every ancestor undone).
    public Vector2 StageToLocal(Vector2 globalPoint)
    {
        var chain = new List<FNode>();
        for (FNode node = this; node != null; node = node._container) chain.Add(node);
        float px = globalPoint.x, py = globalPoint.y;
        for (int i = chain.Count - 1; i >= 0; i--)
        {
            FNode node = chain[i];
            if (node is FStage) continue;
            float dx = px - node._x, dy = py - node._y;
            double radians = node._rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            float a = dx * cos - dy * sin;
            float b = dx * sin + dy * cos;
            px = node._scaleX != 0 ? a / node._scaleX : 0f;
            py = node._scaleY != 0 ? b / node._scaleY : 0f;
        }
        return new Vector2(px, py);
    }

    // True when this node and all its containers are visible and it is on the stage.
    internal bool IsShownOnStage()
    {
        if (_stage == null) return false;
        for (FNode node = this; node != null; node = node._container)
        {
            if (!node._isVisible) return false;
        }
        return true;
    }

    public virtual void HandleAddedToStage()
    {
        _stage = _container != null ? _container._stage : _stage;
        if (_isSingleTouchable && this is FSingleTouchableInterface) Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
        if (_updateCallback != null) Futile.AddUpdateCallback(_updateCallback);
    }

    public virtual void HandleRemovedFromStage()
    {
        if (_isSingleTouchable && this is FSingleTouchableInterface) Futile.touchManager.RemoveSingleTouchTarget((FSingleTouchableInterface)this);
        if (_updateCallback != null) Futile.RemoveUpdateCallback(_updateCallback);
        _stage = null;
    }

    protected void EnableSingleTouch()
    {
        if (_isSingleTouchable) return;
        _isSingleTouchable = true;
        if (_stage != null && this is FSingleTouchableInterface) Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
    }

    protected void ListenForUpdate(Action handleUpdateCallback)
    {
        if (_updateCallback != null && _stage != null) Futile.RemoveUpdateCallback(_updateCallback);
        _updateCallback = handleUpdateCallback;
        if (_stage != null) Futile.AddUpdateCallback(_updateCallback);
    }

    /// <summary>
    /// Empty in this stub, which renders nothing; in Futile, Redraw updates the node's matrices and
    /// depth for drawing.
    /// </summary>
    public virtual void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
    }
}

public class FContainer : FNode
{
    protected List<FNode> _childNodes = new List<FNode>();

    public FContainer()
    {
    }

    public int GetChildCount()
    {
        return _childNodes.Count;
    }

    public FNode GetChildAt(int index)
    {
        return _childNodes[index];
    }

    public void AddChild(FNode node)
    {
        AddChildAtIndex(node, _childNodes.Count);
    }

    public void AddChildAtIndex(FNode node, int newIndex)
    {
        if (node == null || node == this) return;
        if (node._container == this)
        {
            _childNodes.Remove(node);
            _childNodes.Insert(Math.Max(0, Math.Min(newIndex, _childNodes.Count)), node);
            MarkDepthsDirty();
            return;
        }
        if (node._container != null) node._container.RemoveChild(node);
        _childNodes.Insert(Math.Max(0, Math.Min(newIndex, _childNodes.Count)), node);
        node._container = this;
        MarkDepthsDirty();
        if (_stage != null) node.HandleAddedToStage();
    }

    public void RemoveChild(FNode node)
    {
        if (node == null || node._container != this) return;
        bool wasOnStage = node._stage != null;
        _childNodes.Remove(node);
        MarkDepthsDirty();
        if (wasOnStage) node.HandleRemovedFromStage();
        if (node._container == this && !_childNodes.Contains(node)) node._container = null;
    }

    public void RemoveAllChildren()
    {
        foreach (var node in _childNodes.ToArray()) RemoveChild(node);
    }

    void MarkDepthsDirty()
    {
        if (_stage != null) _stage._depthsDirty = true;
    }

    public override void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        foreach (var node in _childNodes.ToArray())
        {
            if (node._container == this && node._stage == null) node.HandleAddedToStage();
        }
    }

    public override void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();
        foreach (var node in _childNodes.ToArray())
        {
            if (node._container == this && node._stage != null) node.HandleRemovedFromStage();
        }
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        foreach (var node in _childNodes.ToArray()) node.Redraw(shouldForceDirty, shouldUpdateDepth);
    }
}

public class FStage : FContainer
{
    internal bool _depthsDirty = true;

    internal FStage()
    {
        _stage = this;
    }

    internal void UpdateDepths()
    {
        if (!_depthsDirty) return;
        _depthsDirty = false;
        int next = 0;
        Number(this, ref next);
    }

    static void Number(FNode node, ref int next)
    {
        node._depth = next++;
        FContainer container = node as FContainer;
        if (container != null)
        {
            for (int i = 0; i < container.GetChildCount(); i++) Number(container.GetChildAt(i), ref next);
        }
    }
}
