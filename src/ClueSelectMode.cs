/// <summary>
/// Four modes for selecting a clue; Default is 0, so an unset value holds Default.
/// </summary>
public enum ClueSelectMode
{
    Default,
    FindVariance,
    AskAboutClue,
    Charge
}
