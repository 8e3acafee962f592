/// <summary>
/// Names the inventory's two pages; Clues is 0, the default value.
/// </summary>
public enum PageName
{
    Clues,
    Dossier
}
