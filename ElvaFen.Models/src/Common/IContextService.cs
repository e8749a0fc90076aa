/*
 * Exposes the current platform context object and a call that ends the app.
 */
namespace ElvaFen.Models.Common
{
    public interface IContextService
    {
        object Current { get; }
        void FinishApp();
    }
}
