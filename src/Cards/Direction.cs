/*
 * Grid steps; MoveRandomAction rolls values 0 to 3, covering exactly these four.
 */
namespace CardGame
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
}
