/*
 * Disposable graph window contract for drawing and copying its back buffer, cursors, focus, a
 * popup views menu and selectable graphics.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal interface IGraphWindow : IDisposable
{
	void CopyBackBuffer();

	void ShowPopupViewsMenu(Point point);

	void SetCursor(object cursorKey);

	Cursor GetCursor();

	void DrawBackBuffer();

	IPointSelectable GraphicObjectSelectable { get; }

	void SetFocus();
}
