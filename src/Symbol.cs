/// <summary>
/// Holds one parsed score symbol: its kind, a duration stored as a note-value divisor, and tie and
/// dot flags. getTime returns seconds as (60/bpm)*(baseNote/RealDuration); at 60 bpm with baseNote
/// 4, duration 4 gives 1 s and duration 8 gives 0.5 s. Dotting scales the divisor by 2/3, so a
/// dotted 4 lasts 1.5 s, and SetTuplet scales it by numNotes/totalDuration.
/// </summary>
public class Symbol{
	
	private ESymbol type;
	private float duration;
	private bool tie;
	private bool dotted;
    protected int _noteTypeDuration;
	
	public Symbol(ESymbol type, int duration)
	   {
		this.type = type;
		this.duration = duration;
        _noteTypeDuration = duration;
	}
	
	public int noteTypeDuration{
		get{return _noteTypeDuration;}
	}

	public void SetHasTie()
	   {
		tie = true;
	}
	
	public void SetDotted()
	   {
		dotted = true;
	}

	public bool hasSound()
	   {
		return this.type == ESymbol.Note && !tie;
	}
	
	public bool isDotted()
	   {
		return dotted;
	}

	public bool isTuplet()
	   {
		return type == ESymbol.Tuplet;
	}
	
	public bool isRest()
	   {
		return type == ESymbol.Silence;
	}
	
	public bool isSeparator()
	   {
		return type == ESymbol.Separator;
	}
	
	public bool isMeter()
	   {
		return type == ESymbol.Meter;
	}
	
	public bool isNote(){
		return (type == ESymbol.Note);
	}

	
	public bool hasTie(){
		return tie;
	}
	
	public void SetTuplet(int numNotes, int totalDuration){
		float multiplier = (float)numNotes/totalDuration;
		duration = duration*multiplier;
	}
	
	public float RealDuration{
		get{
			float d = duration;
			if( isDotted() )
				d *= 2f / 3f;
			return d;
		}
	}

	public float getTime(float bpm, int baseNote){
		float d = this.RealDuration;
		float time = (60f/bpm)*((float)baseNote / d);
		return time;
	}
	
}
