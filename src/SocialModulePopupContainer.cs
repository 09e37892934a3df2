/*
 * Holds the social module's popup area. It is hidden at Awake and shown or hidden by focus calls
 * from the dock and the ranking screen. Back counts as handled while any child of the popup
 * container is active.
 */
using Garvotor.Fenix.Utils;
using UnityEngine;

public class SocialModulePopupContainer : MonoBehaviour, CustomBackHandler {
  public RectTransform popupContainer;

  private void Awake() {
    Hide();
  }

  public virtual void Hide() {
    gameObject.SetActive(false);
  }

  public virtual void Present() {
    gameObject.SetActive(true);
  }

  public RectTransform GetPopupContainer() {
    return popupContainer;
  }

  public void SetOnFocusIn() {
    Present();
  }

  public void SetOnFocusOut() {
    Hide();
  }

  public bool BackHandled() {
    return GetActiveChilds() > 0;
  }

  private int GetActiveChilds() {
    return popupContainer.gameObject.GetActiveChilds().Count;
  }
}
