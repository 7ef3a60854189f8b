/*
 * Lists the stages of an update window, from idle through completed.
 */
namespace SeldeVia.Common
{
    public enum UpdateWindowMode
    {
        None,
        ReadyToUpdate,
        Downloading,
        Installing,
        Completed
    }
}
