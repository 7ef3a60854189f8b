using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Controls
{
    /// <summary>
    /// A TextBlock that screen readers list as a control element, also inside a template, where a
    /// plain TextBlock is hidden from the control view.
    /// </summary>
    public class AutomationTextBlock : TextBlock
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new AutomationTextBlockPeer(this);
        }

        private class AutomationTextBlockPeer : TextBlockAutomationPeer
        {
            public AutomationTextBlockPeer(TextBlock owner) : base(owner)
            {
            }

            protected override bool IsControlElementCore()
            {
                return true;
            }
        }
    }
}
