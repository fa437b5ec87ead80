using System.IO;

/// <summary>
/// This class represents breaking an alarm command line into it's constituent parts.
/// </summary>
class ExecutablePathParser
{
    public readonly string Arguments;
    public readonly string ExecutablePath;
    public readonly bool IsValid;

    public ExecutablePathParser(string input)
    {
        // Tries each prefix that ends before a space, shortest first. For C:\My Tools\a.exe -x it
        // tests C:\My, then C:\My Tools\a.exe, and Arguments becomes "-x".
        int pos = input.IndexOf(' ');
        // A space at index 0 ends the loop at once.
        while (pos > 0)
        {
            // Hunt forward on for each string until we find a file path that we can create an exe argument from.
            var left = input.Substring(0, pos);
            if (File.Exists(left))
            {
                ExecutablePath = left;
                // A trailing single space gives empty Arguments.
                Arguments = (pos < input.Length - 1) ? input.Substring(pos + 1, input.Length - pos - 1) : string.Empty;
                IsValid = true;
                break;
            }

            pos = input.IndexOf(' ', pos + 1);
        }

        // When no prefix matched, the whole input is tried as a path with no arguments. A null
        // input throws at IndexOf.
        if (pos < 0 && File.Exists(input))
        {
            ExecutablePath = input;
            Arguments = string.Empty;
            IsValid = true;
        }

    }


    public static bool HasExecutable(string input)
    {
        var inputP = new ExecutablePathParser(input);
        return inputP.IsValid;
    }
}
