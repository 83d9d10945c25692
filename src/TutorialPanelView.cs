/*
 * Shows a tutorial panel that hides the adventure mask while it exists and restores it on destroy.
 * Every frame it shows the controller button hints or the mouse-only text to match the input mode.
 * An optional DestroyAction runs when it is destroyed.
 */
using UnityEngine;
using System;

public class TutorialPanelView : MonoBehaviour {
    public float TextAlpha;
    private Animator animator;
    [SerializeField] private ButtonContentView buttonContent = null;
    [SerializeField] private SwitchingTextMesh mouseOnlyText = null;
    private float preTextAlpha = -1;

    public FurnitureType TargetFurniture;
    public int TargetBagIndex;
    public Action DestroyAction;

    private void Start() {
        animator = GetComponent<Animator>();
        if (animator != null) {
            animator.enabled = true;
        }
        // The mask is turned off for the panel's lifetime and turned back on in OnDestroy.
        AdventureManager.Instance.MaskOnOff(false);
    }

    private void Update() {
        CheckOperation();
    }
    private void CheckOperation() {
        var operation = OperationManager.Instance.Operation;
        if (buttonContent != null) {
            // Button hints show only in controller mode and the mouse-only text only in mouse
            // mode. Either view may be unassigned.
            buttonContent.ShowHide(operation == Operation.Controller);
        }
        if (mouseOnlyText != null) {
            mouseOnlyText.gameObject.SetActive(operation == Operation.Mouse);
        }
    }
    private void OnDestroy() {
        AdventureManager.Instance.MaskOnOff(true);
        // The callback runs after the mask is restored, whether the panel was removed through
        // DeleteSelf or by other means.
        if (DestroyAction != null) {
            DestroyAction();
        }
    }

    public void DeleteSelf() {
        Destroy(gameObject);
    }
}
