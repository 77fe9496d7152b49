/*
 * Provides a vertically scrolling list of touchable items for Futile. Bounds2D is an axis-aligned
 * rectangle used both for the list's touch region and for per-item hit tests. FScrollableContainer
 * stacks items downward from y 0 inside an inner container. Scrolling moves that container's y
 * between 0 and the content height minus the region height. A touch that begins inside TouchRegion
 * records its start point and presses the item under it; moving the touch drags the list and, past
 * 12 units, cancels the press. Ending the touch without a drag calls ontouchup, and ScrollTo eases
 * toward a target through a per-frame Update handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Bounds2D {
	protected Vector2 min;
	protected Vector2 max;
	
	public Bounds2D() {
	}
	
	public Bounds2D(float xmin,float ymin, float xmax, float ymax) {
		min=new Vector2(xmin,ymin);
		max=new Vector2(xmax,ymax);
	}
	
	public float xMin { 
		get {
			return min.x;
		}
	}
	
	public float xMax { 
		get {
			return max.x;
		}
	}
	
	public float yMin { 
		get {
			return min.y;
		}
	}
	
	public float yMax { 
		get {
			return max.y;
		}
	}
	
	public float Height {
		get {
			return max.y-min.y;
		}
	}
	
	public float Width {
		get {
			return max.x-min.x;
		}
	}
	
	public bool Contains(Vector2 p) {
		// Edges count as inside. A Bounds2D built with the empty constructor has both corners at
		// zero, so it contains only the origin.
		if (p.x>=min.x && p.x<=max.x && p.y>=min.y && p.y<=max.y) return true;
		return false;
	}
}

public abstract class ScrollItem : FContainer {
	/// <summary>
	/// Bounds are compared with points converted by incontainer.StageToLocal, so they must be in
	/// the inner container's coordinates.
	/// </summary>
	public abstract Bounds2D Bounds { get; }
	
	public Action ontouchup;
	public Action ontouchdown;
	public Action ontouchcancel;
	
}

public class FScrollableContainer: FContainer, FSingleTouchableInterface, FCapturedTouchableInterface {
	protected bool dragging=false;
	/// <summary>
	/// Holds the summed height of all items; AddChild rebuilds it and Clear resets it to 0.
	/// </summary>
	protected float height=0;
	
	protected ScrollItem toucheditem=null;
	
	protected float scrollto;
	
	protected int touchpriority = 1;
	public override int touchPriority {
		get { return touchpriority; }
	}
	
	protected Bounds2D touchRegion=new Bounds2D();
	
	public Bounds2D TouchRegion {
		get { return touchRegion; }
		set { touchRegion = value; }
	}
	
	protected Vector2 touchpos=new Vector2();
	protected Vector2 scroll=new Vector2();
	
	/// <summary>
	/// Every item is a child of this inner container, so scrolling moves one node instead of each
	/// item.
	/// </summary>
	protected FContainer incontainer=new FContainer();
		
	protected List<ScrollItem> items=new List<ScrollItem>();
	
	public List<ScrollItem> Items {
		get { return this.items; }
	}
	
	public FScrollableContainer():base() {
		// Calls the base AddChild so the inner container becomes a real child and is not treated
		// as a list item.
		base.AddChild(incontainer);
	}
	
	override public void HandleAddedToStage() {
		base.HandleAddedToStage();
		Futile.touchManager.AddSingleTouchTarget(this);
	}
	
	
	
	override public void HandleRemovedFromStage() {
		Futile.touchManager.RemoveSingleTouchTarget(this);
		base.HandleRemovedFromStage();
	}
	
	public void Clear() {
		items.Clear();
		incontainer.RemoveAllChildren();
		height=0;
	}
	
	public void ResetScroll() {
		incontainer.y=0;
	}
	
	public void ScrollTo(ScrollItem item) {
		// With content 500 high and a region 300 high, the list can scroll up to 200. Content
		// shorter than the region gives 0, so it cannot scroll.
		var maxscroll=Mathf.Max(height-this.touchRegion.Height,0);		
		this.scrollto=Mathf.Clamp(-item.y,0,maxscroll);
		// Removing first keeps repeated calls from subscribing the handler twice.
		EventManager.Instance.Update-=scrollupdate;
		EventManager.Instance.Update+=scrollupdate;
	}
	
	protected void scrollupdate(float dt) {
		// Eases toward the target each frame, then snaps to it and unsubscribes once within 0.1.
		incontainer.y=iTween.FloatUpdate(incontainer.y,scrollto,10);
		if (Mathf.Abs(incontainer.y-scrollto)<=0.1f) {
			incontainer.y=scrollto;
			EventManager.Instance.Update-=scrollupdate;
		}
	}
	
	public void Swap(int i, int j)
	{
		var tmp=items[i];
		// The y positions are exchanged along with the list slots, so the list order and the
		// on-screen order stay matched.
		var y0=items[i].y;
		items[i].y=items[j].y;
		items[j].y=y0;
		items[i]=items[j];
		items[j]=tmp;
	}
	
	public void Sort(Comparison<ScrollItem> cmp)
	{
		for (int i=0; i<Items.Count; i++) {
			for (int j=0; j<Items.Count; j++) {
				if (i==j) continue;
				if (cmp(items[i],items[j])<0) this.Swap(i,j);
			}
		}
	}
	
	public void AddChild(ScrollItem item) {
		items.Add(item);
		incontainer.AddChild(item);
		// The layout is rebuilt from scratch each time. Heights 40 and 60 give y values of -40 and
		// -100 and a total height of 100.
		height=0;
		var ypos=0.0f;
		for (int i=0; i<items.Count; i++) {
			var h=  items[i].Bounds.Height;
			ypos-=h;
			height+=h;
			items[i].y=ypos;
		}
	}
	
	public bool HandleSingleTouchBegan(FTouch touch) {
		if (touchRegion.Contains(touch.position)) {
			touchpos.x=touch.position.x;
			touchpos.y=touch.position.y;
			// The drag starts from where the list is now, wherever ResetScroll or ScrollTo put it.
			scroll.y=incontainer.y;
			dragging=false;
			toucheditem=null;
			// Hit-testing in the inner container's space takes the current scroll offset into
			// account.
			var localpos=incontainer.StageToLocal(touch.position);
			for (int i=0; i<items.Count; i++) {
				var item=items[i];
				if (item.Bounds.Contains(localpos)) {
					toucheditem=item;
					if (item.ontouchdown!=null) item.ontouchdown();
					break;
				}
			}
			// Returning true claims the touch so the moved, ended and canceled callbacks come
			// here.
			return true;
		}
		return false;
	}
		
	public void HandleSingleTouchMoved(FTouch touch) {
		
		var Offset=touch.position-touchpos;
		var maxscroll=Mathf.Max(height-this.touchRegion.Height,0);		
		
		// The offset is applied to the scroll saved when the touch began, not to the live
		// position.
		incontainer.y=Mathf.Clamp(scroll.y+Offset.y,0,maxscroll);
		// A finger drag overrides any ScrollTo animation still running.
		EventManager.Instance.Update-=scrollupdate;
		
		if (!dragging && Mathf.Abs(Offset.y)>=12) {
			dragging=true;
			if (toucheditem!=null && toucheditem.ontouchcancel!=null) toucheditem.ontouchcancel();
			toucheditem=null;
		}
		
	}
	
	
	public void HandleSingleTouchEnded(FTouch touch) {
		// Saves the scroll position (the next touch saves it again as it begins).
		scroll.y=incontainer.y;
		var Offset=touch.position-touchpos;
		// The final position is checked again, so a 12-unit move that arrives only with the end
		// still counts as a drag and not a tap.
		if (!dragging && Mathf.Abs(Offset.y)>=12) {
			ConsoleLog.Log("HandleSingleTouchEnded dragging");
			dragging=true;
			if (toucheditem!=null && toucheditem.ontouchcancel!=null) toucheditem.ontouchcancel();
			toucheditem=null;
		}
		
		if (!dragging) {
			ConsoleLog.Log("HandleSingleTouchEnded Not dragging");
			var localpos=incontainer.StageToLocal(touch.position);
			for (int i=0; i<items.Count; i++) {
				var item=items[i];
				// Only the first item containing the point that also has an ontouchup handler
				// receives the tap.
				if (item.Bounds.Contains(localpos) && item.ontouchup!=null) {
					item.ontouchup();
					break;
				}
			}
		}
	}
	
	public void HandleSingleTouchCanceled (FTouch touch) {
		ConsoleLog.Log("HandleSingleTouchCanceled");
		if (toucheditem!=null && toucheditem.ontouchcancel!=null) toucheditem.ontouchcancel();
		toucheditem=null;
    }
	
}
