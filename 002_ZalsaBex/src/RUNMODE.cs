/*
 * Three run modes; a default RUNMODE is Foreground, its zero member.
 */
namespace ZalsaBex
{
   public enum RUNMODE {
        Foreground=0,
        AskforUpdate=1,
        AutoUpdate=2
    }
}
