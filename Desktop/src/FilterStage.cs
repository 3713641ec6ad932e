/*
 * Runs a Direct3D 11 compute pass that filters a scene's instances against an overlay view. The
 * constructor builds a shader library keyed by FilterKind on the shared device. FilterInstances
 * binds the scene's four views plus the overlay, dispatches enough groups to cover every item, and
 * then unbinds them.
 */
using System.Text;
using Vortice.Direct3D11;
using WinDX.DXUtils;

public sealed class FilterStage
{
    readonly ShaderLibrary<EmptyEnum, EmptyEnum, FilterKind> shaders;
    public FilterStage()
    {
        this.shaders = CreateShaders();
    }
    static ShaderLibrary<EmptyEnum, EmptyEnum, FilterKind> CreateShaders()
    {
        // The three arguments after the device are strings resolved by number at run time, and the
        // two macros are compiled into every shader in the library.
        return new ShaderLibrary<EmptyEnum, EmptyEnum, FilterKind>(GraphicsDevice.Device11, StringResolver.GetString(1490370989), StringResolver.GetString(1490370904), StringResolver.GetString(1490419578), null, new ShaderMacro2[] { CommonShaderMacros.tra, TokenSet.SecondaryToken });
    }
    public static void InitializeFilterPipeline()
    {
        CreateShaders();

    }

    /// <summary>Filters the scene's instances through the overlay's slots (hidden items drop out).</summary>
    public void FilterInstances(Containers scene, ID3D11ShaderResourceView overlay)
    {
        ID3D11DeviceContext context = GraphicsDevice.Context11;
        context.CSSetShader(this.shaders.GetComputeShader(FilterKind.CS_FilterInstances));
        // The shader reads these by slot, so the order of the array is the binding contract:
        // bounds 0, placement 1, id 2, slot 3, overlay 4.
        context.CSSetShaderResources(0, new ID3D11ShaderResourceView[] { scene.GetBoundsView(), scene.GetPlacementView(), scene.GetIdView(), scene.GetSlotView(), overlay });
        // Integer division rounds the item count up to whole groups of 64. For example, 100 items
        // gives 163 / 64 = 2 groups.
        context.Dispatch((scene.GetItemCount() + 63) / 64, 1, 1);
        // Clears exactly the five slots bound above. This keeps the views from staying bound to
        // the compute stage after the call returns.
        context.CSUnsetShaderResources(0, 5);
    }




    /// <summary>
    /// The type is forced to 16 bytes although its two ints fill only 8.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16, Pack = 16)]
    struct PaddedSize
    {
        public int Width;
        public int Height;
    }

    /// <summary>
    /// Key passed to GetComputeShader to select a compiled compute shader from the library.
    /// </summary>
    enum FilterKind
    {
        CS_FilterInstances,
    }



}
