/*
 * Plain holder of display-ready suspect data, filled by DossierController.GetSuspectInfo and
 * passed to the page UI's SetDescription.
 */
using UnityEngine;

public class SuspectInfo
{
    public string Key;
    public string Name;
    public string Age;
    public string Occupation;
    public string LikePizza;
    public string DislikePizza;
    public string Allergy;
    public string Hobbies;
    public string Characteristic;
    public string Testimony;
    public Sprite Sprite;
    public bool IsInterrogationAvailable;
}
