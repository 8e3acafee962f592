/*
 * Pairs a dossier field's status with its display text, which is null by default.
 */
using System;

[Serializable]
public class Field
{
    public FieldStatus Status;
    public string Text;
    public Field(FieldStatus status, string text = null)
    {
        Status = status;
        Text = text;
    }
}
