/*
 * Asset created from the Game/Registry menu that holds a list of registry suspect entries.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewRegistry", menuName = "Game/Registry")]
public class RegistrySO : ScriptableObject
{
    [SerializeField]
    private List<RegistrySuspectSO> registrySuspects;
}
