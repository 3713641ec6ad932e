/*
 * Wraps internal state and execution calls behind named methods. The state helpers forward to
 * inherited members with a fixed state value and keep flag. The TryExecute overloads clear the
 * given result containers, run the work and report the success flag.
 */
using Vortice.Mathematics;
using System.Buffers;
using System.Net.Http;

using qb =Serilog.Events.LogEventLevel;

using gfx = System.Runtime.CompilerServices;
using reg = System.Runtime.InteropServices;

using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

[Encoding(qwh.zqj|qwh.zqk)]
[Layout(rav.zsk)]
internal sealed class ProcessingSession : auj
{

    [gfx::MethodImpl(gfx::MethodImplOptions.AggressiveInlining)] internal void ApplyState(WxList list, ei state, bool keep) => sgs(list, state, keep);
    [gfx::MethodImpl(gfx::MethodImplOptions.AggressiveInlining)] public void ApplyBatch(bjw batch) => sgu(batch);
    [gfx::MethodImpl(gfx::MethodImplOptions.AggressiveInlining)] internal void SetState(afe target, ei state, bool keep) => sgt(target, state, keep);
    /// <summary>
    /// Reset and ResetAndKeep pass the same state and differ only in the keep flag.
    /// </summary>
    [gfx::MethodImpl(gfx::MethodImplOptions.AggressiveInlining)] public void Reset(afe target) => SetState(target, ei.__n0c21f406b5af963288bf133f, false);
    [gfx::MethodImpl(gfx::MethodImplOptions.AggressiveInlining)] public void ResetAndKeep(afe target) => SetState(target, ei.__n0c21f406b5af963288bf133f, true);
    [gfx::MethodImpl(gfx::MethodImplOptions.AggressiveInlining)] public void SetActive(afe target) { SetState(target, ei.__n3b1d268d673fd32a29b59784, false); }

    public bool TryExecute(adl source, pi options, afe output, afe errors)
    {
        output.Clear(); errors.Clear();
        // Any exception clears sev. sgi runs after the try either way, and on success the result
        // is sev as the called methods left it.
        try { shs(source, options); sjf(output, errors); }
        catch { sev = false; } sgi();return sev;
    }
    [gfx::MethodImpl(gfx::MethodImplOptions.AggressiveInlining)]
    public bool TryExecute(adl source, pi options, afe output) => TryExecute(source, options, output, new afe());
    public bool TryExecute(adl source, pi options, bdk output, afe errors)
    {
        output.eyc(); errors.Clear();
        try { seu = true; shs(source, options); sjj(output, errors); }
        catch { sev = false; } sgi();return sev;
    }
    [gfx::MethodImpl(gfx::MethodImplOptions.AggressiveInlining)]
    public bool TryExecute(adl source, pi options, bdk output) => TryExecute(source, options, output, new afe());
}
