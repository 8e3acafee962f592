/*
 * A clue entry that adds a stored quantity, kept in a serialized field, to Entry's key and
 * position.
 */
using System;
using UnityEngine;

[Serializable]
public class ClueEntry : Entry
{
    [SerializeField] private int quantity;
    public ClueEntry(int position, int quantity, string key) : base(position, key)
    {
        this.quantity = quantity;
    }
    public int Quantity { get { return quantity; } set { quantity = value; } }
}
