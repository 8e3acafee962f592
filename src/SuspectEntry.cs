/*
 * Holds one suspect's dossier: a key and grid position from Entry, variance progress, an
 * interrogation flag and nine text fields. Each field is a Field that starts Empty with no text.
 * ChangeFieldStatus only moves a status upward in enum order, and it sets the field's text to
 * match the new status. FromDialogue text is built from matching rows of
 * Game.Instance.DossierDataFile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SuspectEntry : Entry
{
    public int VariancesPoints;
    public List<string> FoundVariancesKeys;
    public bool IsInterrogationAvailable;
    public Field Name;
    public Field Age;
    public Field Occupation;
    public Field LikePizza;
    public Field DislikePizza;
    public Field Allergy;
    public Field Hobbies;
    public Field Characteristic;
    public Field Testimony;
    public SuspectEntry(int position, string key) : base(position, key)
    {
        VariancesPoints = 0;
        FoundVariancesKeys = new List<string>();
        IsInterrogationAvailable = false;
        Name = new Field(FieldStatus.Empty);
        Age = new Field(FieldStatus.Empty);
        Occupation = new Field(FieldStatus.Empty);
        LikePizza = new Field(FieldStatus.Empty);
        DislikePizza = new Field(FieldStatus.Empty);
        Allergy = new Field(FieldStatus.Empty);
        Hobbies = new Field(FieldStatus.Empty);
        Characteristic = new Field(FieldStatus.Empty);
        Testimony = new Field(FieldStatus.Empty);
    }
    /// <summary>
    /// A status equal to or lower than the current one is ignored, so a later call cannot downgrade
    /// a field. clueName is used only for FromVariance, and FromInterrogation keeps whatever text
    /// the field already had.
    /// </summary>
    public void ChangeFieldStatus(DossierFieldType dossierFieldType, FieldStatus status, string clueName = null)
    {
        Field field = GetFieldByType(dossierFieldType);
        if (field.Status == status)
        {
            return;
        }
        if (field.Status > status)
        {
            return;
        }

        field.Status = status;

        switch (field.Status)
        {
            case FieldStatus.Empty:
                field.Text = null;
                break;
            case FieldStatus.FromDialogue:
                // The lookup id is the key, the field type name and the suffix joined by
                // underscores. Example: key k1 with Hobbies gives k1_Hobbies_rus.
                field.Text = GetFieldTextFromData($"{Key}_{dossierFieldType}_rus", dossierFieldType);
                break;
            case FieldStatus.FromVariance:
                field.Text = $"{clueName} противоречит этому пункту";
                break;
            case FieldStatus.FromInterrogation:
                break;
        }
    }
    /// <summary>
    /// Joins the trimmed second column of every row whose id contains key, each followed by a
    /// newline. Every type except Name and Occupation gets a '- ' prefix on each line. Returns null
    /// when no row matches. Example: two Hobbies rows a and b give '- a', newline, '- b', newline.
    /// Appending to the initial null works because string concatenation treats null as empty.
    /// </summary>
    private string GetFieldTextFromData(string key, DossierFieldType dossierFieldType)
    {
        string result = null;
        var rows = Game.Instance.DossierDataFile;
        foreach (string row in rows)
        {
            string[] cols = row.Split(';');
            string fieldId = cols[0];
            if (fieldId.Contains(key))
            {
                switch (dossierFieldType)
                {
                    case DossierFieldType.Name:
                    case DossierFieldType.Occupation:
                        break;
                    default:
                        result += "- ";
                        break;
                }
                result += cols[1].Trim() + "\n";
            }
        }
        return result;
    }
    /// <summary>
    /// Returns null for any type not listed here.
    /// </summary>
    public Field GetFieldByType(DossierFieldType type)
    {
        Field field = type switch
        {
            DossierFieldType.Name => Name,
            DossierFieldType.Age => Age,
            DossierFieldType.Occupation => Occupation,
            DossierFieldType.LikePizza => LikePizza,
            DossierFieldType.DislikePizza => DislikePizza,
            DossierFieldType.Allergy => Allergy,
            DossierFieldType.Hobbies => Hobbies,
            DossierFieldType.Characteristic => Characteristic,
            DossierFieldType.Testimony => Testimony,
            _ => null,
        };
        return field;
    }
}
