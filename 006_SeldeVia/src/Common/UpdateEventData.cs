/*
 * Plain data carriers for the update flow. UpdateEventData bundles a status, downloaded and total
 * sizes, the update description, a local file path and an error code for one progress or result
 * notification. DownLoadFileInfoData holds one file's download state and byte count.
 */
using System;

namespace SeldeVia.Common
{
    public class UpdateEventData
    {
        public UpdateStatus Status
        {
            get;
            set;
        }

        public String LocalStorePath
        {
            get;
            set;
        }

        public Double DownLoadedSize
        {
            get;
            set;
        }

        public Double TotalSize
        {
            get;
            set;
        }

        public UpdateInfoData UpdateInfo
        {
            get;
            set;
        }
        public UpdateErrorCode ErrorCode
        {
            get;
            set;
        }
    }

    public class DownLoadFileInfoData
    {
        public DownLoadFileStatus FileStatus
        {
            get;
            set;
        }

        public long CurrentDownLoadSize
        {
            get;
            set;
        }

        public String LocalStorePath
        {
            get;
            set;
        }
    }
}
