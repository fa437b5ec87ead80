using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Windows.Forms.Design;

/// <summary>
/// Colonne pour DataGridView contenant une liste de valeurs d'un type fixé.
/// </summary>
/// <typeparam name="T">Type des éléments à sélectionner.</typeparam>
public class DataGridListColumn<T> : DataGridViewColumn where T : class
{
    #region Attributes
    /// <summary>
    /// This holds the caller's list itself, not a copy, so later changes to that list are seen
    /// here. It is null until a source is given.
    /// </summary>
    private List<object> m_source;
    #endregion


    #region Constructors
    /// <summary>
    /// Constructeur
    /// </summary>
    public DataGridListColumn() : base(new DataGridListCell<T>())
    {
    }

    /// <summary>
    /// Constructeur
    /// </summary>
    /// <param name="name">Texte de l'entête de la colonne.</param>
    /// <param name="source">Source à utiliser pour créer la liste.</param>
    public DataGridListColumn(string name, List<object> source): this()
    {
        m_source = source;
        HeaderText = name;
    }
    #endregion


    #region Private methods
    /// <summary>
    /// Obtient les éléments source de la liste.
    /// </summary>
    public List<object> GetDataSource()
    {
        return m_source;
    }

    /// <summary>
    /// Définit les éléments source de la liste.
    /// </summary>
    public void SetDataSource(List<object> value)
    {
        m_source = value;
    }
    #endregion

    #region Public properties
    /// <summary>
    /// Obtient ou définit le template de la cellule à créer.
    /// </summary>
    public override DataGridViewCell CellTemplate
    {
        get
        {
            return base.CellTemplate;
        }
        set
        {
            // Null is accepted. Otherwise the template's type must be DataGridListCell<T> or one
            // of its base types, because IsAssignableFrom is called on the template's type.
            if (value != null && !value.GetType().IsAssignableFrom(typeof(DataGridListCell<T>))) // Pas assignable.
            {
                throw new System.InvalidCastException("Must be a DataGridSimpleComboCell");
            }
            base.CellTemplate = value;
        }
    }
    #endregion
}
