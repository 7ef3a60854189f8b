/*
 * Declares paired parameterless hooks, OnInterruptIn and OnInterruptOut, for implementers.
 */
namespace Evritra.Voice.LeHomePresenter.Player
{
    public interface IMsgInterrupt
    {
        void OnInterruptIn();

        void OnInterruptOut();
    }
}
