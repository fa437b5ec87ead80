/*
 * Produces a name not already present in a list, comparing names case-insensitively in the
 * invariant culture. A free root is returned as it is. Otherwise numbered forms "root (N)" are
 * tried upward until one is free.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

public class UniqueNameGenerator
{
    private UniqueNameGenerator () { }

    public static string MakeUnique ( string root, IEnumerable<string> contents ) {
        int number = 2;
        string candidate = root;

        bool exists = UniqueNameGenerator.DoesExist ( candidate, contents );
        if ( true == exists )
        {
            // A taken name that already ends in a space and a bracketed number is split, so
            // counting resumes after it. For "Report (2)" the root becomes "Report" and the first
            // try is "Report (3)"; for plain "Report" the first try is "Report (2)".
            string pattern = @"^(\S.*)\s[(](\d+)[)]$";
            Regex regex = new Regex ( pattern, RegexOptions.Compiled );
            Match match = regex.Match ( candidate );
            if ( true == match.Success )
            {
                root = match.Groups[ 1 ].Value.Trim ();
                try
                {
                    number = Int32.Parse ( match.Groups[ 2 ].Value );
                    number++;
                }
                catch ( FormatException )
                {
                }
                catch ( OverflowException )
                {
                }
            }
        }

        while ( true == exists )
        {
            candidate = String.Format ( "{0} ({1})", root, number );
            number++;
            exists = UniqueNameGenerator.DoesExist ( candidate, contents );
        }

        return candidate;
    }

    private static bool DoesExist ( string candidate, IEnumerable<string> currentNames ) {
        bool retval = false;

        // Both sides are upper-cased with the invariant culture, so "report" and "REPORT" count as
        // the same name.
        string upperCandidate = candidate.ToUpper ( CultureInfo.InvariantCulture );
        var enumerator = currentNames.GetEnumerator ();
        while ( enumerator.MoveNext () )
        {
            string currentUpper = enumerator.Current.ToUpper ( CultureInfo.InvariantCulture );
            if ( upperCandidate == currentUpper )
            {
                retval = true;
                break;
            }
        }
        return retval;
    }
}
