namespace GActions {
	/// <summary>
	/// Result code of a service operation.
	/// </summary>
	public enum ResultCode {
		/// <summary>Operation successful.</summary>
		Ok = 0,
		/// <summary>Some error occurred.</summary>
		Error = 1,
		/// <summary>Operation was canceled.</summary>
		Cancel = 2
	};
}
