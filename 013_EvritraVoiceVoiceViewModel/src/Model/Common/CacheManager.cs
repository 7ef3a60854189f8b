using System.Collections.Generic;
using Evritra.Voice.VoiceViewModel.Model.Translator;

namespace Evritra.Voice.VoiceViewModel.Model.Common
{
    /// <summary>
    /// One sentence kept by the cache.
    /// </summary>
    public class CachedItem
    {
        public TranslateItem Item { get; set; }
    }

    /// <summary>
    /// Keeps the sentences of a session that the engine has closed, so a late result for a closed
    /// sentence id does not start a new item.
    /// </summary>
    public class CacheManager
    {
        private readonly List<CachedItem> _cachedItems = new List<CachedItem>();

        public IEnumerable<CachedItem> CachedItems
        {
            get { return _cachedItems; }
        }

        /// <summary>
        /// A sentence is closed once, so it is added once.
        /// </summary>
        public void Add(TranslateItem item)
        {
            _cachedItems.Add(new CachedItem { Item = item });
        }
    }
}
