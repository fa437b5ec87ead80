/*
 * Static helpers: Write formats a message and logs it at Info level under the "UI" category, and
 * HasChanged compares two lists element by element.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
internal class UiLog
{
  private UiLog()
  {
  }

  /// <summary>
  /// Format is always parsed, even with no args, so a stray brace throws FormatException.
  /// </summary>
  public static void Write(string format, params object[] args)
  {
    Log.Write(TraceLevel.Info, string.Format(format, args), "UI");
  }

  /// <summary>
  /// True when the shown list is missing or differs from the current choices.
  /// </summary>
  public static bool HasChanged<T>(IList<T> current, IList<T> shown)
  {
    // A non-null shown with a null current throws rather than returning.
    if (shown == null || shown.Count != current.Count)
    {
      return true;
    }
    for (int i = 0; i < current.Count; i++)
    {
      if (!EqualityComparer<T>.Default.Equals(current[i], shown[i]))
      {
        return true;
      }
    }
    return false;
  }
}
