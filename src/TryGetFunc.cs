namespace DORRINIA.NOC.QueueStatusEvaluator {
	/// <summary>
	/// The try pattern as a delegate, so methods such as long.TryParse can be passed in.
	/// </summary>
	internal delegate bool TryGetFunc<TIn, TOut>( TIn input, out TOut output );
}
