/*
 * Keeps a ScrollRect's content from moving above BottomY. Start caches the content, and Clamp runs
 * from LateUpdate and from drag and scroll events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ClampScrollrect : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler	
{
	private RectTransform content;
	private ScrollRect scrollRect;
	private bool dragging=false;
	public float BottomY = 95;
	
	void Start(){
		scrollRect = GetComponent<ScrollRect>();
		content = scrollRect.content;
		
	}
	
	void LateUpdate(){
		if(dragging){
			return;
		}
		Clamp();
	}
	
	public void OnDrag(PointerEventData eventData){
		Clamp();
	}
	public void OnScroll(PointerEventData eventData){
		Clamp();
	}

	public void OnEndDrag(PointerEventData eventData){
		dragging = false;
	}

	public void OnBeginDrag(PointerEventData eventData){
		dragging = false;
	}

	void Clamp(){
		
		if(content == null){return;}
		
		// When y reaches or passes the limit, for example 120 with BottomY 95, it is set back to
		// 95. StopMovement then drops leftover inertia so the content does not keep pushing past
		// the limit.
		if(content.anchoredPosition.y >= BottomY){
			content.anchoredPosition = new Vector2(content.anchoredPosition.x,BottomY);
			scrollRect.StopMovement();
		}
	}
}
