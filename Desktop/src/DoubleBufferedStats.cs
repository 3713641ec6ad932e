using Vortice.Direct3D11;

/// <summary>
/// Classe de buffer pour l'information de debogage
/// </summary>
public sealed partial class DoubleBufferedStats
{
    private Vortice.Direct3D11.ID3D11Buffer _time_Buffer,
                                            _time_Buffer_Lagged,
                                            _time_Buffer_Copy;
    private int _draw_Count = 0,
                    _PSSetSamplers_All_Count = 0,
                    _cs_SetShader_Count = 0,
                    _cs_SetSamplers_Count = 0,
                    _testALLTime_frequenceMAX = 0,
                    _testALLTime_harmonicMAX = 0,
                    _testALLTime_PSSetSamplers_All_Duree_MAX = 0,
                    _testALLTime_cs_SetSamplers_Duree_MAX = 0;
    private bool _time_Buffer_State_Ready = false;
    private bool _time_Buffer_State_Ready_USE = true;
    public DoubleBufferedStats()
    {
        // Both staging buffers are 17344 bytes, the same as the 4336 ints of the copy buffer at 4
        // bytes each, so CopyResource between them keeps matching sizes.
        _time_Buffer = GraphicsDevice.Device11.CreateBuffer(17344, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read);
        _time_Buffer_Lagged = GraphicsDevice.Device11.CreateBuffer(17344, BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read);
        int[] x = new int[4336];
        _time_Buffer_Copy = GraphicsDevice.Device11.CreateBuffer(x, BindFlags.None, ResourceUsage.Default, CpuAccessFlags.None);
    }
    public bool IsReady() { return ViewRenderer.DebugCapture; }
    public Vortice.Direct3D11.ID3D11Buffer GetActiveBuffer() { return _time_Buffer; }
    /// <summary>
    /// Swaps the current and lagged buffers, so the buffer read this frame is the one filled on the
    /// previous call.
    /// </summary>
    public void SwapBuffers(bool changed)
    {
        var temp = _time_Buffer_Lagged;
        _time_Buffer_Lagged = _time_Buffer;
        _time_Buffer = temp;

        if (IsReady())
        {
            // The copy into the new current buffer is skipped when changed is true.
            if (!changed)
                GraphicsDevice.Context11.CopyResource(_time_Buffer, _time_Buffer_Copy);
        }

        // The counters are cleared only when the previous call passed changed as true, since that
        // flag is stored at the end of this method.
        if (_time_Buffer_State_Ready_USE)
        {
            _draw_Count =
                _PSSetSamplers_All_Count =
                    _cs_SetShader_Count =
                         _cs_SetSamplers_Count = 0;

            _testALLTime_frequenceMAX =
                _testALLTime_harmonicMAX =
                     _testALLTime_PSSetSamplers_All_Duree_MAX =
                         _testALLTime_cs_SetSamplers_Duree_MAX = 0;
        }

        {
            // Saved for the next swap, where it decides whether the counters are reset.
            _time_Buffer_State_Ready_USE = changed;
            _time_Buffer_State_Ready = false;
        }
    }
    private string FormatCounts(int count, int size, int extraCount, int extraSize)
    {
        string result = string.Empty;

        // Above 10000 combined counts the figures are shown divided by 1024; below that they are
        // shown as is, and size is divided by 3 in both cases.
        if (count + extraCount > 10000)
        {
            result =
                string.Format(StringResolver.GetString(1490370603), count / 0x400, size / 3 / 0x400) +
                (extraCount > 0 ? string.Format(StringResolver.GetString(1490370608), extraCount / 0x400, extraSize / 3 / 0x400) : string.Empty);
        }
        else
        {
            result =
                string.Format(StringResolver.GetString(1490371542), count, size / 3) +
                (extraCount > 0 ? string.Format(StringResolver.GetString(1490370608), extraCount, extraSize / 3) : string.Empty);
        }

        return result;
    }
    public void ReportUsage(DebugOverlay overlay)
    {
        if (!IsReady())
            return;

        ReadLaggedCounts(overlay);
    }
    public void ReportStatistics(DebugOverlay overlay)
    {
        if (!IsReady())
            return;

        // ReadLaggedCounts is called with null here, while ReportUsage passes the overlay.
        ReadLaggedCounts(null);
        overlay.FrameStats.Add(StringResolver.GetString(1490371580) + _draw_Count.ToString() + StringResolver.GetString(1490371467) + _PSSetSamplers_All_Count.ToString() + StringResolver.GetString(1490371457) + _cs_SetShader_Count.ToString() + StringResolver.GetString(1490371467) + _cs_SetSamplers_Count.ToString());
        overlay.FrameStats.Add(FormatCounts(_testALLTime_frequenceMAX, _testALLTime_PSSetSamplers_All_Duree_MAX, _testALLTime_harmonicMAX, _testALLTime_cs_SetSamplers_Duree_MAX));
        overlay.FrameStats.Add(StringResolver.GetString(1490371472) + GraphicsDevice.GetCurrentUsage().ToString() + StringResolver.GetString(1490412803) + GraphicsDevice.GetAvailableMemory().ToString() + StringResolver.GetString(1490371504));
    }
}
