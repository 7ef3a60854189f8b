/*
 * Describes an available update: version, download address, installer arguments and release notes
 * in two languages. IsValid requires only a version and a download URL; the other fields may be
 * empty.
 */
using System;

namespace SeldeVia.Common
{
    public class UpdateInfoData
    {
        public String Version
        {
            get;
            set;
        }
        public String DownloadURL
        {
            get;
            set;
        }

        public string InstallArguments
        {
            get;
            set;
        }

        public string UpdateContents_zh
        {
            get;
            set;
        }

        public string UpdateContents_en
        {
            get;
            set;
        }

        public Boolean IsValid()
        {
            if (String.IsNullOrEmpty(Version) || String.IsNullOrEmpty(DownloadURL))
            {
                return false;
            }

            return true;
        }


    }
}
