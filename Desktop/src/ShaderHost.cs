using System.Runtime.InteropServices;
using Vortice.Direct3D11;

  /// <summary>
  /// Хранитель вычислительного шейдера.
  /// </summary>
  public sealed class ShaderHost
  {
    /// <summary>
    /// Закрытая структура из двух целых чисел.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 16)]
    private struct IntPair
    {
      /// <summary>
      /// Size = 16 pads the two ints to 16 bytes, since Direct3D 11 constant buffers must be
      /// multiples of 16 bytes.
      /// </summary>
      public int First;
      public int Second;
    }

    /// <summary>
    /// Перечисление стадий шейдера, занимает 4 байта.
    /// </summary>
    public enum ShaderStage : int
    {
      CS_TaskShader = 0
    }

    /// <summary>
    /// Закрытое поле библиотеки шейдеров.
    /// </summary>
    private ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ShaderHost.ShaderStage> _shaderLibrary;

    /// <summary>
    /// Создает библиотеку шейдеров.
    /// </summary>
    private static ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ShaderHost.ShaderStage> CreateShaderLibrary()
    {
      return new ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ShaderHost.ShaderStage>(
        (ID3D11Device)GraphicsDevice.Device11, StringResolver.GetString(1490384713), StringResolver.GetString(1490384648), StringResolver.GetString(1490419578), (string)null,
        new ShaderMacro2[] { CommonShaderMacros.tertiaryShader, TokenSet.SecondaryToken }
       );
    }

    /// <summary>
    /// Выполняет создание библиотеки шейдеров.
    /// </summary>
    public static void Initialize()
    {
      // The library is built on GraphicsDevice.Device11, so the device must exist before this
      // runs.
      CreateShaderLibrary();
    }
  }
