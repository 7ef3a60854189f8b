/*
 * Lists the action kinds a custom command can carry, from VoiceReplay to OpenWeb.
 */
using Evritra.Voice.ActionEngine.CustomCommands;

namespace Evritra.Voice.ActionEngine.CustomCommands
{
    public enum CustomCommandsActionType
    {
        VoiceReplay,
        OpenFolder,
        OpenFile,
        OpenApp,
        OpenWeb
    }
}
