/*
 * Player input for fights. SwipeDirections names the eight directions a swipe can take; a swipe
 * reaches the battle as the message OnSwipeRequest with one of them.
 */
public class PlayerInputs
{
	public enum SwipeDirections
	{
		Left,
		Right,
		Down,
		Up,
		ToUpLeft,
		ToUpRight,
		ToDownLeft,
		ToDownRight
	}
}
