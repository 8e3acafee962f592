/*
 * Serializable pairing of an ID with a SuspectSO, editable in inspector lists.
 */
using System;

[Serializable]
public class RegistrySuspectSO
{
    public string ID;
    public SuspectSO SuspectSO;
}
