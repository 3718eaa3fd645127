/// <summary>
/// Symbol subclass that carries an extra note value set at construction.
/// </summary>
public class SymbolMeter : Symbol{

	public int note;

	public SymbolMeter(ESymbol type, int duration, int note) : base(type, duration){
		this.note = note;
	}

}
