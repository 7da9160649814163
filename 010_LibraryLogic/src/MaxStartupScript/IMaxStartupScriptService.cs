/*
 * Single parameterless Execute call with no return value and no result wrapper.
 */
namespace Library.Logic.MaxStartupScript
{
    public interface IMaxStartupScriptService
    {
        void Execute();
    }
}
