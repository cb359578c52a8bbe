/*
 * Mixes two hash codes into one, folding shifted copies of the left hash into the result.
 */
namespace Testomatic
{
internal static class HashUtils
{
	public static int Combine(int lhsHash, int rhsHash)
	{
		int C = -506952121;
		return (lhsHash ^ (rhsHash + C + (lhsHash << 6) + (lhsHash >> 2)));
	}
}

} // namespace Testomatic
