/*
 * Two values; a default DownRease is normal_load, its zero member.
 */
namespace ZalsaBex
{
   public enum DownRease {
        normal_load=0,
        continue_load=1
    }
}
