/// <summary>
/// The zoom tools of the toolbar, one call per button.
/// </summary>
internal interface IZoomController
{
	/// <summary>Selection tool.</summary>
	void a();

	/// <summary>Drag tool.</summary>
	void b();

	/// <summary>Zoom in tool.</summary>
	void c();

	/// <summary>Marquee zoom tool.</summary>
	void d();

	/// <summary>Zoom out tool.</summary>
	void e();

	/// <summary>Zoom to 100%.</summary>
	void f();

	/// <summary>Undo the last zoom.</summary>
	void g();
}
