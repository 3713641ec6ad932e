/// <summary>
/// Mip 0 of a texture mapped for reading: its row pitch and a read-only stream over Height rows.
/// Disposing closes the stream only; the texture is unmapped by the caller.
/// </summary>
internal sealed class MappedTexture : System.IDisposable
{
	public int RowPitch;
	public Vortice.DataStream Data;

	public int Pitch => RowPitch;
	public Vortice.DataStream qkx => Data;
	public Vortice.DataStream Stream => Data;

	public void Dispose() => Data?.Dispose();
}
