/*
 * Numeric codes for media kinds; value 2 is not assigned.
 */
namespace PellaTor.Class
{
    public enum e_MediaType
    {
        IMAGE = 0,
        IMAGE_THUMB = 1,
        VIDEO = 3,
        AUDIO = 4
    }
}
