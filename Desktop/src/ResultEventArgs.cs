/*
 * Event data holding one Algorithm, fixed at construction and handed back by GetPayload.
 */
using System;
using System.Windows.Forms;

internal sealed class ResultEventArgs : EventArgs
{
    private readonly Algorithm _Algorithm;

    public ResultEventArgs(Algorithm Algorithm)
    {
        this._Algorithm = Algorithm;
    }

    public Algorithm GetPayload()
    {
        return _Algorithm;
    }
}
