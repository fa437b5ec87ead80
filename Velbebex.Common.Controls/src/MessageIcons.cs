/*
 * Loads three 16×16 icons (error, warning and information) from embedded resources once, in the
 * static constructor, and hands out the same shared instances to every caller. The private
 * constructor keeps the class from being instantiated.
 */
using System.Drawing;

public class MessageIcons
{
    private static readonly Icon s_ErrorIcon;
    private static readonly Icon s_WarningIcon;
    private static readonly Icon s_InformationIcon;

    #region Constructors

    private MessageIcons()
    {
    }

    #endregion

    #region Constructors

    static MessageIcons()
    {
        // Resource names must match the embedded names exactly, including the namespace and folder
        // prefix.
        var stream = typeof(MessageIcons).Assembly.GetManifestResourceStream("Velbebex.Common.Controls.Icons.error.ico");
        s_ErrorIcon = new Icon(stream, 16, 16);

        stream = typeof(MessageIcons).Assembly.GetManifestResourceStream("Velbebex.Common.Controls.Icons.warning.ico");
        s_WarningIcon = new Icon(stream, 16, 16);

        stream = typeof(MessageIcons).Assembly.GetManifestResourceStream("Velbebex.Common.Controls.Icons.information.ico");
        s_InformationIcon = new Icon(stream, 16, 16);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Each getter returns the one shared instance, so a caller that disposes it affects every
    /// other user.
    /// </summary>
    public static Icon GetErrorIcon() { return s_ErrorIcon; }
    public static Icon GetWarningIcon() { return s_WarningIcon; }
    public static Icon GetInformationIcon() { return s_InformationIcon; }

    #endregion
}
