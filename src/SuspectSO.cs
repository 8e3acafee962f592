/*
 * Defines a suspect asset, created from the Game menu. It adds age, occupation, personality, pizza
 * preferences and two multi-line descriptions to InfoSO's name and image. Each property's backing
 * field is serialized so it shows in the Inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewSuspect", menuName = "Game/Suspect")]
public class SuspectSO : InfoSO
{
    [field: SerializeField]
    public string Age { get; set; }

    [field: SerializeField]
    public string Occupation { get; set; }

    [field: SerializeField]
    public string Personality { get; set; }

    [field: SerializeField]
    public string FavoritePizza { get; set; }

    [field: SerializeField]
    public string LeastFavoritePizza { get; set; }

    [field: SerializeField]
    [field: TextArea]
    public string HobbiesDescription { get; set; }
    [field: SerializeField]
    [field: TextArea]
    public string CharacteristicDescription { get; set; }

}
