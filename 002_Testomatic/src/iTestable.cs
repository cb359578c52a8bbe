namespace Testomatic
{

/**
 * Marks a component as a test: TestFinder collects every component that implements it.
 */
public interface iTestable
{
}

} // namespace Testomatic
