/*
 * Pairs a string with the CultureInfo it belongs to, and moves that pair to and from an IDataNode.
 * The node holds the text in a "value" entry and the culture in the node's culture attribute.
 * LoadFrom needs both parts or it hands back the default, and SaveTo writes both.
 */
using System.Text;
using System.Globalization;

public class CultureString
{
    private string m_value;
    private readonly CultureInfo m_culture;

    public static CultureString LoadFrom ( IDataNode item, CultureString defaultValue )
    {
        // The default object itself is returned, not a copy, when the node is null, has no "value"
        // entry, or has no readable culture. With SettingsItem the invariant culture is saved as
        // an empty name and reads back as null, so it also ends here.
        CultureString retval = defaultValue;

        if ( item != null )
        {
            string val = item.GetString ( "value", null );
            CultureInfo culture = item.GetCulture ();

            if ( ( val != null ) && ( culture != null ) )
            {
                retval = new CultureString ( val, culture );
            }
        }

        return retval;
    }

    public void SaveTo ( IDataNode item )
    {
        if ( item != null )
        {
            item.SetValue ( "value", m_value );
            item.SetCulture ( m_culture );
        }
    }

    public CultureString ( string value, CultureInfo culture )
    {
        m_value = value;
        m_culture = culture;
    }

    public CultureString ( CultureString cultureString )
    {
        m_value = cultureString.m_value;
        m_culture = cultureString.m_culture;
    }

    public string GetValue ()
    {
        return m_value;
    }

    public void SetValue ( string value )
    {
        if ( value != m_value )
        {
            m_value = value;
        }
    }

    public CultureInfo GetCulture ()
    {
        return m_culture;
    }

    public CultureString Clone ()
    {
        return new CultureString ( this );
    }

    public override string ToString ()
    {
        // A null value prints as an empty string, so ToString never returns null.
        if ( m_value == null )
        {
            return string.Empty;
        }
        return m_value;
    }
}
