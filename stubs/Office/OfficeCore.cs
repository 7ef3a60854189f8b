// Stand-in for the Office shared interop assembly (Microsoft.Office.Core), which no package
// registry serves: only the member the PowerPoint controller passes. COM automation booleans are
// -1 for true and 0 for false.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
    }
}
