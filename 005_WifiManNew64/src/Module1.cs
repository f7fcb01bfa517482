using WifiManNew64;

internal partial class Module1
{
	// The account record's destructor wipes it, so no account data outlives the record.
	internal unsafe static void DestroyAccount(tagWMIACCOUNT* account)
	{
		*account = default;
	}
}
