/*
 * Declares a command that Invoker can execute and later revert.
 */
namespace CommandSystem
{
    public interface ICommand
    {
        void Execute();

        void Revert();
    }
}
