using UnityEngine;

using UnityEngine.EventSystems;
using strange.extensions.signal.impl;
using TabTale;

/// <summary>
/// Lets the same control be clicked or dragged, without a drag that ends over it also counting as a
/// click.
/// </summary>
public class GameAgeGateDragView : GameView , IPointerClickHandler,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    public int targetAge;
    /// <summary>
    /// Set by a drag and cleared by the click that ends it, which it swallows, or else by the end
    /// of the drag.
    /// </summary>
    bool haveDraged = false;
    public bool enableClick = true;



    public Signal<GameObject> onClickSignal = new Signal<GameObject>();
    public Signal<PointerEventData> onBeginDragSignal = new Signal<PointerEventData>();
    public Signal<PointerEventData> onDragSignal = new Signal<PointerEventData>();
    public Signal<PointerEventData> onEndDragSignal = new Signal<PointerEventData>();

    protected override void OnRegister()
    {
        base.OnRegister();
       
    }

    protected override void OnUnRegister()
    {

        // Listeners are dropped on unregister so outside handlers don't stay attached to a
        // destroyed view.
        onClickSignal.RemoveAllListeners();
        onBeginDragSignal.RemoveAllListeners();
        onDragSignal.RemoveAllListeners();
        onEndDragSignal.RemoveAllListeners();
        base.OnUnRegister();
       
    }



    public void OnPointerClick(PointerEventData eventData)
    {
        // The click that the event system sends at the end of a drag is swallowed here and the
        // flag reset, so only a real tap dispatches.
        if (haveDraged)
        {
            haveDraged = false;
            return;
        }
        if (!enableClick)
        {
            return;
        }
        onClickSignal.Dispatch(this.gameObject);
       
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        haveDraged = true;
        onBeginDragSignal.Dispatch(eventData);
    }
    public void OnDrag(PointerEventData eventData)
    {
        onDragSignal.Dispatch(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        // The event system sends the click before the drag's end; a drag released elsewhere gets
        // no click, so the flag is cleared here.
        haveDraged = false;
        onEndDragSignal.Dispatch(eventData);
    }
}
