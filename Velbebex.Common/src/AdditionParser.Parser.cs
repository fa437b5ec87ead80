public partial class AdditionParser
{
	/// <summary>
	/// Any symbol other than Add is treated as subtraction; for example, "-" with 5 and 3 gives 2.
	/// </summary>
	protected override float ParseConstants( string function, float left, float right )
	{
		return GetType( function ) == AdditiveSymbol.Add ? left + right : left - right;
	}

	protected override Variable ParseVariables( string function, Variable left, Variable right )
	{
		// The formula text joins both operand names around the symbol; it becomes the new
		// variable's name.
		string formula = WrapAbsName( left ) + function + WrapAbsName( right );
		if( GetType( function ) == AdditiveSymbol.Add ) return new BinaryVariable( left, right, Add, formula );
		return new BinaryVariable( left, right, Subtract, formula );
	}

	protected override Variable ParseVariableLeft( string function, Variable variable, float constant )
	{
		string formula = WrapAbsName( variable ) + function + constant;
		if( GetType( function ) == AdditiveSymbol.Add ) return new BinaryVariable( variable, constant, Add, formula );
		return new BinaryVariable( variable, constant, Subtract, formula );
	}

	protected override Variable ParseVariableRight( string function, float constant, Variable variable )
	{
		string formula = constant + function + WrapAbsName( variable );
		// Addition commutes, so constant + variable is built with the variable first and uses the
		// variable-first overload. Subtraction keeps the constant first, so 5 − x is not computed
		// as x − 5.
		if( GetType( function ) == AdditiveSymbol.Add ) return new BinaryVariable( variable, constant, Add, formula );
		return new BinaryVariable( constant, variable, Subtract, formula );
	}
}
