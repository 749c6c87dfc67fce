/*
 * Base class for per-character evasions. It holds the owning controller and an OnEvasionEnd event
 * that subclasses invoke when they finish.
 */
using UnityEngine;

public class EvasionBase
{
    public UnityEventVoid OnEvasionEnd;

    protected EvasionController _controller;

    public EvasionBase(EvasionController controller)
    {
        OnEvasionEnd = new();

        _controller = controller;
    }

    public virtual void Perform()
    {

    }

    public virtual void DrawGizmos()
    {

    }
}
