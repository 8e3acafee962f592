/*
 * Serializable base for page entries: a key fixed at construction and a changeable grid position
 * that PageController uses to place and find the entry.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Entry
{
    [SerializeField] protected int position;
    [SerializeField] protected string key;
    public Entry(int position, string key)
    {
        this.position = position;
        this.key = key;
    }
    public int Position { get { return position; } set { position = value; } }

    public string Key { get { return key; } }

    public void ChangePosition(int newPos)
    {
        Position = newPos;
    }
}
