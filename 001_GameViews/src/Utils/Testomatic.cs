public static partial class Utils
{
    public static class Testomatic
    {
        /// <summary>
        /// True while the Testomatic test runner is running tests.
        /// </summary>
        public static bool isRunningTests
        {
            get { return global::Testomatic.TestRunner.instance != null && global::Testomatic.TestRunner.instance.isRunningTests; }
        }
    }
}
