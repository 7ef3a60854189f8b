namespace Evritra.Voice.VoiceViewModel.Model
{
    /// <summary>
    /// A request to the view layer to open a view, or (through ShowMessageDialogEvent) to ask the
    /// user a question. Sender is the owner window when there is one.
    /// </summary>
    public class ChangeViewEventArgs
    {
        public ViewType FromView { get; set; }

        public ViewType ToView { get; set; }

        public ViewType SettingSubView { get; set; }

        public EM_Placement Placement { get; set; }

        public object Sender { get; set; }

        public object Data { get; set; }

        public string Title { get; set; }

        public string MainMessage { get; set; }

        public string YesBtn_Text { get; set; }

        public string NoBtn_Text { get; set; }

        public Dialog_Type MessageDialogType { get; set; }

        public bool IsStartTranslating { get; set; }

        public bool IsTranslation { get; set; }
    }
}
