/*
 * Describes one locally found application: its names, arguments and file timestamps, with its
 * AppType fixed when the object is built, since Type has no setter.
 */
using Evritra.Voice.DataModels;
using System;

namespace Evritra.Voice.ActionEngine.Applications
{
    public class LocalAppItem
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public string Arguments { get; set; }
        public AppType Type { get; }
        public DateTime CreationTime { get; set; } // 创建时间
        public DateTime LastWriteTime { get; set; } // 最后写入时间

        public LocalAppItem(AppType appType)
        {
            Type = appType;
        }
    }
}
