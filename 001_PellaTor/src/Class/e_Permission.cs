/*
 * Permission codes that IFunctionService.CheckAccess takes to ask about one access.
 */
namespace PellaTor.Class
{
    public enum e_Permission
    {
        LOCATION = 1,
        EXTERNAL_STORAGE = 2,
        SMS = 3,
        PHONE_STATE = 4,
        CALL_PHONE = 5
    }
}
