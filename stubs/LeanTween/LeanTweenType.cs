// Stand-in for LeanTween's LeanTweenType (LeanTween not available here): the easing curves the game uses.
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInQuad,
    easeInOutQuad,
    easeInCubic,
    easeOutCubic,
    easeInOutCubic,
    easeInBounce,
    easeSpring
}
