using System;
using System.Text.RegularExpressions;
using System.Globalization;

public class NaturalComparer
{
    private static readonly Regex m_Tokens;

    static NaturalComparer ()
    {
        /*
            * Description
            * ^ asserts position at start of the string
            * Match either a single character outside the range “0” to “9”
            *  or a run of one or more characters in the range “0” to “9”
            *  and capture each match into backreference number 1
            * Quantifier: * Between zero and unlimited times
            * $ asserts position at end of the string
            */
        m_Tokens = new Regex ( @"^((?:[^0-9])|(?:[0-9]+))*$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant );
    }

    private NaturalComparer ()
    {
    }

    /// <summary>
    /// Compares two version number strings, that may contain multiple
    /// labels spearated by punctuation.
    /// </summary>
    /// <param name="stringLeft"></param>
    /// <param name="stringRight"></param>
    /// <returns>-1: stringLeft &lt; stringRight ; 0: stringLeft == stringRight ; 1: stringLeft &gt; stringRight </returns>
    public static int Compare ( string stringLeft, string stringRight )
    {
        // <summary>
        // Algorithm:
        // 
        // Like many version number schmes the strings have major, minor, and possibly 'dot' release number them.
        // We pass each string looking for a change from a number and a letter.
        // Once we find a change in character case, we know we are at the beginning of a string lable and we
        // compare the series of labels for less than, greater than, or equal to. 
        //
        // If numbers are found between the puncuations we compare them numeric instead of 
        // alphatically so 'Alpha10' sorts greater than 'Alpha2'
        //
        // </summary>

        int position = 0;
        /*
        * - 1: x < y, 
        *   0: x == y, 
        *   1: x > y. 
        * Note that the sorting functions of any one utility need be consistent with each other, 
        * they do not all have to use the same convention. 
        */
        int result = 0;

        // The pattern matches any string, splitting it into single non-digit characters and runs
        // of digits. Example: "Alpha10" becomes A,l,p,h,a,10.
        Match tokensLeft = m_Tokens.Match ( stringLeft );
        CaptureCollection tokenListLeft = tokensLeft.Groups[ 1 ].Captures;

        Match tokensRight = m_Tokens.Match ( stringRight );
        CaptureCollection tokenListRight = tokensRight.Groups[ 1 ].Captures;
        // This is the index into the right-hand tokens and moves in step with position.
        int tokenListRightCount = 0;

        while ( ( result == 0 ) &&
                ( position < tokenListLeft.Count ) && ( tokenListRightCount < tokenListRight.Count ) )
        {
            if ( DoIsNumber ( tokenListLeft[ position ].Value ) == true )
            {
                if ( DoIsNumber ( tokenListRight[ tokenListRightCount ].Value ) == true )
                {
                    // If either number overflows long, the exception is caught. An unparsed side
                    // stays at MaxValue, so an overlong digit run compares as largest.
                    long leftInt = long.MaxValue;
                    long rightInt = long.MaxValue;

                    try
                    {
                        leftInt = Int64.Parse ( tokenListLeft[ position ].Value );
                        rightInt = Int64.Parse ( tokenListRight[ tokenListRightCount ].Value );
                    }
                    catch ( OverflowException )
                    {
                    }

                    if ( leftInt < rightInt )
                    {
                        result = -1;
                    }
                    else if ( leftInt > rightInt )
                    {
                        result = 1;
                    }
                }
                else
                {
                    // Numbers sort less than letters
                    result = -1;
                }
            }
            else
            {
                // Numbers sort less than letters
                if ( DoIsNumber ( tokenListRight[ tokenListRightCount ].Value ) == true )
                {
                    result = 1;
                }
                else
                {
                    // Letters are compared one character at a time, with case mattering, using the
                    // invariant culture.
                    int compval = String.Compare ( tokenListLeft[ position ].Value,
                        tokenListRight[ tokenListRightCount ].Value, false, CultureInfo.InvariantCulture );
                    if ( compval < 0 )
                    {
                        result = -1;
                    }
                    else if ( compval > 0 )
                    {
                        result = 1;
                    }
                }
            }
            position++;
            tokenListRightCount++;
        }

        // When all shared tokens are equal, the longer string sorts higher. Example: "1.2" is less
        // than "1.2a".
        if ( result == 0 )
        {
            if ( stringLeft.Length > stringRight.Length )
            {
                result = 1;
            }
            else if ( stringLeft.Length < stringRight.Length )
            {
                result = -1;
            }
        }

        return result;
    }

    static bool DoIsNumber ( string s )
    {
        // Char.IsNumber is also true for non-ASCII digits, which the regex never places in a digit
        // run. Such a character is still treated as a number token, and Int64.Parse then throws
        // FormatException, which is not caught.
        return ( Char.IsNumber ( s[ 0 ] ) );
    }
}
