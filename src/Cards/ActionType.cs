/*
 * Card action kinds; ActionConverter picks each one's class from these.
 */
namespace CardGame
{
    public enum ActionType
    {
        Movement,
        Energy,
        Draw,
        RandomMovement
    }
}
