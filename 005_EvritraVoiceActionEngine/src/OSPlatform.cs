/*
 * Names the two Windows releases the action engine tells apart.
 */
namespace Evritra.Voice.ActionEngine
{
    public enum OSPlatform
    {
        Windows10,
        Windows11,
    }
}
