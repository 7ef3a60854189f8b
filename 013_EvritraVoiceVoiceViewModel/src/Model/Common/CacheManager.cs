using System.Collections.Generic;
using System.Linq;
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

        public void Add(TranslateItem item)
        {
            if (!_cachedItems.Any(c => c.Item.SentenceId == item.SentenceId))
            {
                _cachedItems.Add(new CachedItem { Item = item });
            }
        }

        public void Clear()
        {
            _cachedItems.Clear();
        }
    }
}
