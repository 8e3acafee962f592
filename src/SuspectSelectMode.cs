/// <summary>
/// Two modes for selecting a suspect; Default is 0, so an unset value holds Default.
/// </summary>
public enum SuspectSelectMode
{
    Default,
    AskAboutSuspect
}
