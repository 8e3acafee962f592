/*
 * Collectible scene object that adds its clue to the inventory; once fully taken, its key is saved
 * in the found-clues list, so it is destroyed at Start on later loads.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    [field: SerializeField]
    public string Key { get; private set; }
    [field: SerializeField]
    public int Quantity { get; private set; } = 1;

    private CluesController cluesController => GameScene.Instance.CluesController;
    private System.Collections.Generic.List<string> foundClues => Game.Instance.GameState.FoundClues;


    private void Start()
    {
        if (foundClues.Contains(Key))
        {
            DestroyItem();
        }
    }
    
    
    public void TryAddToInventory()
    {
        // A remainder of zero or less means everything was taken; otherwise only the leftover
        // stays on the object, e.g. 3 offered and 2 returned leaves Quantity at 2.
        int remainder = cluesController.AddClue(Key, Quantity);
        if (remainder <= 0)
        {
            DestroyItem();
            foundClues.Add(Key);
        }
        else
        {
            Quantity = remainder;
        }
        
    }
    
    private void DestroyItem()
    {
        // The collider is disabled at once because Destroy only takes effect at the end of the
        // frame.
        GetComponent<Collider2D>().enabled = false;
        Destroy(gameObject);
    }
}
