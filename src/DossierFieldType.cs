/*
 * The dossier fields; the names are parts of data keys ({char}_{Field}_rus,
 * variance_{char}_{Field}_{clue}) and are parsed by name from Dialogues.csv.
 */
public enum DossierFieldType
{
    Name,
    Age,
    Occupation,
    LikePizza,
    DislikePizza,
    Allergy,
    Hobbies,
    Characteristic,
    Testimony
}
