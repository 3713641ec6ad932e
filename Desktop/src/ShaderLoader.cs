/// <summary>
/// Compiles the shaders of the overlay renderers ahead of their first frame, on the thread that
/// creates the device while the other renderables are built on a worker (ViewRenderer.CreateRenderables).
/// </summary>
public static class ShaderLoader
{
	public static void PreloadShaders()
	{
		ShaderHelper.ShadingEffect.InitializeShaders();
		SceneRenderer.Preload();
		ShaderCollection.GetInstance();
	}
}
