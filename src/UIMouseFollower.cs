/*
 * Drag icon that follows the mouse and shows a clue sprite through its child clue cell.
 */
using UnityEngine;

public class UIMouseFollower : MonoBehaviour
{
    [SerializeField] 
    private Canvas canvas;
    [SerializeField]
    private ClueCellUI item;

    private void Awake()
    {
        canvas = transform.root.GetComponent<Canvas>();
        item = GetComponentInChildren<ClueCellUI>();
    }

    private void OnEnable()
    {
        // Snapping to the mouse on enable keeps the icon from appearing at its old spot for one
        // frame before Update moves it.
        transform.position = Input.mousePosition;
    }

    private void Update()
    {
        transform.position = Input.mousePosition;
    }

    public void SetData(Sprite sprite)
    {
        item.SetData(sprite);
    }

    public void Toggle(bool value)
    {
        gameObject.SetActive(value);
    }
}
