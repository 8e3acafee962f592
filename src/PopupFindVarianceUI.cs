/*
 * Popup that holds the contradiction-check button: its click is raised as OnButtonClicked, and
 * MainContainer is exposed so VarianceController can move it next to a dossier field.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupFindVarianceUI : MonoBehaviour
{
    [SerializeField]
    private GameObject maincontainer;
    [SerializeField]
    private Button findVarianceButton;
    
    public System.Action OnButtonClicked;
    
    public GameObject MainContainer { get => maincontainer; private set => maincontainer = value; }

    public void OnClick()
    {
        OnButtonClicked?.Invoke();
    }
    
    public void Toggle(bool value)
    {
        gameObject.SetActive(value);
    }

}
