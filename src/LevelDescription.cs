/*
 * Level data parsed from JSON by the level selector; unlockPoints maps level ids to required
 * points.
 */
using System.Collections.Generic;

public class LevelDescription
{
	public string id;
	public string title;
	public string subtitle;
	public string preview;
	public string description;
    public float bpm = 60;
	public bool locked = false;
	public Dictionary< string, int > unlockPoints = new Dictionary< string, int >();
}
