/*
 * Drives a trash box that deletes sweets by drag-and-drop or by controller input. Mouse hover, or
 * a caller of ChangeTargetState, marks the box as the target and tints and outlines its material.
 * While it is targeted, the OK button toggles the TrashBoxManager panel, and pushing the cross up
 * deletes the bag item at Wrap_BagManager's current index. Clicks toggle the same panel, and all
 * per-frame input is ignored while an adventure is running.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TrashBoxView : MonoBehaviour, IDropHandler
{
    Animator animator;
    SpriteRenderer spriteRenderer;
    bool isAxisInUse = false;
    bool isTarget = false;

    [SerializeField] private ButtonContentView buttonContent;

    private void Start()
    {
        animator = GetComponent<Animator>();
        spriteRenderer = this.GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure) return;

        Touch();
        ControllerAction();
    }

    private void Touch()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();

            // The physics raycast reaches at most 15 units and needs a 3D collider on this object
            // in order to hit it.
            if (Physics.Raycast(ray, out hit, 15.0f))
            {
                if (hit.transform.gameObject == this.gameObject)
                {
                    SingletonMonoBehaviour<TrashBoxManager>.Instance.ShowHide();
                }
            }
        }
    }

    private void ControllerAction()
    {
        if (!isTarget) return;
        if (InputManager.OkButton())
        {
            SingletonMonoBehaviour<TrashBoxManager>.Instance.ShowHide();
        }

        int crossV = Mathf.RoundToInt(InputManager.CrossVerticalRaw());
        // isAxisInUse turns a held direction into one action. It is set on the first non-zero
        // frame and cleared only when the cross returns to 0, so holding up deletes just one item.
        if (crossV != 0 && !isAxisInUse)
        {
            // Only +1 deletes, and only when the selected bag slot holds an ID above 0.
            if (crossV == 1 && isTarget && 0 < SingletonMonoBehaviour<TestGameController>.Instance.Data.BagList[SingletonMonoBehaviour<Wrap_BagManager>.Instance.Index].ID)
            {
                SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteBag(SingletonMonoBehaviour<Wrap_BagManager>.Instance.Index);
                PlayAnimation();
            }
            isAxisInUse = true;
        }
        if (crossV == 0) isAxisInUse = false;
    }


    public void OnDrop(PointerEventData data)
    {
        Wrap_SweetsObjects sweetsobj = data.pointerDrag.GetComponentInChildren<Wrap_SweetsObjects>();

        // A state outside these three cases deletes nothing, but the animation below still plays.
        switch (sweetsobj.State)
        {
            case SweetsObject.SweetsObjectState.BAG:
                SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteBag(sweetsobj.Index);
                break;
            case SweetsObject.SweetsObjectState.SHOP:
                SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteGoods(sweetsobj.Index);
                break;
            case SweetsObject.SweetsObjectState.STRAGE:
                SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteStorage(sweetsobj.Index);
                break;
        }

        PlayAnimation();
    }


    /// <summary>
    /// Restarts the current layer-0 state from its beginning and enables the animator. The
    /// AnimationChecker's FinishedAction disables the animator again, so the box stays still
    /// between plays.
    /// </summary>
    public void PlayAnimation()
    {
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        animator.Play(state.fullPathHash, 0, 0);
        animator.enabled = true;
        GetComponent<AnimationChecker>().FinishedAction = () => { animator.enabled = false; };
    }

    public void ChangeTargetState(bool isTarget, bool isTextHide = false)
    {
        this.isTarget = isTarget;

        if (spriteRenderer != null)
        {
            // Reading material gives this renderer its own material instance, so the tint and
            // outline affect only this box.
            Material targetMaterial = spriteRenderer.material;
            targetMaterial.SetColor("_Color",
            isTarget ? new Color(0.6f, 0.4f, 0.4f) : new Color(0.5f, 0.5f, 0.5f));
            targetMaterial.SetColor("_OutLineColor",
            isTarget ? new Color(1, 0, 0, 0.5f) : new Color(0, 0, 0, 0));
            targetMaterial.SetFloat("_OutLineSpread", isTarget ? 0.005f : 0);
        }
        if (buttonContent != null)
        {
            buttonContent.ShowHide(isTarget);
        }
        // When the box loses the target with isTextHide set, an open panel is closed as well.
        if (!isTarget && isTextHide && SingletonMonoBehaviour<TrashBoxManager>.Instance.IsShow)
        {
            SingletonMonoBehaviour<TrashBoxManager>.Instance.ShowHide();
        }
    }
    #region Mouse

    private void OnMouseOver()
    {
        if (SingletonMonoBehaviour<PauseManager>.Instance.IsPause)
        {
            ChangeTargetState(false);
            return;
        }
        // The box becomes the target only when no UI object is reported in front.
        ChangeTargetState(SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == null);
    }

    private void OnMouseExit()
    {
        ChangeTargetState(false);

        if (SingletonMonoBehaviour<TrashBoxManager>.Instance.IsShow)
        {
            SingletonMonoBehaviour<TrashBoxManager>.Instance.ShowHide();
        }
    }
    #endregion

}
