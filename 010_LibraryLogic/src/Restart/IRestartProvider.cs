/*
 * Single parameterless RestartApp call that returns nothing.
 */
namespace Library.Logic.Restart
{
    public interface IRestartProvider
    {
        void RestartApp();
    }
}
