/*
 * Three notification outcomes: complete, continue, or mistake.
 */
namespace JALLAREX.Medicine
{
    public enum TypeOfNotification
    {
        Complete,
        Continue,
        Mistake
    }
}
