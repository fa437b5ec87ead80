/*
 * Shows multi-line text in a borderless top-level popup that never takes activation and lets mouse
 * input fall through to what lies beneath. Setting Text or Font splits the text on newlines,
 * resizes the control to fit and repaints. Painting draws a black border, then each line one font
 * height apart. With a positive timeout, becoming visible starts a timer whose first tick hides
 * the popup, and hiding stops it. ShowTip makes sure a handle exists before showing the window
 * through native calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Tooltip-like popup window that can hide itself after a timeout.
/// </summary>
public class AutoHideToolTip : Control
{
    const int WS_EX_TOPMOST = 0x00000008;
    const int WS_EX_TOOLWINDOW = 0x00000080;
    const int WS_EX_NOACTIVATE = 0x08000000;
    const int WM_NCHITTEST = 0x0084;
    const int HTTRANSPARENT = -1;

    /// <summary>
    /// Cached split of Text. It is rebuilt on text and font changes before sizing, and read by both
    /// painting and sizing.
    /// </summary>
    string[] lines;
    /// <summary>
    /// Null when the timeout is not positive. OnVisibleChanged checks for null before starting or
    /// stopping it.
    /// </summary>
    Timer timer;
    /// <summary>
    /// Timeout is how long the tip should remain displayed. Use 0 to indicate that it
    /// should remain visible until Hide is called
    /// </summary>
    /// <param name="timeout">Timeout in milliseconds</param>
    public AutoHideToolTip( int timeout )
    {
        // Not selectable so the tip cannot take focus. User-painted and double-buffered so OnPaint
        // draws it without flicker.
        this.SetStyle( ControlStyles.Selectable, false );
        this.SetStyle( ControlStyles.DoubleBuffer, true );
        this.SetStyle( ControlStyles.UserPaint, true );
        this.Font = new Font( FontFamily.GenericSansSerif, 8.25f, FontStyle.Regular );
        // Any timeout of zero or below, not only 0, disables auto-hide.
        if ( timeout > 0 )
        {
            timer = new Timer();
            timer.Interval = timeout;
            timer.Tick += new EventHandler( Tick );
        }
        else
            timer = null;
        this.BackColor = SystemColors.Info;
    }

    protected override void OnVisibleChanged( System.EventArgs e )
    {
        base.OnVisibleChanged( e );
        if ( this.Visible )
        {
            if ( timer != null )
                timer.Start();
        }
        else
            if ( timer != null )
                timer.Stop();
    }

    void Tick( object sender, EventArgs e )
    {
        // Stops the timer so it cannot fire again. Hide then raises OnVisibleChanged, which stops
        // it as well.
        timer.Stop();
        this.Hide();
    }

    protected override void OnTextChanged( System.EventArgs e )
    {
        base.OnTextChanged( e );
        lines = getLines();
        // Must run after getLines, because pixelSize measures the cached lines.
        Size textsize = pixelSize();
        this.Size = textsize;
        Refresh();
    }

    protected override void OnSystemColorsChanged( System.EventArgs e )
    {
        base.OnSystemColorsChanged( e );
        this.Invalidate();      // Repaint in case system colors are changed
    }

    protected override void OnFontChanged( System.EventArgs e )
    {
        base.OnFontChanged( e );
        this.lines = getLines();
        this.Size = pixelSize();
        this.Refresh();      // Repaint in case font is changed
    }

    protected override void OnPaint( System.Windows.Forms.PaintEventArgs e )
    {
        base.OnPaint( e );
        paintToast( e.Graphics );
    }

    void paintToast( System.Drawing.Graphics g )
    {
        // Width-1 and Height-1 keep the one-pixel outline inside the client area.
        g.DrawRectangle( Pens.Black, 0, 0, this.Width - 1, this.Height - 1 );
        // Starts at 1 so the first line clears the top border.
        float y = 1;

        using ( SolidBrush fontBrush = new SolidBrush( SystemColors.InfoText ) )
            foreach ( string line in lines )
            {
                g.DrawString( line, this.Font, fontBrush, 0f, y );
                y += this.Font.Height;
            }
    }

    Size pixelSize()
    {
        using ( Graphics gfx = this.CreateGraphics() )
        {
            float height = 1;
            float width = 0;
            foreach ( string line in lines )
            {
                height += this.Font.Height;
                SizeF textSize = gfx.MeasureString( line, Font );
                width = Math.Max( width, textSize.Width );
            }
            // Pads for the border. For example, two lines at font height 13 with the widest
            // measuring 40.6 give width 43.6, cast to 43, and height 1+26+2 = 29.
            width += 3;
            height += 2;
            Size textSize2 = new System.Drawing.Size( ( int )width, ( int )height );

            return textSize2;
        }
    }

    string[] getLines()
    {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        int start = 0;
        int lineEnd;

        do
        {
            // Splits on "\n" only, so a preceding "\r" stays on the line. "a\n" yields just "a",
            // "a\n\nb" yields "a", "" and "b", and empty text yields an empty array.
            lineEnd = this.Text.IndexOf( "\n", start );
            if ( lineEnd > -1 )
            {
                lines.Add( this.Text.Substring( start, lineEnd - start ) );
                start = lineEnd + 1;
            }
            else if ( start < this.Text.Length )
                lines.Add( this.Text.Substring( start, this.Text.Length - start ) );
        }
        while ( lineEnd > -1 );

        return ( string[] )lines.ToArray( typeof( string ) );
    }

    public void ShowTip()
    {
        // Make sure the window handle has been created
        if ( this.Handle == IntPtr.Zero )
            this.CreateControl();

        NativeMenu.SetParent( this.Handle, IntPtr.Zero );
        NativeMenu.ShowWindow( this.Handle, 1 );
    }

    protected override System.Windows.Forms.CreateParams CreateParams
    {
        get
        {
            CreateParams parms = base.CreateParams;
            // The three flag bits are distinct, so adding them equals OR-ing them. The result is a
            // window that stays on top, takes no activation and is shown as a tool window.
            parms.ExStyle |= WS_EX_NOACTIVATE + WS_EX_TOPMOST + WS_EX_TOOLWINDOW;
            // A zero parent creates a top-level window rather than a child of the containing form.
            parms.Parent = IntPtr.Zero;
            return parms;
        }
    }

    protected override void WndProc( ref System.Windows.Forms.Message m )
    {
        // Let mouse input pass through to the window underneath
        if ( m.Msg == WM_NCHITTEST )
        {
            m.Result = ( IntPtr )HTTRANSPARENT;
            return;
        }

        base.WndProc( ref m );
    }
}
