/*
 * Three horizontal alignment choices: left, right and center.
 */
namespace PellaTor.Enum
{
    public enum eAlign
    {
        Left,
        Right,
        Center
    }
}
