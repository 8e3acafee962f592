/*
 * Defines an evidence asset, created from the Game menu. It adds a multi-line description and
 * stacking settings, and MaxStackSize defaults to 1.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewEvidence", menuName = "Game/Evidence")]
public class EvidenceSO : InfoSO
{
    [field: SerializeField]
    [field: TextArea]
    public string Description { get; set; }

    [field: SerializeField]
    public bool IsStackable { get; private set; }

    [field: SerializeField]
    public int MaxStackSize { get; private set; } = 1;
}
