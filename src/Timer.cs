/// <summary>
/// The fish's jump timer (Fish.mJumpTimer); the jump is timed by its animation, so nothing runs it.
/// </summary>
public class Timer
{
}
