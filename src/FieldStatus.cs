/*
 * Where a dossier field's text comes from, in rising order: SuspectEntry.ChangeFieldStatus only
 * ever moves a field up it.
 */
public enum FieldStatus
{
    Empty,
    FromDialogue,
    FromVariance,
    FromInterrogation
}
