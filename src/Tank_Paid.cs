namespace TCPFramework
{
	/// <summary>
	/// Paid types of the direct shell (book: free, coins, gems) and of the bomb (atomic: free,
	/// coins, gems), in tank_con's weapon_paid_type numbering.
	/// </summary>
	public enum Tank_Paid
	{
		book = 0,
		book_A = 1,
		book_B = 2,
		atomic = 3,
		atomic_A = 4,
		atomic_B = 5
	}
}
