/*
 * Lets callers set a minimum size and read the client rectangle.
 */
using System.Drawing;

internal interface IClientSized
{
	void SetMinimumSize(Size size);

	Rectangle GetClientRectangle();
}
