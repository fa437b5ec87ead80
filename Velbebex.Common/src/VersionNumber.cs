/*
 * Holds a three-part version (breaking, forward-breaking, non-breaking) with parsing, ordering and
 * compatibility tests. Ordering compares the parts in turn, and the compatibility tests combine
 * that order with which part changed. The static comparisons accept null: IsEqual treats two nulls
 * as equal, and the relational tests return false when either side is null.
 */
using System;

public class VersionNumber
{
    private readonly int m_breaking;
    private readonly int m_forwardBreaking;
    private readonly int m_nonBreaking;

    public static VersionNumber Parse ( string versionNumber )
    {
        //
        // Valid version scenarios
        //
        // "1"
        // "1.0"
        // "1.0.0"
        string[] numbers = versionNumber.Split ( new[] { '.' }, 3, StringSplitOptions.RemoveEmptyEntries );
        if ( numbers.Length == 0 )
        {
            throw new FormatException ( "The version number was empty." );
        }

        int breakingVersion = int.Parse ( numbers[ 0 ] );

        int forwardBreakingVersion;
        if ( numbers.Length > 1 )
        {
            forwardBreakingVersion = int.Parse ( numbers[ 1 ] );
        }
        else
        {
            forwardBreakingVersion = 0;
        }

        int nonBreakingVersion;
        if ( numbers.Length > 2 )
        {
            nonBreakingVersion = int.Parse ( numbers[ 2 ] );
        }
        else
        {
            nonBreakingVersion = 0;
        }

        return new VersionNumber ( breakingVersion, forwardBreakingVersion, nonBreakingVersion );
    }

    public VersionNumber ( int breaking, int forwardBreaking, int nonBreaking )
    {
        m_breaking = breaking;
        m_forwardBreaking = forwardBreaking;
        m_nonBreaking = nonBreaking;
    }

    public bool IsBreakingUpgradeTo ( VersionNumber others )
    {
        if ( VersionNumber.IsEqual ( others, null ) )
        {
            return false;
        }

        bool retval = false;
        // True only when this version is older and the other raised the breaking part, or kept it
        // and raised the forward-breaking part. For 2.1.0 the result is true against 2.2.0 or
        // 3.0.0 and false against 2.1.9.
        if ( IsOlderThan ( others ) == true )
        {
            if ( others.m_breaking > m_breaking )
            {
                retval = true;
            }
            else if ( ( others.m_breaking == m_breaking ) && ( others.m_forwardBreaking > m_forwardBreaking ) )
            {
                retval = true;
            }
        }
        return retval;
    }

    public bool IsBreakingDowngradeFrom ( VersionNumber others )
    {
        if ( VersionNumber.IsEqual ( others, null ) )
        {
            return false;
        }

        bool retval = false;
        // True only when the other is older and has a lower breaking part. For 2.3.0 the result is
        // true against 1.9.0 and false against 2.1.0.
        if ( others.IsOlderThan ( this ) == true )
        {
            retval = ( others.m_breaking < m_breaking );
        }
        return retval;
    }

    public bool IsOlderThan ( VersionNumber others )
    {
        bool retval = false;
        if ( IsNotEqual ( others, null ) )
        {
            // Compares the parts in order and decides at the first that differs, so 1.2.9 is older
            // than 1.3.0; a null argument gives false.
            if ( m_breaking < others.m_breaking )
            {
                retval = true;
            }
            else if ( m_breaking == others.m_breaking )
            {
                if ( m_forwardBreaking < others.m_forwardBreaking )
                {
                    retval = true;
                }
                else if ( ( m_forwardBreaking == others.m_forwardBreaking ) && ( m_nonBreaking < others.m_nonBreaking ) )
                {
                    retval = true;
                }
            }
        }

        return retval;
    }

    public int GetBreaking ()
    {
        return m_breaking;
    }

    public override int GetHashCode ()
    {
        // Equal versions give equal hashes, but different versions can share one: 1.2.3 and 3.2.1
        // both give 0.
        return ( m_breaking ^ m_forwardBreaking ^ m_nonBreaking );
    }

    #region Equality
    public override bool Equals ( object obj )
    {
        // Also false for null, because the is test fails on null.
        if ( !( obj is VersionNumber ) )
        {
            return false;
        }

        return IsSameVersion ( (VersionNumber)obj );
    }

    public bool IsSameVersion ( VersionNumber other )
    {
        if ( ReferenceEquals ( other, null ) )
        {
            return false;
        }

        return ( ( m_breaking == other.m_breaking ) && // Breaking means not backwards compatible
                 ( m_forwardBreaking == other.m_forwardBreaking ) && // forward breaking means not forwards compatibile.
                 ( m_nonBreaking == other.m_nonBreaking ) );
    }

    public static bool IsEqual ( VersionNumber left, VersionNumber right )
    {
        if ( ReferenceEquals ( left, null ) && ReferenceEquals ( right, null ) )
        {
            return true;
        }
        else if ( ReferenceEquals ( left, null ) == false )
        {
            return left.IsSameVersion ( right );
        }
        // Reached only when left is null and right is not; IsSameVersion(null) returns false.
        return right.IsSameVersion ( left );
    }

    public static bool IsNotEqual ( VersionNumber left, VersionNumber right )
    {
        return ( IsEqual ( left, right ) == false );
    }
    #endregion // Equality

    #region Relational Comparisons
    public static bool IsLessThan ( VersionNumber left, VersionNumber right )
    {
        if ( VersionNumber.IsEqual ( left, null ) )
        {
            return false;
        }
        return left.IsOlderThan ( right );
    }

    public static bool IsLessThanOrEqual ( VersionNumber left, VersionNumber right )
    {
        // Unlike IsEqual, two nulls give false here.
        if ( ReferenceEquals ( left, null ) || ReferenceEquals ( right, null ) )
        {
            return false;
        }
        return IsLessThan ( left, right ) || IsEqual ( left, right );
    }

    public static bool IsGreaterThan ( VersionNumber left, VersionNumber right )
    {
        if ( VersionNumber.IsEqual ( right, null ) )
        {
            return false;
        }
        return right.IsOlderThan ( left );
    }

    public static bool IsGreaterThanOrEqual ( VersionNumber left, VersionNumber right )
    {
        if ( ReferenceEquals ( left, null ) || ReferenceEquals ( right, null ) )
        {
            return false;
        }
        return IsGreaterThan ( left, right ) || IsEqual ( left, right );
    }
    #endregion // Relational Comparisons

    public override string ToString ()
    {
        // Always three parts, so Parse("1").ToString() is "1.0.0".
        return String.Format ( "{0}.{1}.{2}", m_breaking, m_forwardBreaking, m_nonBreaking );
    }
}
