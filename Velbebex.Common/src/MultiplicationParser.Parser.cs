public partial class MultiplicationParser
{
	protected override float ParseConstants( string function, float left, float right )
	{
		// Any symbol that GetType does not report as Multiply goes to MathFloat.
		return GetType( function ) == MultiplicativeSymbol.Multiply ? left * right : MathFloat( left, right );
	}

	protected override Variable ParseVariables( string function, Variable left, Variable right )
	{
		// The formula text keeps the operator symbol as written, between the two operand names.
		string formula = WrapAbsName( left ) + function + WrapAbsName( right );
		if( GetType( function ) == MultiplicativeSymbol.Multiply ) return new BinaryVariable( left, right, Multiply, formula );
		return new BinaryVariable( left, right, Divide, formula );
	}

	protected override Variable ParseVariableLeft( string function, Variable variable, float constant )
	{
		string formula = WrapAbsName( variable ) + function + constant;
		// Division by a constant is multiplication by its reciprocal.
		if( GetType( function ) == MultiplicativeSymbol.Multiply ) return new BinaryVariable( variable, constant, Multiply, formula );
		// For example x / 4 becomes x * 0.25; a zero constant gives infinity instead of throwing,
		// because this is float arithmetic.
		return new BinaryVariable( variable, 1 / constant, Multiply, formula );
	}

	protected override Variable ParseVariableRight( string function, float constant, Variable variable )
	{
		string formula = constant + function + WrapAbsName( variable );
		// Multiplication commutes, so constant * x reuses the variable-first form of x * constant;
		// division does not, so there the constant stays on the left.
		if( GetType( function ) == MultiplicativeSymbol.Multiply ) return new BinaryVariable( variable, constant, Multiply, formula );
		return new BinaryVariable( constant, variable, Divide, formula );
	}
}
