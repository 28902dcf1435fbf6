/*
 * Numbered keys for three preferences: language, audio guide status and tutorial status.
 */
namespace PellaTor.Class
{
    public enum e_Preference
    {
        CURRENT_LANGUAGE = 1,
        AUDIOGUIDE_STATUS = 2,
        TUTORIAL_STATUS = 3
    }
}
