using System;
using System.Collections.Generic;

/// <summary>
/// The toolbar's tools, found by type: a rebuild clears the shown set, adds the tools of the
/// current view with their models, and b() shows those tools and hides the rest.
/// </summary>
internal class ToolbarSet
{
	private readonly List<VisibilityPresenterBase> tools = new List<VisibilityPresenterBase>();
	private readonly Dictionary<VisibilityPresenterBase, object> shown = new Dictionary<VisibilityPresenterBase, object>();
	private CaptureWindow2 captureWindow;
	private ColourConfig colours;

	/// <summary>
	/// Adds a tool to the set.
	/// </summary>
	public void a(VisibilityPresenterBase tool)
	{
		tools.Add(tool);
	}

	/// <summary>
	/// The device the tools added without a model of their own are shown over.
	/// </summary>
	public void a(CaptureWindow2 captureWindow)
	{
		this.captureWindow = captureWindow;
	}

	public void a(ColourConfig colours)
	{
		this.colours = colours;
	}

	public void a(Type toolType)
	{
		a(toolType, captureWindow);
	}

	/// <summary>
	/// Shows the tools of the given type (a class or an interface they implement) over model at the next b().
	/// </summary>
	public void a(Type toolType, object model)
	{
		foreach (VisibilityPresenterBase tool in tools)
		{
			if (toolType.IsInstanceOfType(tool))
			{
				shown[tool] = model;
			}
		}
	}

	/// <summary>
	/// Ends a rebuild: the added tools get their models and colours and are shown, the others hidden.
	/// </summary>
	public void b()
	{
		foreach (VisibilityPresenterBase tool in tools)
		{
			object model;
			bool show = shown.TryGetValue(tool, out model);
			if (show)
			{
				if (tool is IModelPresenter presenter)
					presenter.SetModel(model);
				if (tool is IVisibilityConfigurable configurable && colours != null)
					configurable.SetColoursConfig(colours);
			}
			tool.Visibility = show;
		}
	}

	public void c()
	{
		shown.Clear();
	}

	/// <summary>
	/// Takes every tool off its model, which turns its controls off.
	/// </summary>
	public void d()
	{
		foreach (VisibilityPresenterBase tool in tools)
		{
			if (tool is IModelPresenter presenter)
				presenter.SetModel(null);
		}
	}
}
