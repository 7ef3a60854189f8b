// Stand-in for the Office add-in host of the voice client (Evritra.Voice.Addin), which is not in
// the repository: no add-in is installed, so Initial reports that none was initialized.
using System;

namespace Evritra.Voice.Addin
{
    public class AddinManager
    {
        private static readonly AddinManager _sInstance = new AddinManager();

        public static AddinManager Instance
        {
            get { return _sInstance; }
        }

        /// <summary>
        /// Raised with true when the add-in was installed, updated or registered again.
        /// </summary>
        public event Action<bool> InitialedEvent;

        public void Initial(string themeName)
        {
            InitialedEvent?.Invoke(false);
        }

        public void UnInitial()
        {
        }
    }
}
