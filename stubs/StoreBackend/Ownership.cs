// Stand-in for the app-store platform SDK: the answers of its ownership (licence) check.
namespace StoreBackend
{
	public enum Ownership
	{
		Owned,
		Unknown,
		NotOwned
	}
}
