/// <summary>
/// How a product appears or goes away; none means at once.
/// </summary>
public enum TransitionEffect {
	none,
	scale,
	fade
}
