/*
 * Declares a single-method interface for reporting that an initialization step has finished.
 */
namespace ProvidersEngine
{
    public interface IInitProgress
    {
        void InitProgress_AfterStep();
    }
}
