/*
 * Forwards every pointer click on this object to PlayManager.Instance.PlayCurrentCh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChText : MonoBehaviour,IPointerClickHandler 
{
    #region IPointerClickHandler implementation

    public void OnPointerClick (PointerEventData eventData)
    {
        PlayManager.Instance.PlayCurrentCh();
    }

    #endregion
}
