using System.Diagnostics;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
internal class UiLog
{
  private UiLog()
  {
  }

  public static void Write(string format, params object[] args)
  {
    // A format placeholder with no matching entry in args makes string.Format throw.
    Log.a(TraceLevel.Info, string.Format(format, args), "UI");
  }
}
