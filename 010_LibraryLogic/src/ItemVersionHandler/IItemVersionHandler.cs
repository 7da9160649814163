/*
 * Single-method contract whose HookEvents call takes no arguments and returns nothing.
 */
namespace Library.Logic.ItemVersionHandler
{
    public interface IItemVersionHandler
    {
        void HookEvents();
    }
}
