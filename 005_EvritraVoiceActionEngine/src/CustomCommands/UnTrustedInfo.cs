using System.Collections.Generic;

namespace Evritra.Voice.ActionEngine.CustomCommands
{
    /// <summary>
    /// Info used when user don't trust apps,web or files
    /// </summary>
    public class UnTrustedInfo
    {
        public List<string> UnTrustedApps
        {
            get; set;
        }

        public List<string> UnTrustWebs
        {
            get;set;
        }

        public List<string> UnTrustFiles
        {
            get;set;
        }
    }

}
