/// <summary>
/// The camera every renderable draws with: the view (world to camera) and the Direct3D projection
/// the page sets through Commands.ChangeCamera, and the matrices derived from them. Matrices act on
/// row vectors, so a point goes through the view first: viewProjection = view * projection. The
/// renderers ask for the same matrices under several names.
/// </summary>
public static class RenderSettings
{
	private static Matrix4x4 view = Matrix4x4.Identity();
	private static Matrix4x4 projection = Matrix4x4.Identity();
	private static Matrix4x4 inverseView = Matrix4x4.Identity();
	private static Matrix4x4 viewProjection = Matrix4x4.Identity();

	public static void SetView(Matrix4x4 value)
	{
		view = value;
		UpdateMatrices();
	}

	public static void SetProjection(Matrix4x4 value)
	{
		projection = value;
		UpdateMatrices();
	}

	/// <summary>Recomputes the derived matrices from the view and the projection.</summary>
	public static void UpdateMatrices()
	{
		inverseView = Matrix4x4.Inverse(view);
		viewProjection = view * projection;
	}

	public static Matrix4x4 GetView() => view;
	public static Matrix4x4 GetViewMatrix() => view;
	public static Matrix4x4 GetCameraTransform() => view;
	public static Matrix4x4 GetStaticCameraMatrix() => view;
	public static Matrix4x4 GetViewOrigin() => view;

	public static Matrix4x4 GetProjection() => projection;
	public static Matrix4x4 GetProjectionMatrix() => projection;
	public static Matrix4x4 GetModelMatrix() => projection;
	public static Matrix4x4 GetPerspectiveViewMatrix() => projection;
	public static Matrix4x4 GetViewExtent() => projection;

	public static Matrix4x4 GetViewProjection() => viewProjection;
	public static Matrix4x4 GetClipViewProjection() => viewProjection;

	public static Matrix4x4 GetInverseViewMatrix() => inverseView;
	public static Matrix4x4 GetStaticNormalMatrix() => inverseView;

	/// <summary>Clip planes are given in world space and tested in camera space.</summary>
	public static Matrix4x4 GetClipTransform() => view;
	public static Matrix4x4 GetClipNormalMatrix() => view;
	public static Matrix4x4 GetModelTransform() => view;
}
