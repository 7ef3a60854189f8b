/*
 * Turns the popup's two button clicks into bubbling routed events, so an ancestor element can
 * handle Delete and Highlight without holding a reference to this control. Which paragraph to act
 * on is not sent with the event; the owner sets CommandParameterObject beforehand.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Controls
{
    /// <summary>
    /// The note editor's tool popup for the selected paragraph: Delete and Highlight, raised as
    /// bubbling routed events.
    /// </summary>
    public partial class EditorToolControl : UserControl
    {
        /// <summary>
        /// Bubbling carries the event from this control up through its parents until a handler
        /// marks it handled.
        /// </summary>
        public static readonly RoutedEvent DeleteClickEvent = EventManager.RegisterRoutedEvent("DeleteClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EditorToolControl));
        public static readonly RoutedEvent HighlightClickEvent = EventManager.RegisterRoutedEvent("HighlightClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EditorToolControl));

        public EditorToolControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The paragraph the tools act on, as a TranslateItem.
        /// </summary>
        public object CommandParameterObject { get; set; }

        /// <summary>
        /// These accessors let XAML attributes and += subscribe to the routed event itself.
        /// </summary>
        public event RoutedEventHandler DeleteClick
        {
            add { AddHandler(DeleteClickEvent, value); }
            remove { RemoveHandler(DeleteClickEvent, value); }
        }

        public event RoutedEventHandler HighlightClick
        {
            add { AddHandler(HighlightClickEvent, value); }
            remove { RemoveHandler(HighlightClickEvent, value); }
        }

        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            // The args carry no paragraph; handlers reach it through e.Source, which is this
            // control, and its CommandParameterObject.
            RaiseEvent(new RoutedEventArgs(DeleteClickEvent));
        }

        private void HighlightBtn_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(HighlightClickEvent));
        }
    }
}
