/*
 * Plain data item pairing an image path with a maximum-limit flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Views.Feedback
{
    public class LoadImageItem
    {
        public string ImagePath { get; set; }
        public bool IsMaximumLimit { get; set; }
    }
}
