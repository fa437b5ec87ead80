using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

/// <summary>
/// Cache pour rassembler les fonctions des curseurs actuellement sur l'interface graphique.
/// </summary>
public class CursorLibrary
{
    #region Fields
    /// <summary>
    /// Nom des différents curseurs dont on a besoin
    /// </summary>
    private static readonly string[] Cursors = new string[] { 
            "HandOpen", 
            "HandClosed",
            "ZoomIn",
            "ZoomOut",
            "ZoomMarquee",
            "TableHeaderResize",
            "ZoomInX", 
            "ZoomOutX",
            "ZoomMarqueeX"};

    /// <summary>
    /// The cache is filled once in the static constructor and only read afterwards. Every getter
    /// returns the same shared Cursor instance, keyed by the names in Cursors.
    /// </summary>
    private static readonly Hashtable m_cursorsCache = new Hashtable();

    #endregion

    #region Constructor
    /// <summary>
    /// Constructeur
    /// </summary>
    private CursorLibrary()
    {
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Constructeur static
    /// </summary>
    static CursorLibrary()
    {
        // Constructions de l'ensemble des curseurs sur l'interface graphique
        foreach (string cursorName in Cursors)
        {
            // The resource name is the fixed prefix, then the cursor name, then ".cur". A new
            // cursor needs both an entry in Cursors and a matching embedded resource.
            Stream cursorFileStream = typeof(CursorLibrary).Assembly.GetManifestResourceStream("Velbebex.Common.Controls.Cursors." + cursorName + ".cur");
            if (cursorFileStream == null)
            {
                // This is thrown from the static constructor, so the first use of CursorLibrary
                // fails with a TypeInitializationException. The type then stays unusable in that
                // application domain.
                throw new System.ApplicationException("Undefined cursor");
            }
            Cursor cursor = new Cursor(cursorFileStream);
            m_cursorsCache[cursorName] = cursor;
        }
    }

    #endregion

    #region Public properties
    /// <summary>
    /// Curseur pour "déplacement"
    /// </summary>
    public static Cursor HandOpenCursor()
    {
        return (Cursor)m_cursorsCache["HandOpen"];
    }

    /// <summary>
    /// Curseur pour "déplacement"
    /// </summary>
    public static Cursor HandClosedCursor()
    {
        return (Cursor)m_cursorsCache["HandClosed"];
    }

    /// <summary>
    /// Curseur pour "zoomIn"
    /// </summary>
    public static Cursor ZoomInCursor()
    {
        return (Cursor)m_cursorsCache["ZoomIn"];
    }

    /// <summary>
    /// Curseur pour "zoomOut"
    /// </summary>
    public static Cursor ZoomOutCursor()
    {
        return (Cursor)m_cursorsCache["ZoomOut"];
    }

    /// <summary>
    /// Curseur pour "zoomMarquee"
    /// </summary>
    public static Cursor ZoomMarqueeCursor()
    {
        return (Cursor)m_cursorsCache["ZoomMarquee"];
    }

    /// <summary>
    /// Curseur pour "zoomInX"
    /// </summary>
    public static Cursor ZoomInXCursor()
    {
        return (Cursor)m_cursorsCache["ZoomInX"];
    }

    /// <summary>
    /// Curseur pour "zoomOutX"
    /// </summary>
    public static Cursor ZoomOutXCursor()
    {
        return (Cursor)m_cursorsCache["ZoomOutX"];
    }

    /// <summary>
    /// Curseur pour "zoomMarqueeX"
    /// </summary>
    public static Cursor ZoomMarqueeXCursor()
    {
        return (Cursor)m_cursorsCache["ZoomMarqueeX"];
    }

    /// <summary>
    /// Curseur pour modification de la taille d'une colonne de TableHeaderBar
    /// </summary>
    public static Cursor TableHeaderResizeCursor()
    {
        return (Cursor)m_cursorsCache["TableHeaderResize"];
    }

    #endregion

}
