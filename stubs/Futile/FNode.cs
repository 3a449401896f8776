// Replacement for the Futile 2D framework's scene graph: nodes with position, scale, rotation and
// alpha, containers that keep their children in draw order, the stage signals, and the matrices
// between node spaces.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A 2D affine transform: x' = a*x + c*y + tx, y' = b*x + d*y + ty.</summary>
public class FMatrix
{
    public float a = 1f, b, c, d = 1f, tx, ty;

    /// <summary>Scales, then rotates clockwise by the degrees given, then moves to (x, y).</summary>
    public void SetScaleThenRotate(float x, float y, float scaleX, float scaleY, float rotationDegrees)
    {
        float radians = -rotationDegrees * MathF.PI / 180f;
        float cos = MathF.Cos(radians);
        float sin = MathF.Sin(radians);
        a = scaleX * cos;
        b = scaleX * sin;
        c = -scaleY * sin;
        d = scaleY * cos;
        tx = x;
        ty = y;
    }

    /// <summary>Becomes parent * local: local space first, then the parent's.</summary>
    public void ConcatAndCopyValues(FMatrix parent, FMatrix local)
    {
        float na = parent.a * local.a + parent.c * local.b;
        float nb = parent.b * local.a + parent.d * local.b;
        float nc = parent.a * local.c + parent.c * local.d;
        float nd = parent.b * local.c + parent.d * local.d;
        float ntx = parent.a * local.tx + parent.c * local.ty + parent.tx;
        float nty = parent.b * local.tx + parent.d * local.ty + parent.ty;
        a = na; b = nb; c = nc; d = nd; tx = ntx; ty = nty;
    }

    public Vector2 Transform(Vector2 point)
    {
        return new Vector2(a * point.x + c * point.y + tx, b * point.x + d * point.y + ty);
    }

    public Vector2 InverseTransform(Vector2 point)
    {
        float determinant = a * d - b * c;
        float dx = point.x - tx;
        float dy = point.y - ty;
        return new Vector2((d * dx - c * dy) / determinant, (a * dy - b * dx) / determinant);
    }
}

public class FNode
{
    protected float _x;
    protected float _y;
    protected float _scaleX = 1f;
    protected float _scaleY = 1f;
    protected float _rotation;
    protected float _alpha = 1f;
    protected bool _isOnStage;
    protected FContainer _container;
    protected FStage _stage = null;
    protected FMatrix _matrix = new FMatrix();
    protected FMatrix _concatenatedMatrix = new FMatrix();

    private Futile.FutileUpdateDelegate _updateDelegate;

    public FNode()
    {
    }

    public float x { get { return _x; } set { _x = value; } }
    public float y { get { return _y; } set { _y = value; } }
    public float scaleX { get { return _scaleX; } set { _scaleX = value; } }
    public float scaleY { get { return _scaleY; } set { _scaleY = value; } }
    public float rotation { get { return _rotation; } set { _rotation = value; } }

    /// <summary>Reads scaleX; sets both scales.</summary>
    public float scale
    {
        get { return _scaleX; }
        set { _scaleX = _scaleY = value; }
    }

    /// <summary>Kept between 0 and 1, so an overshooting ease cannot make it negative.</summary>
    public float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp01(value); }
    }

    /// <summary>Set while the node is on a stage, and kept after it leaves.</summary>
    public FStage stage
    {
        get { return _stage; }
        set { _stage = value; }
    }

    public FContainer container
    {
        get { return _container; }
    }

    public bool isOnStage
    {
        get { return _isOnStage; }
    }

    public virtual void HandleAddedToStage()
    {
        _isOnStage = true;
        _stage = _container.stage;
        if (_updateDelegate != null)
        {
            Futile.instance.SignalUpdate += _updateDelegate;
        }
    }

    public virtual void HandleRemovedFromStage()
    {
        _isOnStage = false;
        if (_updateDelegate != null)
        {
            Futile.instance.SignalUpdate -= _updateDelegate;
        }
    }

    /// <summary>The stage calls this on every node each frame.</summary>
    public virtual void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
    }

    /// <summary>The callback runs each frame while the node is on the stage.</summary>
    public void ListenForUpdate(Futile.FutileUpdateDelegate handleUpdateCallback)
    {
        _updateDelegate = handleUpdateCallback;
        if (_isOnStage)
        {
            Futile.instance.SignalUpdate += handleUpdateCallback;
        }
    }

    /// <summary>Brings this node's matrices, and its containers', up to date.</summary>
    public void UpdateMatrix()
    {
        _matrix.SetScaleThenRotate(_x, _y, _scaleX, _scaleY, _rotation);
        if (_container != null)
        {
            _container.UpdateMatrix();
            _concatenatedMatrix.ConcatAndCopyValues(_container._concatenatedMatrix, _matrix);
        }
        else
        {
            _concatenatedMatrix.ConcatAndCopyValues(new FMatrix(), _matrix);
        }
    }

    /// <summary>Where a point of the other node's space lies in this node's space.</summary>
    public Vector2 OtherToLocal(FNode otherNode, Vector2 otherVector)
    {
        otherNode.UpdateMatrix();
        UpdateMatrix();
        return _concatenatedMatrix.InverseTransform(otherNode._concatenatedMatrix.Transform(otherVector));
    }

    /// <summary>Where a point of this node's space lies on the stage.</summary>
    public Vector2 LocalToStage(Vector2 localVector)
    {
        UpdateMatrix();
        return _concatenatedMatrix.Transform(localVector);
    }

    public void RemoveFromContainer()
    {
        if (_container != null)
        {
            _container.RemoveChild(this);
        }
    }

    public void MoveToFront()
    {
        if (_container != null)
        {
            _container.AddChild(this);
        }
    }

    public void SetPosition(float newX, float newY)
    {
        _x = newX;
        _y = newY;
    }

    public void SetPosition(Vector2 newPosition)
    {
        SetPosition(newPosition.x, newPosition.y);
    }

    public Vector2 GetPosition()
    {
        return new Vector2(_x, _y);
    }

    internal void SetContainer(FContainer container)
    {
        _container = container;
    }
}

/// <summary>Draws its children in the order they were added; the last one is in front.</summary>
public class FContainer : FNode
{
    protected List<FNode> _childNodes = new List<FNode>();

    public FContainer() : base()
    {
    }

    public bool shouldSortByZ { get; set; }

    public IReadOnlyList<FNode> children
    {
        get { return _childNodes; }
    }

    public override void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        foreach (FNode child in _childNodes.ToArray())
        {
            child.HandleAddedToStage();
        }
    }

    public override void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();
        foreach (FNode child in _childNodes.ToArray())
        {
            child.HandleRemovedFromStage();
        }
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        foreach (FNode child in _childNodes.ToArray())
        {
            child.Redraw(shouldForceDirty, shouldUpdateDepth);
        }
    }

    /// <summary>A child added again moves to the front; a node in another container moves here.</summary>
    public void AddChild(FNode node)
    {
        if (node.container == this)
        {
            _childNodes.Remove(node);
            _childNodes.Add(node);
            return;
        }
        node.RemoveFromContainer();
        _childNodes.Add(node);
        node.SetContainer(this);
        if (_isOnStage)
        {
            node.HandleAddedToStage();
        }
    }

    public void RemoveChild(FNode node)
    {
        if (!_childNodes.Remove(node))
        {
            return;
        }
        if (node.isOnStage)
        {
            node.HandleRemovedFromStage();
        }
        node.SetContainer(null);
    }

    public void RemoveAllChildren()
    {
        foreach (FNode child in _childNodes.ToArray())
        {
            RemoveChild(child);
        }
    }
}

/// <summary>The root: it is its own stage.</summary>
public class FStage : FContainer
{
    public FStage() : base()
    {
        _stage = this;
        _isOnStage = true;
    }
}
