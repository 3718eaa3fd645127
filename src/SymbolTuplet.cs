/// <summary>
/// Tuplet symbol storing its note count; GetNotesDuration returns the unscaled base duration.
/// </summary>
public class SymbolTuplet : Symbol{

	private int numNotes;
	
	public SymbolTuplet( int numNotes, int notesDuration ) : base(ESymbol.Tuplet, notesDuration) {
		this.numNotes = numNotes;
	}

	public int GetNumNotes(){
		return this.numNotes;
	}
	public int GetNotesDuration(){
		return this._noteTypeDuration;
	}

}
