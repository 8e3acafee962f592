/*
 * Coordinates the inventory window and its two pages, clues and dossier. Awake connects the UI tab
 * and close events, and events from the variance, dialogue and interrogation controllers. It also
 * initializes both page controllers and sets both select modes to Default. OnDestroy removes every
 * subscription made there. Each external request sets the matching page's SelectMode before the
 * page opens, so the next cell selection offers the right popup action.
 */
using UnityEngine;

public class InventoryController : MonoBehaviour
{
    [SerializeField] private InventoryUI uiInventory;
    [SerializeField] private CluesController cluesController;
    [SerializeField] private DossierController dossierController;
    public bool IsInventoryOpen { get; private set; }
    private VarianceController varianceController => GameScene.Instance.VarianceController;
    private DialogueController dialogueController => GameScene.Instance.DialogueController;
    private InterrogationController interrogationController => GameScene.Instance.InterrogationController;
    /// <summary>
    /// The other controllers are reached through GameScene.Instance, so that instance and its
    /// controllers must exist before this Awake runs.
    /// </summary>
    private void Awake()
    {
        IsInventoryOpen = false;
        PrepareUI();
        InitializePages();
        varianceController.OnFindingVariance += ShowCluesUIForVariance;
        dialogueController.OnAskAboutClue += ShowCluesUIForAskAboutClue;
        dialogueController.OnAskAboutSuspect += ShowDossierUIForAskAboutSuspect;
        interrogationController.OnOpenInventoryForCharge += ShowCluesUIForInterrogationCharge;
        cluesController.SelectMode = ClueSelectMode.Default;
        dossierController.SelectMode = SuspectSelectMode.Default;
    }

    /// <summary>
    /// Hiding in Start runs after all Awake calls, so the window begins closed.
    /// </summary>
    private void Start()
    {
        uiInventory.HideUI();
    }
    private void PrepareUI()
    {
        uiInventory.OnCluesSelected += ShowCluesUI;
        uiInventory.OnDossierSelected += ShowDossierUI;
        uiInventory.OnClosingButtonClicked += HideInventoryUI;
    }

    private void InitializePages()
    {
        cluesController.Initialize();
        dossierController.Initialize();
    }
    private void OnDestroy()
    {
        uiInventory.OnCluesSelected -= ShowCluesUI;
        uiInventory.OnDossierSelected -= ShowDossierUI;
        uiInventory.OnClosingButtonClicked -= HideInventoryUI;
        varianceController.OnFindingVariance -= ShowCluesUIForVariance;
        dialogueController.OnAskAboutClue -= ShowCluesUIForAskAboutClue;
        dialogueController.OnAskAboutSuspect -= ShowDossierUIForAskAboutSuspect;
        interrogationController.OnOpenInventoryForCharge -= ShowCluesUIForInterrogationCharge;
    }

    /// <summary>
    /// Opens the window, shows the requested page and hides the other one. An unknown page name
    /// closes the window again. Showing a page also refreshes its cells and selects its last entry.
    /// </summary>
    public void ShowInventoryUI(PageName pageName)
    {
        uiInventory.ShowUI();
        IsInventoryOpen = true;

        switch (pageName)
        {
            case PageName.Clues:
                cluesController.ShowUI();
                dossierController.HideUI();
                break;
            case PageName.Dossier:
                dossierController.ShowUI();
                cluesController.HideUI();
                break;
            default:
                HideInventoryUI();
                break;
        }
    }
    public void HideInventoryUI()
    {
        uiInventory.HideUI();
        IsInventoryOpen = false;
    }

    private void HideAllTabs()
    {
        cluesController.HideUI();
        dossierController.HideUI();
    }
    public void ShowCluesUI()
    {
        dossierController.HideUI();
        cluesController.ShowUI();
    }
    public void ShowDossierUI()
    {
        cluesController.HideUI();
        dossierController.ShowUI();
    }
    /// <summary>
    /// Unlike the other requests, this only switches to the clue tab and does not call
    /// ShowInventoryUI, so IsInventoryOpen stays unchanged.
    /// </summary>
    private void ShowCluesUIForVariance()
    {
        cluesController.SelectMode = ClueSelectMode.FindVariance;
        ShowCluesUI();
    }
    private void ShowCluesUIForAskAboutClue()
    {
        cluesController.SelectMode = ClueSelectMode.AskAboutClue;
        ShowInventoryUI(PageName.Clues);
    }
    private void ShowDossierUIForAskAboutSuspect()
    {
        dossierController.SelectMode = SuspectSelectMode.AskAboutSuspect;
        ShowInventoryUI(PageName.Dossier);
    }
    private void ShowCluesUIForInterrogationCharge()
    {
        cluesController.SelectMode = ClueSelectMode.Charge;
        ShowInventoryUI(PageName.Clues);
    }
}
