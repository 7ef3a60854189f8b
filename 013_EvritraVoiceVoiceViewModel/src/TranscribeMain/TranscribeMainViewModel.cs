using Evritra.Voice.Common;
using Evritra.Voice.VoiceViewModel.Model.Transcribe;
using Evritra.Voice.VoiceViewModel.ViewModel;
namespace Evritra.Voice.VoiceViewModel.TranscribeMain
{
    /// <summary>
    /// All behaviour comes from TranscribeDataParserBase.
    /// </summary>
    public class TranscribeMainViewModel : TranscribeDataParserBase
    { 
        public TranscribeMainViewModel()
        { 
            
        }  
    }

}
