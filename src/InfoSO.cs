/*
 * Base asset with a name and an image. ID is the runtime instance id, not a value stored in the
 * asset.
 */
using UnityEngine;

public class InfoSO : ScriptableObject
{
    public int ID => GetInstanceID();

    [field: SerializeField]
    public string Name { get; set; }

    [field: SerializeField]
    public Sprite Image { get; set; }
}
