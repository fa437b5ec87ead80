/*
 * Writes progress bars and word-wrapped or truncated text to the console. Cursor moves and
 * window-width reads happen only when AppHost.c() returns true; otherwise progress drawing is
 * skipped and wrapping assumes 80 columns. DrawProgressBar draws every step from 0 to 98 in one
 * call. FinishProgressBar then moves back to that line to show 98 to 100 percent. The bar uses
 * brackets at columns 0 and 32, 30 cells between them and status text from column 35.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;
using System.IO;
using Velbebex.GarraRio.Properties;

/// <summary>
/// Console output helpers for progress bars and wrapped text.
/// </summary>
static class ConsoleProgress
{
    internal static readonly Queue<FileOperation> messageQueue = new Queue<FileOperation>();

    #region Static services

    public static void DrawProgressBar(string message)
    {
        System.Console.WriteLine("");

        // Redraws the same line for each step, leaving the bar at 98 of 98 once the loop ends.
        for (int i = 0; i <= 98; i++)
        {
            PossiblyPrintProgressBar(i, 98, message);
        }

        System.Console.WriteLine("");
    }

    public static void FinishProgressBar(bool hasCompleted)
    {
        if (hasCompleted && AppHost.c())
        {
            // Steps back onto the bar line above the trailing blank WriteLine and overwrites the
            // percentage at column 35 with 98, 99 and then 100.
            System.Console.CursorTop--;
            System.Console.BackgroundColor = ConsoleColor.Black;
            for (int i = 98; i <= 100; i++)
            {
                System.Console.CursorLeft = 35;
                System.Console.Write(i + "%");
            }    
        }
        System.Console.WriteLine("");
    }

    public static void WriteLine(string message)
    {
        WriteWrapped(message, false);
    }

    public static void WriteWrapped(string message, bool writeToError)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        // Uses the console width when AppHost.c() is true and 80 columns otherwise; errors go to
        // standard error.
        int length = (AppHost.c()) ? System.Console.WindowWidth : 80;
        TextWriter textWriter = (writeToError) ? System.Console.Error : System.Console.Out;

        // Splits on CR and LF separately and drops empty entries, so blank lines in the message
        // are not printed.
        string[] lines = message.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        foreach (string line in lines)
        {
            if (line.Length <= length)
            {
                textWriter.WriteLine(line);
                continue;
            }

            // 20 is to start further from the console window over what it would be at 0
            var leadingIdent = new string(' ', 20);
            bool first = true;

            int start = 0;
            // Breaks each chunk at the last space inside the width, or cuts at the full width when
            // there is none. After the first, unindented chunk the width shrinks by 20 so that
            // indented lines fit: an 80-column, 150-character line prints up to 80 characters,
            // then chunks of up to 60 after 20 spaces.
            while (((line.Length - start) > length))
            {
                int maxLength = Math.Min((line.Length - start), length);
                int ind = line.Substring(start, maxLength).LastIndexOf(' ');
                if (ind < 0)
                {
                    ind = maxLength;
                }
                if (first)
                {
                    textWriter.WriteLine(line.Substring(start, ind));
                    length -= 20;
                    first = false;
                }
                else
                {
                    textWriter.WriteLine(leadingIdent + line.Substring(start, ind));
                }

                start += ind;

                // Skips the spaces at the break so the next chunk does not start with them.
                for (; ((start < line.Length) && (line[start] == ' ')); start++)
                {
                    ;
                }
            }

            // The remaining tail is printed with the same 20-space indent.
            if ((line.Length - start) <= length)
            {
                textWriter.WriteLine(leadingIdent + line.Substring(start));
            }

            // Restores the width reduced after the first chunk before the next input line is
            // wrapped.
            length += 20;

        }
    }

    public static void WriteTruncated(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        // Trims to one less than the window width so the text does not wrap, and writes no
        // newline.
        var str = (AppHost.c() && (message.Length > (System.Console.WindowWidth - 1))) ? message.Substring(0, System.Console.WindowWidth - 1) : message;
        System.Console.Write(str);
    }
    #endregion //Static services

    private static void PossiblyPrintProgressBar(int percentage, int total, string functionName)
    {
        try
        {
            if (AppHost.c())
            {
                string printMsg;

                // Windows narrower than 40 columns show only the percentage text, with no bar.
                if (System.Console.WindowWidth < 40)
                {
                    System.Console.CursorLeft = 0;
                    printMsg = percentage + "% " + Resources.cI() + " " + functionName;
                    if (printMsg.Length > System.Console.WindowWidth)
                    {
                        printMsg = printMsg.Substring(0, System.Console.WindowWidth);
                    }
                    System.Console.Write(printMsg);
                }
                else
                {
                    System.Console.CursorLeft = 0;
                    System.Console.Write("[");

                    System.Console.CursorLeft = 32;
                    System.Console.Write("]");

                    System.Console.CursorLeft = 1;
                    // Scales percentage to 30 cells: with total 98 and percentage 49, 30/98*49 =
                    // 15 gray cells, and the remaining 15 cells up to column 30 are painted black.
                    float preEnd = (float)30 / (float)total;

                    int count = 1;
                    for (int preProgress = 0; preProgress < preEnd * percentage; preProgress++)
                    {
                        System.Console.BackgroundColor = ConsoleColor.Gray;
                        System.Console.CursorLeft = count++;
                        System.Console.Write(" ");
                    }
                    for (int preProgress = count; preProgress < 31; preProgress++)
                    {
                        System.Console.BackgroundColor = ConsoleColor.Black;
                        System.Console.CursorLeft = count++;
                        System.Console.Write(" ");
                    }
                    System.Console.CursorLeft = 35;
                    System.Console.BackgroundColor = ConsoleColor.Black;

                    // The text is cut to the width left after the 36 columns taken by the bar
                    // area.
                    printMsg = percentage + "%  " + Resources.cI() + " " + functionName;
                    if (printMsg.Length > (System.Console.WindowWidth - 36))
                    {
                        printMsg = printMsg.Substring(0, System.Console.WindowWidth - 36);
                    }
                    System.Console.Write(printMsg);
                }
            }
        }
        catch (IOException)
        {
            // This happens if we have redirected the output to file. 
            // Even when we do check if output is redirected.
        }
    }
}
