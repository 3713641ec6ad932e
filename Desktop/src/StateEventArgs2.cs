/*
 * Event arguments carrying a single Filter2 state, fixed at construction.
 */
using System;

sealed class StateEventArgs2 : EventArgs
{
    private readonly Filter2 state;

    public StateEventArgs2(Filter2 state)
    {
        this.state = state;
    }


    public Filter2 GetState()
    {
        return this.state;
    }
}
