/*
 * One cube of the board. Init creates top, left and right face objects from ColorMap prefabs at
 * the placeholder transforms and registers the step in Layout. Trigger forwards a landing to
 * Board, which sets Color. The setter replaces only the top face, and only when the color actually
 * changes.
 */
using UnityEngine;

public class Step : MonoBehaviour
{
    public delegate void StepTriggeredEvent(Step step);

    public event StepTriggeredEvent OnStepTriggered;

    [Header("Side Positioning")]
    public Transform Top;
    public Transform Left;
    public Transform Right;

    [Header("Colors")]
    public ColorMap ColorMap;

    public SideColor Color
    {
        get { return _color; }
        set
        {
            if (_color == value) return;

            _color = value;

            Destroy(_top);
            _top = null;

            InstantiateSide(Side.Top, _color);
        }
    }

    private SideColor _color;

    private GameObject _top, _left, _right;

    public void Init(SideColor topColor, SideColor leftColor, SideColor rightColor)
    {
        // Stored directly rather than through Color, so the setter's destroy-and-rebuild does not
        // run before any top exists.
        _color = topColor;

        InstantiateSide(Side.Top, topColor);
        InstantiateSide(Side.Left, leftColor);
        InstantiateSide(Side.Right, rightColor);

        Layout.RegisterStep(transform.position);
    }

    public void Trigger()
    {
        if (OnStepTriggered != null) OnStepTriggered(this);
    }

    private void InstantiateSide(Side side, SideColor color)
    {
        switch (side)
        {
            case Side.Top:
                // Each face is parented to the step, so it moves and is destroyed with it, then
                // snapped to the placeholder's world position and rotation.
                _top = Instantiate(ColorMap.FindPrefab(color), transform);
                CopyTransform(_top, Top);
                break;
            case Side.Left:
                _left = Instantiate(ColorMap.FindPrefab(color), transform);
                CopyTransform(_left, Left);
                break;
            case Side.Right:
                _right = Instantiate(ColorMap.FindPrefab(color), transform);
                CopyTransform(_right, Right);
                break;
        }
    }

    private void CopyTransform(GameObject g, Transform other)
    {
        Transform t = g.transform;

        t.position = other.position;
        t.rotation = other.rotation;
    }
}

public enum Side { Top, Left, Right }
