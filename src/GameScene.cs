/*
 * Gives scene-wide access to the scene's controllers, which are assigned in the inspector.
 */
using UnityEngine;

public class GameScene : MonoBehaviour
{
    private static GameScene instance;

    [field: SerializeField] public InventoryController InventoryController { get; private set; }
    [field: SerializeField] public CluesController CluesController { get; private set; }
    [field: SerializeField] public DossierController DossierController { get; private set; }
    [field: SerializeField] public InputManager InputManager { get; private set; }
    [field: SerializeField] public DialogueController DialogueController { get; private set; }
    [field: SerializeField] public VarianceController VarianceController { get; private set; }
    [field: SerializeField] public InterrogationController InterrogationController { get; private set; }
   
    /// <summary>
    /// Finds the scene's GameScene on first use and caches it. Unlike Game, it never creates one,
    /// so it returns null when none exists.
    /// </summary>
    public static GameScene Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameScene>();
            }

            return instance;
        }
    }
}
