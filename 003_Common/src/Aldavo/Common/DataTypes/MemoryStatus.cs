namespace Aldavo.Common.DataTypes
{
	/// <summary>
	/// A memory status structure.
	/// </summary>
	public class MemoryStatus
	{
		public string DriveLetter;

		/// <summary>
		/// The amounts are held as strings, so parse them before comparing.
		/// </summary>
		public string TotalAmount;

		public string AvailableAmount;

		public string MediaType;
	}
}
