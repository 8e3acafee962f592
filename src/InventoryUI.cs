/*
 * Drives the inventory window's open and close animation and turns its bookmark and close-button
 * clicks into its own events, leaving page switching and closing to whoever subscribes.
 * Subscriptions are added in OnEnable and removed in OnDisable, so clicks are reported only while
 * the window is active. ShowUI and HideUI share two tween fields, so each call can stop any
 * animation still running before it starts its own.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class InventoryUI : MonoBehaviour
{
    [Header("UI Settings")]
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Transform mainContainer;
    [SerializeField]
    private CluesUI uiEvidence;
    [SerializeField]
    private DossierUI uiDossier;

    [Header("Bookmarks")]
    [SerializeField]
    private BookmarkUI uiCluesBookmark; 
    [SerializeField]
    private BookmarkUI uiDossierBookmark;

    [Header("Close Button")] 
    [SerializeField]
    private CloseButton closeButton;

    Tween currentScaleTween;
    Tween currentFadeTween;

    public Action OnCluesSelected;
    public Action OnDossierSelected;
    public Action OnClosingButtonClicked;

    private void OnEnable()
    {
        uiCluesBookmark.OnBookmarkClicked += HandleCluesSelection;
        uiDossierBookmark.OnBookmarkClicked += HandleDossierSelection;
        closeButton.OnClick += OnClosingButtonClick;
    }

    private void OnDisable()
    {
        uiCluesBookmark.OnBookmarkClicked -= HandleCluesSelection;
        uiDossierBookmark.OnBookmarkClicked -= HandleDossierSelection;
        closeButton.OnClick -= OnClosingButtonClick;
    }
    
    private void HandleCluesSelection()
    {
        OnCluesSelected?.Invoke();
    }

    private void HandleDossierSelection()
    {
        OnDossierSelected?.Invoke();
    }

    /// <summary>
    /// Both tweens are killed first so that reopening during a hide works: a killed fade never runs
    /// its OnComplete, so the pending SetActive(false) cannot switch the window off after it has
    /// been shown again.
    /// </summary>
    public void ShowUI()
    {
        currentScaleTween?.Kill();
        currentFadeTween?.Kill();
        gameObject.SetActive(true);
        currentScaleTween = mainContainer.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        currentFadeTween = canvasGroup.DOFade(1, 0.4f);
    }

    public void HideUI()
    {
        currentScaleTween?.Kill();
        currentFadeTween?.Kill();
        currentScaleTween = mainContainer.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack);
        currentFadeTween = canvasGroup.DOFade(0, 0.2f).OnComplete(()=> gameObject.SetActive(false));
    }

    public void OnClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }
}
