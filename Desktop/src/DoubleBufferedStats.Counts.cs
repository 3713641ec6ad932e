using System;

public sealed partial class DoubleBufferedStats
{
    /// <summary>
    /// Reads the counts the frame before last copied into the lagged buffer: the culler's thread
    /// groups (opaque at byte 0, see-through at 32), its primary and secondary counters (16, 48)
    /// and the first draw arguments of the draw stage (64, 96). The largest figures are kept; with
    /// an overlay they are shown.
    /// </summary>
    private void ReadLaggedCounts(DebugOverlay overlay)
    {
        int[] values = new int[32];
        using (Vortice.DataStream stream = DeviceContextExtensions.MapBufferForRead(GraphicsDevice.Context11, _time_Buffer_Lagged))
        {
            stream.ReadRange(values, 0, values.Length);
        }
        GraphicsDevice.Context11.Unmap(_time_Buffer_Lagged);
        _cs_SetShader_Count = values[0] + values[8];
        _draw_Count = values[4] + values[12];
        _PSSetSamplers_All_Count = values[5] + values[13];
        _cs_SetSamplers_Count = values[17] + values[25];
        _testALLTime_frequenceMAX = Math.Max(_testALLTime_frequenceMAX, _draw_Count);
        _testALLTime_harmonicMAX = Math.Max(_testALLTime_harmonicMAX, _PSSetSamplers_All_Count);
        _testALLTime_PSSetSamplers_All_Duree_MAX = Math.Max(_testALLTime_PSSetSamplers_All_Duree_MAX, values[16] * values[17]);
        _testALLTime_cs_SetSamplers_Duree_MAX = Math.Max(_testALLTime_cs_SetSamplers_Duree_MAX, values[24] * values[25]);
        _time_Buffer_State_Ready = true;
        overlay?.FrameStats.Add(FormatCounts(_draw_Count, values[16] * values[17], _PSSetSamplers_All_Count, values[24] * values[25]));
    }
}
