/// <summary>
/// Event callback that receives the IDocumentWindow involved.
/// </summary>
internal delegate void WindowHandler(IDocumentWindow window);
