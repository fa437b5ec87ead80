/*
 * Creates delegate-drawn sprites through the same back-buffer visitor dispatch as
 * BitmapSpriteFactory, but supports only BackBuffer2. The other buffer types throw
 * NotSupportedException, so CreateSprite fails for them.
 */
namespace Velbebex.Common
{
	using System;
	using System.Drawing;

	public sealed class DrawMethodSpriteFactory : ISpriteFactory, IBufferVisitor
	{

		private readonly DelegateSprite.SpriteDrawCallback drawMethod;

		private Size offset;

		private ISprite sprite;

		private readonly object state;

		public DrawMethodSpriteFactory(SizeF offset, DelegateSprite.SpriteDrawCallback drawMethod, object state)
		{
			this.drawMethod = drawMethod;
			this.state = state;
			this.offset = Size.Round(offset);
		}

		public ISprite CreateSprite(IBackBuffer backBuffer)
		{
			backBuffer.DispatchTo(this);
			return sprite;
		}

		public void OperateOn(BackBuffer2 context)
		{
			// The callback draws on the context's Graphics and receives the state object given to
			// the constructor.
			DelegateSprite pass1 = new DelegateSprite(this.drawMethod, context.GetGraphics(), state);
			sprite = new PositionedSprite(this.offset, pass1);
		}

		public void OperateOn(BackBuffer backBuffer)
		{
			throw new NotSupportedException();
		}

		public void OperateOn(BitmapBackBuffer backBuffer)
		{
			throw new NotSupportedException();
		}

	}
}
