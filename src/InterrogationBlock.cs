/*
 * Holds an interrogation block's number and its charge counts.
 */
using UnityEngine;


public class InterrogationBlock
{
    public int NumberInterrogationBlock;
    public int NumberCharges;
    public int NumberFoundCharges;
}
