/// <summary>
/// Score grades, plus SymbolDuration constants that double at each step from Blanca (1) to SemiFusa
/// (32).
/// </summary>
public enum ScoreType {
  Poor,
  Good,
  Excellent,
  Bad,
  Skipped
}
public static class SymbolDuration {
  public const int Blanca = 1;
  public const int Negra = 2;
  public const int Corchea = 4;
  public const int SemiCorchea = 8;
  public const int Fusa = 16;
  public const int SemiFusa = 32;
}
