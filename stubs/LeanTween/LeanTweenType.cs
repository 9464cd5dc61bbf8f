// Replacement for LeanTween: the ease curves the game uses.
public enum LeanTweenType
{
	linear,
	easeInQuad,
	easeOutQuad,
	easeInOutQuad,
	easeInCubic,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInCirc,
	easeInBack,
	easeOutBack,
	easeOutElastic,
	easeOutBounce
}
