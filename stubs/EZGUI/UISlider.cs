// Stand-in for the EZGUI plug-in's UISlider: only a control here (nothing in the game reads or
// sets its value).

public class UISlider : AutoSpriteControlBase
{
}
