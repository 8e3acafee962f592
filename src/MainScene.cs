/*
 * The game's scene, built in code since scene files are not written: the objects Unity would load,
 * under an inactive root, with every serialized field set by reflection as Unity's scene loader
 * sets it, and the buttons wired as the scene wires them. The player activates the root.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Build makes the objects, adds components, and fills each component's fields by name through Set.
/// The private helpers each make one repeated piece (a page, a cell, a select popup, a close button
/// or a text) and return the component that the caller then stores in another component's field.
/// The same controller instances are handed to several components, so those components share one
/// instance each.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Each key gets one world object with an Item, a Collider2D and a Button that calls the item's
    /// TryAddToInventory; the key goes into the Item's Key field.
    /// </summary>
    private static readonly string[] itemKeys = { "knife", "receipt", "glove" };
    /// <summary>
    /// Each key gets one world object with a Character and a Button that calls SpeakTo; the key
    /// goes into the Character's field named key.
    /// </summary>
    private static readonly string[] characterKeys = { "chef", "courier" };

    public static GameObject Build()
    {
        GameObject root = new GameObject("MainScene");
        // The root is switched off before anything is added under it, so every object below stays
        // inactive in the hierarchy until the root is activated.
        root.SetActive(false);

        GameObject prefabs = Create("Prefabs", root.transform);
        // Prefabs keeps its own flag off, so the templates under it stay inactive after the root
        // is activated. Instantiate copies each object's own flag, which is on for the cells, so a
        // clone placed under an active parent comes out active.
        prefabs.SetActive(false);
        ClueCellUI clueCellPrefab = CreateCell<ClueCellUI>("ClueCell", prefabs.transform);
        // The quantity badge is a child of the cell template, so a clone of the cell has its own
        // badge, and its quantityBackground and quantityText fields point at that badge.
        GameObject quantityBackground = Create("QuantityBackground", clueCellPrefab.transform);
        Set(clueCellPrefab, "quantityBackground", quantityBackground.AddComponent<Image>());
        Set(clueCellPrefab, "quantityText", CreateText("Quantity", quantityBackground.transform, ""));
        DossierCellUI dossierCellPrefab = CreateCell<DossierCellUI>("DossierCell", prefabs.transform);
        // ProtocolEntryUI and the text it shows share one object, the template that
        // interrogationUI's entryPrefab field receives.
        GameObject protocolEntry = Create("ProtocolEntry", prefabs.transform);
        ProtocolEntryUI protocolEntryPrefab = protocolEntry.AddComponent<ProtocolEntryUI>();
        Set(protocolEntryPrefab, "lineTMP", protocolEntry.AddComponent<TextMeshProUGUI>());

        GameObject scene = Create("GameScene", root.transform);
        GameScene gameScene = scene.AddComponent<GameScene>();
        InventoryController inventoryController = scene.AddComponent<InventoryController>();
        CluesController cluesController = scene.AddComponent<CluesController>();
        DossierController dossierController = scene.AddComponent<DossierController>();
        DialogueController dialogueController = scene.AddComponent<DialogueController>();
        VarianceController varianceController = scene.AddComponent<VarianceController>();
        InterrogationController interrogationController = scene.AddComponent<InterrogationController>();
        InputManager inputManager = scene.AddComponent<InputManager>();
        // PlayerInput shares its object with InputManager and every controller, so a message sent
        // to that object reaches each of these components that has a matching method.
        scene.AddComponent<PlayerInput>();
        // Set finds these capitalized names either as fields or as the hidden fields of
        // auto-properties.
        Set(gameScene, "InventoryController", inventoryController);
        Set(gameScene, "CluesController", cluesController);
        Set(gameScene, "DossierController", dossierController);
        Set(gameScene, "InputManager", inputManager);
        Set(gameScene, "DialogueController", dialogueController);
        Set(gameScene, "VarianceController", varianceController);
        Set(gameScene, "InterrogationController", interrogationController);

        GameObject world = Create("World", root.transform);
        foreach (string key in itemKeys)
        {
            GameObject itemObject = Create(key, world.transform);
            Item item = itemObject.AddComponent<Item>();
            // Set matches names exactly and throws MissingFieldException when no field has the
            // name, so a renamed field stops Build here: Item takes Key, while Character takes
            // key.
            Set(item, "Key", key);
            itemObject.AddComponent<Collider2D>();
            // AddButton puts the Button on the world object itself, so a left click on the item
            // runs TryAddToInventory.
            AddButton(itemObject, item.TryAddToInventory);
        }
        foreach (string key in characterKeys)
        {
            GameObject characterObject = Create(key, world.transform);
            Character character = characterObject.AddComponent<Character>();
            Set(character, "key", key);
            AddButton(characterObject, character.SpeakTo);
        }

        GameObject canvas = Create("Canvas", root.transform);
        canvas.AddComponent<Canvas>();
        InventoryUI inventoryUI = BuildInventory(canvas.transform, clueCellPrefab, dossierCellPrefab, cluesController, dossierController, varianceController);
        // InventoryController receives the same CluesController and DossierController that
        // GameScene holds.
        Set(inventoryController, "uiInventory", inventoryUI);
        Set(inventoryController, "cluesController", cluesController);
        Set(inventoryController, "dossierController", dossierController);
        Set(dialogueController, "dialogueUI", BuildDialogue(canvas.transform));
        Set(interrogationController, "UI", BuildInterrogation(canvas.transform, protocolEntryPrefab));

        GameObject debug = Create("Debug", canvas.transform);
        TestSaveLoadButton saveLoadButton = debug.AddComponent<TestSaveLoadButton>();
        AddButton(CreateText("Save", debug.transform, "Сохранить").gameObject, saveLoadButton.Save);
        AddButton(CreateText("Reset", debug.transform, "Сбросить сохранение").gameObject, saveLoadButton.ResetSave);

        GameObject sample = Create("DropdownSample", canvas.transform);
        DropdownSample dropdownSample = sample.AddComponent<DropdownSample>();
        Set(dropdownSample, "text", CreateText("Text", sample.transform, ""));
        Set(dropdownSample, "dropdownWithoutPlaceholder", Create("Dropdown", sample.transform).AddComponent<TMP_Dropdown>());
        TMP_Dropdown dropdownWithPlaceholder = Create("DropdownWithPlaceholder", sample.transform).AddComponent<TMP_Dropdown>();
        // This dropdown starts at -1, an index below any option, while the one without a
        // placeholder keeps the default 0.
        dropdownWithPlaceholder.value = -1;
        Set(dropdownSample, "dropdownWithPlaceholder", dropdownWithPlaceholder);
        AddButton(CreateText("Button", sample.transform, "Показать выбор").gameObject, dropdownSample.OnButtonClick);

        return root;
    }

    /// <summary>
    /// Builds the inventory window with its clues and dossier pages. It also stores the pages and
    /// the find-variance popup in the controllers passed in, so these must be the instances
    /// GameScene holds.
    /// </summary>
    private static InventoryUI BuildInventory(Transform canvas, ClueCellUI clueCellPrefab, DossierCellUI dossierCellPrefab,
        CluesController cluesController, DossierController dossierController, VarianceController varianceController)
    {
        GameObject inventory = Create("Inventory", canvas);
        InventoryUI inventoryUI = inventory.AddComponent<InventoryUI>();
        GameObject container = Create("Container", inventory.transform);
        // The CanvasGroup sits on the window's root, so its alpha covers the whole window.
        Set(inventoryUI, "canvasGroup", inventory.AddComponent<CanvasGroup>());
        Set(inventoryUI, "mainContainer", container.transform);
        // Each bookmark's label text and its BookmarkUI share one object.
        Set(inventoryUI, "uiCluesBookmark", CreateText("CluesBookmark", container.transform, "Улики").gameObject.AddComponent<BookmarkUI>());
        Set(inventoryUI, "uiDossierBookmark", CreateText("DossierBookmark", container.transform, "Досье").gameObject.AddComponent<BookmarkUI>());
        Set(inventoryUI, "closeButton", CreateCloseButton(container.transform));

        GameObject clues = Create("Clues", container.transform);
        CluesUI cluesUI = clues.AddComponent<CluesUI>();
        // The clues page gets its viewport, content, cell template and select popup from SetPage.
        SetPage(cluesUI, clueCellPrefab);
        Set(cluesUI, "selectedClueImage", Create("Image", clues.transform).AddComponent<Image>());
        Set(cluesUI, "selectedClueTitle", CreateText("Title", clues.transform, ""));
        Set(cluesUI, "selectedClueDesription", CreateText("Description", clues.transform, ""));
        GameObject follower = Create("MouseFollower", clues.transform);
        UIMouseFollower mouseFollower = follower.AddComponent<UIMouseFollower>();
        // The mouse follower's cell is made directly by CreateCell, not cloned from the template,
        // so it exists once, under the follower.
        Set(mouseFollower, "item", CreateCell<ClueCellUI>("ClueCell", follower.transform));
        Set(cluesUI, "mouseFollower", mouseFollower);
        // One CluesUI goes both to CluesController and to InventoryUI's uiEvidence field.
        Set(cluesController, "uiPage", cluesUI);
        Set(inventoryUI, "uiEvidence", cluesUI);

        GameObject dossier = Create("Dossier", container.transform);
        DossierUI dossierUI = dossier.AddComponent<DossierUI>();
        SetPage(dossierUI, dossierCellPrefab);
        Set(dossierUI, "selectedSuspectImage", Create("Portrait", dossier.transform).AddComponent<Image>());
        List<TextButton> textButtons = new List<TextButton>();
        // Each DossierFieldType gets a text stored in the field named selectedSuspect plus the
        // value's name; for Age that is selectedSuspectAge. DossierUI therefore needs one such
        // field for every value, or Set throws.
        foreach (DossierFieldType fieldType in System.Enum.GetValues(typeof(DossierFieldType)))
        {
            TextMeshProUGUI fieldText = CreateText(fieldType.ToString(), dossier.transform, "");
            Set(dossierUI, "selectedSuspect" + fieldType, fieldText);
            // The range compares values in declaration order, so LikePizza, DislikePizza, Allergy,
            // Hobbies and Characteristic get a TextButton, while Name, Age, Occupation and
            // Testimony stay plain text. Reordering the enum changes which fields are clickable.
            if (fieldType >= DossierFieldType.LikePizza && fieldType <= DossierFieldType.Characteristic)
            {
                TextButton textButton = fieldText.gameObject.AddComponent<TextButton>();
                // Each TextButton holds the field type of the text it sits on.
                Set(textButton, "fieldType", fieldType);
                textButtons.Add(textButton);
            }
        }
        Set(dossierUI, "textButtons", textButtons);
        // The marker is stored as a GameObject, the text's own object.
        Set(dossierUI, "selectedSuspectInterrogationImage", CreateText("InterrogationMarker", dossier.transform, "Допрос открыт").gameObject);
        GameObject findVariance = Create("FindVariancePopup", dossier.transform);
        PopupFindVarianceUI popupFindVariance = findVariance.AddComponent<PopupFindVarianceUI>();
        GameObject findContainer = Create("Container", findVariance.transform);
        Set(popupFindVariance, "maincontainer", findContainer);
        // AddButton returns the Button it wires to the popup's OnClick, and that same Button
        // becomes findVarianceButton.
        Set(popupFindVariance, "findVarianceButton", AddButton(CreateText("Find", findContainer.transform, "Найти противоречие").gameObject, popupFindVariance.OnClick));
        // The popup sits inside the dossier page, but its reference goes to VarianceController,
        // not to DossierUI.
        Set(varianceController, "popupFindVarianceUI", popupFindVariance);
        Set(dossierController, "uiPage", dossierUI);
        Set(inventoryUI, "uiDossier", dossierUI);
        return inventoryUI;
    }

    /// <summary>
    /// Fills the fields that both pages get from PageUI. Set walks up the base types, so it reaches
    /// fields declared there. The constraints tie the cell template's type to the page's, so a
    /// DossierCellUI can only go to a page of DossierCellUI.
    /// </summary>
    private static void SetPage<TEntry, TCellUI>(PageUI<TEntry, TCellUI> page, TCellUI cellPrefab) where TEntry : Entry where TCellUI : CellUI
    {
        GameObject viewport = Create("Viewport", page.transform);
        Set(page, "viewportRect", viewport.transform);
        Set(page, "contentPanel", Create("Content", viewport.transform).transform);
        Set(page, "cellPrefab", cellPrefab);
        // Each page gets its own select popup, created under the page.
        Set(page, "popupSelectButtonUI", CreateSelectPopup(page.transform));
    }

    private static DialogueUI BuildDialogue(Transform canvas)
    {
        GameObject dialogue = Create("Dialogue", canvas);
        DialogueUI dialogueUI = dialogue.AddComponent<DialogueUI>();
        GameObject characterImage = Create("Character", dialogue.transform);
        Set(dialogueUI, "characterImage", characterImage.AddComponent<Image>());
        Set(dialogueUI, "characterAnimator", characterImage.AddComponent<Animator>());
        // The dialogue panel and the Buttons holder both hang under the DialogueUI's object.
        Transform buttons = CreatePanelAndButtons(dialogueUI, dialogueUI.OnDialogueAreaClicked);
        // CreatePanelAndButtons creates Top before Lower, so child 0 is Top and child 1 is Lower.
        Transform top = buttons.GetChild(0);
        AddButton(CreateText("AskAboutClue", top, "Спросить об улике").gameObject, dialogueUI.OnAskAboutClueButtonClick);
        AddButton(CreateText("AskAboutSuspect", top, "Спросить о подозреваемом").gameObject, dialogueUI.OnAskAboutSuspectButtonClick);
        GameObject interrogationButton = CreateText("Interrogation", top, "Допрос").gameObject;
        AddButton(interrogationButton, dialogueUI.OnInterrogationButtonClick);
        // The interrogation button's Image is stored next to the closed and opened sprites loaded
        // below.
        Set(dialogueUI, "interrogationButton", interrogationButton.AddComponent<Image>());
        Set(dialogueUI, "spriteInterrogationClosed", Resources.Load<Sprite>("UI/InterrogationClosed"));
        Set(dialogueUI, "spriteInterrogationOpened", Resources.Load<Sprite>("UI/InterrogationOpened"));

        Transform lower = buttons.GetChild(1);
        List<AnswerButton> answerButtons = new List<AnswerButton>();
        List<TextMeshProUGUI> answerTexts = new List<TextMeshProUGUI>();
        // The dialogue has exactly two answer buttons, and the interrogation has three. Each
        // AnswerButton knows its index through buttonNumber.
        for (int i = 0; i < 2; i++)
        {
            TextMeshProUGUI answerText = CreateText("Answer" + i, lower, "");
            AnswerButton answerButton = answerText.gameObject.AddComponent<AnswerButton>();
            Image image = answerText.gameObject.AddComponent<Image>();
            image.sprite = Resources.Load<Sprite>("UI/AnswerButton");
            Set(answerButton, "buttonNumber", i);
            Set(answerButton, "image", image);
            // defaultSprite is read back from the image just loaded, so both start with the same
            // sprite.
            Set(answerButton, "defaultSprite", image.sprite);
            Set(answerButton, "highlightSprite", Resources.Load<Sprite>("UI/AnswerButtonHighlight"));
            answerButtons.Add(answerButton);
            answerTexts.Add(answerText);
        }
        // buttons and buttonsTMP are built in the same loop, so index i of each refers to the same
        // object.
        Set(dialogueUI, "buttons", answerButtons);
        Set(dialogueUI, "buttonsTMP", answerTexts);
        Set(dialogueUI, "closeButton", CreateCloseButton(dialogue.transform));
        return dialogueUI;
    }

    private static InterrogationUI BuildInterrogation(Transform canvas, ProtocolEntryUI protocolEntryPrefab)
    {
        GameObject interrogation = Create("Interrogation", canvas);
        InterrogationUI interrogationUI = interrogation.AddComponent<InterrogationUI>();
        Set(interrogationUI, "characterImage", Create("Character", interrogation.transform).AddComponent<Image>());
        Transform lower = CreatePanelAndButtons(interrogationUI, interrogationUI.OnDialogueAreaClicked).GetChild(1);
        List<Button> answerButtons = new List<Button>();
        List<TextMeshProUGUI> answerTexts = new List<TextMeshProUGUI>();
        for (int i = 0; i < 3; i++)
        {
            // index copies i for the lambda. Capturing i itself would hand every button the loop's
            // final value, 3.
            int index = i;
            TextMeshProUGUI answerText = CreateText("Answer" + i, lower, "");
            // The interrogation stores plain Buttons, whose clicks pass their index 0, 1 or 2 to
            // OnAnswerButtonClick.
            answerButtons.Add(AddButton(answerText.gameObject, () => interrogationUI.OnAnswerButtonClick(index)));
            answerTexts.Add(answerText);
        }
        Set(interrogationUI, "buttons", answerButtons);
        Set(interrogationUI, "buttonsTMP", answerTexts);
        AddButton(CreateText("ProtocolButton", interrogation.transform, "Протокол").gameObject, interrogationUI.OnProtocolOpenRequest);

        GameObject protocol = Create("Protocol", interrogation.transform);
        Set(interrogationUI, "protocolUI", protocol);
        Set(interrogationUI, "contentPanel", Create("Content", protocol.transform).transform);
        Set(interrogationUI, "closeButton", CreateCloseButton(protocol.transform));
        GameObject inventoryButton = CreateText("InventoryButton", protocol.transform, "Улики").gameObject;
        AddButton(inventoryButton, interrogationUI.OnInventoryOpenRequest);
        // The button that opens the inventory from the protocol is also the object stored as
        // chargeButton.
        Set(interrogationUI, "chargeButton", inventoryButton);
        Set(interrogationUI, "entryPrefab", protocolEntryPrefab);
        // The protocol's select popup is created under the protocol, so setNewParent's parent is
        // the protocol.
        Set(interrogationUI, "popupSelectEntryUI", CreateSelectPopup(protocol.transform));
        return interrogationUI;
    }

    // The panel of the typed-out line, clicked to go on, and the holder of the top and lower
    // buttons, alike in the dialogue and the interrogation windows; returns the holder.
    private static Transform CreatePanelAndButtons(MonoBehaviour ui, UnityAction onDialogueAreaClicked)
    {
        GameObject panel = Create("Panel", ui.transform);
        // The whole panel is a Button, so a click anywhere on it runs the given handler.
        AddButton(panel, onDialogueAreaClicked);
        // Set goes by the runtime type, so DialogueUI and InterrogationUI must each declare or
        // inherit dialoguePanel, characterNameTextArea, dialogueLineTextArea, buttonsParent,
        // topButtons and lowerButtons.
        Set(ui, "dialoguePanel", panel);
        Set(ui, "characterNameTextArea", CreateText("Name", panel.transform, ""));
        Set(ui, "dialogueLineTextArea", CreateText("Text", panel.transform, ""));
        GameObject buttons = Create("Buttons", ui.transform);
        Set(ui, "buttonsParent", buttons);
        Set(ui, "topButtons", Create("Top", buttons.transform).transform);
        Set(ui, "lowerButtons", Create("Lower", buttons.transform).transform);
        return buttons.transform;
    }

    private static T CreateCell<T>(string name, Transform parent) where T : CellUI
    {
        GameObject cellObject = Create(name, parent);
        T cell = cellObject.AddComponent<T>();
        Set(cell, "image", Create("Image", cellObject.transform).AddComponent<Image>());
        GameObject borders = Create("Borders", cellObject.transform);
        borders.AddComponent<Image>().sprite = Resources.Load<Sprite>("UI/Borders");
        // The borders start hidden, and clones of the template keep them hidden.
        borders.SetActive(false);
        Set(cell, "borders", borders);
        // The cell's Button goes on its root with no listener added here.
        Set(cell, "buttonComp", cellObject.AddComponent<Button>());
        return cell;
    }

    private static PopupSelectEntryUI CreateSelectPopup(Transform parent)
    {
        GameObject popupObject = Create("SelectPopup", parent);
        PopupSelectEntryUI popup = popupObject.AddComponent<PopupSelectEntryUI>();
        GameObject container = Create("Container", popupObject.transform);
        Set(popup, "mainContainer", container.transform);
        Set(popup, "selectButton", AddButton(CreateText("Select", container.transform, "Выбрать").gameObject, popup.OnClick));
        Set(popup, "rectTransform", popupObject.transform);
        // setNewParent is true, and parent is the object the popup was created under.
        Set(popup, "setNewParent", true);
        Set(popup, "parent", parent);
        // The popup is switched off last, after its fields are set. With the root still inactive,
        // this only clears its own flag, so the popup stays hidden when the root is activated.
        popupObject.SetActive(false);
        return popup;
    }

    private static CloseButton CreateCloseButton(Transform parent)
    {
        CloseButton closeButton = CreateText("Close", parent, "Закрыть").gameObject.AddComponent<CloseButton>();
        // originalScale is one on every axis.
        Set(closeButton, "originalScale", Vector3.one);
        return closeButton;
    }

    private static GameObject Create(string name, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        // With worldPositionStays false, the new object keeps its local values instead of holding
        // a world position.
        gameObject.transform.SetParent(parent, false);
        return gameObject;
    }

    private static TextMeshProUGUI CreateText(string name, Transform parent, string text)
    {
        TextMeshProUGUI textMesh = Create(name, parent).AddComponent<TextMeshProUGUI>();
        textMesh.text = text;
        return textMesh;
    }

    private static Button AddButton(GameObject gameObject, UnityAction onClick)
    {
        // Each call adds a new Button, and in Build each call targets a different object, so no
        // object ends up with two.
        Button button = gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // Sets a serialized field, or the backing field of a [field: SerializeField] property, as
    // Unity's scene loader does.
    private static void Set(object target, string fieldName, object value)
    {
        // The walk starts at the runtime type and goes up the base types, because GetField with
        // DeclaredOnly sees only one type's own fields. The first type that declares the name
        // wins.
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(fieldName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? type.GetField($"<{fieldName}>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
            {
                // FieldInfo.SetValue throws ArgumentException when the value does not fit the
                // field's type, so each value passed must match the declaration.
                field.SetValue(target, value);
                return;
            }
        }
        // This throw is reached only when no type in the chain has the field, so a misspelled or
        // renamed field stops Build and names both the type and the field.
        throw new System.MissingFieldException(target.GetType().Name, fieldName);
    }
}
