/*
 * Single-method contract whose HookEvents call takes no arguments and returns nothing.
 */
namespace Library.Logic.PersonalItemActiveHandler
{
    public interface IPersonalItemActiveHandler
    {
        void HookEvents();
    }
}
