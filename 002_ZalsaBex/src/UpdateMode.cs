/*
 * Seven update states; a default UpdateMode is UNKNOWN, its zero member.
 */
namespace ZalsaBex
{
   public enum UpdateMode {
        UNKNOWN=0,
        CHECKFORUPD=1,
        DOWNLOADING=2,
        DOWNLOADED=3,
        INSTALL=4,
        NOUPDATESVERSION=5,
        UPDATESVERSIONERR=6
    }
}
