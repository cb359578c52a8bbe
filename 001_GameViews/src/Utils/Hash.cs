public static partial class Utils
{
    public static class Hash
    {
        /// <summary>
        /// Combines hash codes in order, so the same values in another order usually hash differently.
        /// </summary>
        public static int Combine(params int[] hashes)
        {
            int result = 0;
            foreach (int hash in hashes)
                result = global::Testomatic.HashUtils.Combine(result, hash);
            return result;
        }
    }
}
