/*
 * Records contradictions between the selected clue and a suspect's dossier field, using
 * semicolon-separated rows read from Game.Instance.VariancesDataFile. CurrentSuspect and FieldType
 * must be set, and a clue must be selected in CluesController, before AddVariance runs. It also
 * shows, positions and hides the popup whose button raises OnFindingVariance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VarianceController : MonoBehaviour
{
    [Header("Popup Find Variance")]
    [SerializeField]
    private PopupFindVarianceUI popupFindVarianceUI;
    public Action OnFindingVariance;
    
    public SuspectEntry CurrentSuspect { get; set; }
    public DossierFieldType FieldType { get; set; }
    private ClueEntry CurrentClue => GameScene.Instance.CluesController.SelectedEntry;
    private DossierController DossierController => GameScene.Instance.DossierController;


    private void Start()
    {
        popupFindVarianceUI.OnButtonClicked += HandleFindVarianceButtonClick;
    }

    private void OnDestroy()
    {
        popupFindVarianceUI.OnButtonClicked -= HandleFindVarianceButtonClick;
    }
    
    
    public void ShowPopupFindVariance(Vector3 fieldPosition)
    {
        popupFindVarianceUI.Toggle(true);
        popupFindVarianceUI.MainContainer.transform.position = fieldPosition;
    }


    private void HandleFindVarianceButtonClick()
    {
        OnFindingVariance?.Invoke();
    }

    public void HidePopupFindVariance()
    {
        popupFindVarianceUI.Toggle(false);
    }
    
    public void AddVariance()
    {
        // For suspect key A, field type F and clue key C, the key is variance_A_F_C, with F
        // written as the enum's name.
        string varianceKey = $"variance_{CurrentSuspect.Key}_{FieldType}_{CurrentClue.Key}";
        Variance variance = VarianceExist(varianceKey);
        if (variance != null)
        {
            // The found-keys check keeps a contradiction from being counted twice; the field
            // status update below runs on every call, whether or not a row matched.
            if (!CurrentSuspect.FoundVariancesKeys.Contains(varianceKey))
            {
                CurrentSuspect.FoundVariancesKeys.Add(variance.Key);
                CurrentSuspect.VariancesPoints += variance.Points;
                CurrentSuspect.IsInterrogationAvailable = IsCharacterInterrogationAvailable(CurrentSuspect.Key, CurrentSuspect.VariancesPoints);
            }
            
        }
        CurrentSuspect.ChangeFieldStatus(FieldType, FieldStatus.FromVariance, GetClueName(CurrentClue.Key));
        GameScene.Instance.InventoryController.ShowDossierUI();
    }

    public Variance VarianceExist(string varianceKey)
    {
        // The first row whose first column contains the key wins, and its second column is parsed
        // as the points; for a row ending in ;2 the variance is worth 2. A malformed number makes
        // int.Parse throw.
        foreach (var line in Game.Instance.VariancesDataFile)
        {
            string[] data = line.Split(';');
            if (data[0].Contains(varianceKey))
            {
                return new Variance(varianceKey, int.Parse(data[1]));
            }
        }
        return null;
    }

    public bool IsCharacterInterrogationAvailable(string charKey, int charVariancesPoints)
    {
        string characterKeyForNeededPoints = $"variance_{charKey}_pointsForInterrogation";
        foreach (var line in Game.Instance.VariancesDataFile)
        {
            string[] data = line.Split(';');
            if (data[0].Contains(characterKeyForNeededPoints))
            {
                // For example, with a threshold row of 3, a suspect with 2 points gets false and
                // one with 3 gets true; when there is no threshold row, the result is also false.
                if(charVariancesPoints >= int.Parse(data[1]))
                    return true;
                else
                    return false;
            }
        }
        return false;
    }

    public bool HaveAllVariancesFound(string charKey, int numberVariancesFound)
    {
        string key = "variance_" + charKey;
        int totalVariances = 0;
        foreach (var line in Game.Instance.VariancesDataFile)
        {
            string[] data = line.Split(';');
            if (data[0].Contains(key) && !data[0].Contains("_pointsForInterrogation"))
            {
                totalVariances++;
            }
        }

        return numberVariancesFound == totalVariances;
    }

    private string GetClueName(string key)
    {
        foreach (var line in Game.Instance.CluesDataFile)
        {
            string[] data = line.Split(';');
            // Returns the trimmed second column of the first matching row, or null when no row
            // matches.
            if (data[0].StartsWith(key + "_title_rus"))
            {
                return data[1].Trim();
            }
        }
        return null;
    }
    
    public class Variance
    {
        public string Key;
        public int Points;

        public Variance(string key, int points)
        {
            Key = key;
            Points = points;
        }
    }
}
