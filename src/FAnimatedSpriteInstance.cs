/*
 * Shows either a frame animation taken from the sprite manager's library or, when the id is not in
 * that library, a single static atlas element named id plus ".png". The constructor makes that
 * choice once; after it, IsAnimated gates PlayAnim, SetAnimFrame and the library branch of
 * ChangeElement. While on stage, Update runs on each StepLogic step. It advances a clock at 30
 * frames per second, fires queued frame events and wraps or clamps the frame index. Redraw then
 * copies the current index into the displayed atlas element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FAnimatedSpriteInstance:FSprite {
	public delegate void EndAnimDelegate();
	public event EndAnimDelegate OnEndAnim;
	private FAnimatedSprite sprite;
	private FAnimation currentAnim;
	private FAnimation displayedAnim;
	/// <summary>
	/// frameIndex is the frame Update wants shown, and curframeIndex is the frame Redraw last
	/// applied. Comparing the two lets Redraw skip reassigning the element when nothing changed.
	/// </summary>
	private int frameIndex;
	private int curframeIndex;
	private float time;
	private bool playing;
	private bool animated=true;
	private bool loopanim=true;
	/// <summary>
	/// executedevents collects events fired during one step so they are removed after the loop,
	/// since removing from animevents inside its own foreach would throw.
	/// </summary>
	private List<FrameEvent> animevents=new List<FrameEvent>();
	private List<FrameEvent> executedevents=new List<FrameEvent>();
	
	
	public FAnimatedSpriteInstance(string spriteid):base() {
		
		FAnimatedSpriteManager.Get().SpriteLibrary.TryGetValue(spriteid,out this.sprite);
		
		FAtlasElement element=null;
		if (sprite!=null) {
			// The default animation is whichever one the dictionary enumerates first.
			var e=sprite.animations.Values.GetEnumerator();
			e.MoveNext();
			currentAnim=e.Current;
			element=currentAnim.frames[0].element;
		} else {
			element=Futile.atlasManager.GetElementWithName(spriteid+".png");
			if (element==null) {
				throw new Exception("Could not find sprite "+spriteid);
			}
			animated=false;
		}
		
		Init (FFacetType.defaultFacetType, element, 1);
		_isAlphaDirty=true;
		UpdateLocalVertices();
	}
	
	public List<FrameEvent> AnimEvents {
		get { return this.animevents; }
		set { this.animevents = value; }
	}
	
	public FAnimation CurrentAnim {
		get { return this.currentAnim; }
		set { this.currentAnim = value; }
	}
	
	public bool IsAnimated {
		get { return this.animated; }
	}
	
	public void ChangeElement(string spriteid) {
		if (animated) {
			FAnimatedSpriteManager.Get().SpriteLibrary.TryGetValue(spriteid,out this.sprite);
		
			if (sprite==null) {
				throw new Exception("Could not find sprite "+spriteid);
			}
			frameIndex=0;
			var e=sprite.animations.Values.GetEnumerator();
			e.MoveNext();
			currentAnim=e.Current;
			this.element=currentAnim.frames[frameIndex].element;
		} else {
			// A static sprite only swaps its element when the requested name differs from the one
			// it already shows.
			if (element.name!=spriteid+".png") {
				element=Futile.atlasManager.GetElementWithName(spriteid+".png");
				this.HandleElementChanged();
			}
		}
	}
	
	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth) {
		
		if (frameIndex!=curframeIndex || displayedAnim!=currentAnim) { //Second check is so that new animations show, even if the first frame is the same
			curframeIndex=frameIndex;
			displayedAnim=currentAnim;
			this.element=currentAnim.frames[frameIndex].element;
		}
		
		base.Redraw(shouldForceDirty,shouldUpdateDepth);
	}
	
	public void Update(float dt) {
		if (!this.playing) return;
		
		time+=dt;
		
		var prevFrameIndex=frameIndex;
		
		// For example, a clock of 0.5 s gives raw index 15. The raw value is used for event
		// matching before it is wrapped or clamped below.
		frameIndex=(int)(time*30);
		
		
		// An event fires once when the raw index reaches its frame (frame 0 on the first step), and
		// it is then removed from the list. Looping animations therefore do not repeat it.
		foreach (var e in animevents) {
			if (prevFrameIndex<=e.frame && frameIndex>=e.frame) {
				// The action is queued for the next frame rather than called inside this loop.
				EventManager.Instance.InvokeNextFrame(e.action);
				executedevents.Add(e);
			}
		}
		
		foreach (var e in executedevents) {
			animevents.Remove(e);
		}
		executedevents.Clear();
		
		// With 10 frames, raw index 23 loops to 3, or is held at 9 when not looping, so a one-shot
		// animation rests on its last frame.
		if (loopanim) {
			frameIndex=frameIndex%currentAnim.frames.Count;
		} else {
			frameIndex=Math.Min(frameIndex, currentAnim.frames.Count-1);
		}
		
	}

	/// <summary>
	/// Removes each subscribed handler in turn, leaving the event with no subscribers.
	/// </summary>
	private void ClearEndAnimEvents() {
		if (OnEndAnim==null) return;
		foreach(EndAnimDelegate handler in OnEndAnim.GetInvocationList()) {
			OnEndAnim-=handler;
 		}
	}
	
	public void PlayAnim(string animname, bool loop=true, Action endanimaction=null) {
		if (!animated) return;
		FAnimation anim;
		if (sprite.animations.TryGetValue(animname,out anim)) {
			// This writes the name into the FAnimation object held by the library, so every
			// instance sharing that sprite sees it.
			anim.name=animname;
			this.currentAnim=anim;
			this.frameIndex=0;
			this.time=0;
			this.loopanim=loop;
			this.playing=true;
			this.element=currentAnim.frames[frameIndex].element;
			// Events queued for the animation played before count its frames, not this one's.
			animevents.Clear();
			// The end action becomes a one-time event on the last frame, so on a looping animation
			// it fires after the first pass only.
			if (endanimaction!=null) {
				animevents.Add(new FrameEvent() {frame=currentAnim.frames.Count-1, action=endanimaction});
			}
		} else {
			ConsoleLog.Log("Could not find animation named "+animname);
		}
		
	}
	
	public void StopAnim() {
		this.playing=false;
	}
	
	public void SetAnimFrame(string animname, int frame) {
		if (!animated) return;
		FAnimation anim;
		if (sprite.animations.TryGetValue(animname,out anim)) {
			anim.name=animname;
			this.currentAnim=anim;
			this.frameIndex=frame;
			this.time=(currentAnim.frames.Count/30)*frame;
			// Playback stops so that Update does not move the frame away from the requested one.
			this.playing=false;
			this.element=currentAnim.frames[frameIndex].element;
		} else {
			ConsoleLog.Log("Could not find animation named "+animname);
		}
		
	}
	
	override public void HandleAddedToStage() {
		// Each subscription here is undone in HandleRemovedFromStage, so the sprite only advances
		// while it is on stage.
		EventManager.Instance.StepLogic+=Update;
		base.HandleAddedToStage();
	}
	

	override public void HandleRemovedFromStage() {
		EventManager.Instance.StepLogic-=Update;
		base.HandleRemovedFromStage();
	}
}
