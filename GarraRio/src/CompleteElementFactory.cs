/*
 * Element factory identified by the type name "complete", holding the filter manager passed to its
 * constructor.
 */
#region Using directives


#endregion

internal class CompleteElementFactory : ITypeNamed
{
	#region Fields

	private DataSource m_filterManager;

	#endregion

	#region Constructor

	public CompleteElementFactory(DataSource filterManager)
	{
		m_filterManager = filterManager;
	}

	#endregion

	#region IElementFactory Members

	public string TypeName
	{
		get
		{
			return "complete";
		}
	}

	#endregion

}
