/*
 * A WPF user control that shows a history list and keeps a small arrow lined up horizontally with
 * the element in PlacementTarget. Loading and resizing both run the same alignment step, which
 * finds the target's position in the main window and sets the arrow's left margin from it. Picking
 * an item in the list raises the bubbling RecordPlay event, with the selected item as the event's
 * source.
 */
using Evritra.Voice.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Controls
{
    /// <summary>
    /// Interaction logic for TranslatorHistoryRecord.xaml
    /// </summary>
    public partial class TranslatorHistoryRecord
    {

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.Instance.Info("TranslatorHistoryRecord", "UserControl_Loaded", "Begin");

            try
            {
                // The handler does not read its arguments, so passing defaults runs the alignment
                // once on load, before any size change happens.
                TranslatorHistoryRecord_SizeChanged(default, default);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("TranslatorHistoryRecord", "TranslatorHistoryRecord_SizeChanged", "Failed for {0}", ex.Message);
            }

            Logger.Instance.Info("TranslatorHistoryRecord", "UserControl_Loaded", "End");
        }

        private void TranslatorHistoryRecord_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With no target there is nothing to align to, so the method returns before it logs
            // Begin.
            if (PlacementTarget == null) return;
            Logger.Instance.Info("TranslatorHistoryRecord", "TranslatorHistoryRecord_SizeChanged", "Begin");

            try
            {

                // The window is looked up by its Name, and the target's position is measured
                // relative to it.
                var window = Application.Current.Windows.OfType<Window>().SingleOrDefault(p => p.Name.Equals("mainWindow"));

                var Point = PlacementTarget.TransformToAncestor(window).Transform(new Point(0, 0));

                var ArrowLeft = Point.X;

                // The left margin is the target's X in window coordinates minus 3, so a target at
                // X = 120 gives a margin of 117.
                TargetArrow.Margin = new Thickness(ArrowLeft - 3, 0, 0, 0);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("TranslatorHistoryRecord", "TranslatorHistoryRecord_SizeChanged", "Failed for {0}", ex.Message);
            }

            Logger.Instance.Info("TranslatorHistoryRecord", "TranslatorHistoryRecord_SizeChanged", "End");
        }


        /// <summary>
        /// The event bubbles, so any ancestor of this control can handle RecordPlay.
        /// </summary>
        public static readonly RoutedEvent RecordPlayEvent = EventManager.RegisterRoutedEvent("RecordPlay", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TranslatorHistoryRecord));
        public event RoutedEventHandler RecordPlay
        {
            add { AddHandler(RecordPlayEvent, value); }
            remove { RemoveHandler(RecordPlayEvent, value); }
        }
        public static readonly DependencyProperty PlacementTargetProperty
            = DependencyProperty.Register("PlacementTarget", typeof(UIElement), typeof(TranslatorHistoryRecord));

        public UIElement PlacementTarget
        {
            get { return (UIElement)GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); }
        }

        public TranslatorHistoryRecord()
        {
            InitializeComponent();
        }
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that only removes the selection adds no items, so it raises no RecordPlay
            // event.
            if (e.AddedItems.Count > 0)
            {
                RaiseEvent(new RoutedEventArgs(RecordPlayEvent, HistoryListView.SelectedItem));
            }
        }
    }
}
