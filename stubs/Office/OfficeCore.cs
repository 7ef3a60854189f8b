// Stand-in for the Office shared interop assembly (Microsoft.Office.Core), which no package
// registry serves: only the member the PowerPoint controller passes, msoFalse, which is COM
// automation's false (0).
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse = 0,
    }
}
