/*
 * Builds sprites from one bitmap set by visitor dispatch. CreateSprite hands itself to the back
 * buffer, the buffer calls the OperateOn overload for its own type, that overload stores the
 * sprite in a field, and CreateSprite returns it. GDI and bitmap buffers get a background-saving
 * wrapper unless DisableClip was called first; BackBuffer2 always gets a plain positioned sprite.
 */
namespace Velbebex.Common
{
	using System.Drawing;

	public sealed class BitmapSpriteFactory : ISpriteFactory, IBufferVisitor
	{

		private readonly SpriteBitmapSet impl;

		/// <summary>
		/// Taken from the bitmap and passed to BackgroundedSprite as the area to save.
		/// </summary>
		private Size size;

		private Size offset;

		private ISprite sprite;

		private bool saveBackground = true;

		public BitmapSpriteFactory(SizeF offset, SpriteBitmapSet spriteBitmaps)
		{
			impl = spriteBitmaps;
			size = spriteBitmaps.Bitmap.Size;
			this.offset = Size.Round(offset);
		}

		/// <summary>
		/// Affects only sprites created after this call.
		/// </summary>
		public void DisableClip()
		{
			saveBackground = false;
		}

		public ISprite CreateSprite(IBackBuffer backBuffer)
		{
			backBuffer.DispatchTo(this);
			// Returns whatever the dispatched overload just stored; the field is overwritten on
			// every call.
			return sprite;
		}

		public void OperateOn(BackBuffer2 context)
		{
			BitmapSprite pass1 = new BitmapSprite(impl.Bitmap, context);
			sprite = new PositionedSprite(this.offset, pass1);
		}

		public void OperateOn(BackBuffer backBuffer)
		{
			MaskedSprite pass1 = new MaskedSprite(backBuffer, impl.GetDeviceContext());
			if (saveBackground)
			{
				GdiBackgroundSaver pass2 = new GdiBackgroundSaver(backBuffer);
				sprite = new BackgroundedSprite(this.offset, size, pass1, pass2);
				return;
			}
			sprite = new PositionedSprite(this.offset, pass1);
		}

		public void OperateOn(BitmapBackBuffer backBuffer)
		{
			BitmapSprite pass1 = new BitmapSprite(impl.Bitmap, backBuffer);
			if (saveBackground)
			{
				BitmapBackgroundSaver pass2 = new BitmapBackgroundSaver(backBuffer);
				sprite = new BackgroundedSprite(this.offset, size, pass1, pass2);
				return;
			}
			sprite = new PositionedSprite(this.offset, pass1);
		}

	}
}
