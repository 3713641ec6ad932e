/*
 * Event arguments that carry one SceneNode3, set when constructed and read back through GetTarget.
 */
using System;

internal sealed class NodeEventArgs : EventArgs
{
    private readonly SceneNode3 target;

    public NodeEventArgs(SceneNode3 target)
    {
        this.target = target;
    }

    public SceneNode3 GetTarget()
    {
        return target;
    }
}
