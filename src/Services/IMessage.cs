/*
 * Declares long and short alerts; util resolves it through DependencyService.
 */
namespace veldeTec.Services
{
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
