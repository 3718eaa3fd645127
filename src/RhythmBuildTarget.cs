/// <summary>
/// Build target choice with a single member, GooglePlay, whose value is zero.
/// </summary>
public enum RhythmBuildTarget {
	GooglePlay
}
