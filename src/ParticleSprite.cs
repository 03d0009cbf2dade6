using UnityEngine;

public class ParticleSprite : ContainerComponent
{
	public SpriteMaterials	TextureToUse=SpriteMaterials.Fx_Alphablend;
	public SpriteLayer		ImageLayer=SpriteLayer.l8_Smokes;

	public Vector2	LeftBottomPixelCoord;
	public Vector2	FramePixelSize;
	public bool		FrameAnimated;
	public int		FramesCount;
	public float	FramesChangeInterval;

	private Vector2[] FramesUV;			// calculated sprite sheet frames coordinates (normalized)
	private AnimatedParticles parent;	// Emitter parent of this particle
	private Sprite sprite;				// Sprite
	private byte curFrame;				// Current animation frame

	private float Size;					// Particle size
	private float AnimationTimer;
	private float LifeTime;
	private float ScaleGrowTimer;
	private float ScaleShrinkTimer;
	private Color myColor; 				// Starting particle color
	private Color deltaColor;
	private float AlphaIncreaseTimer;
	private float AlphaDecreaseTimer;
	private float ColorTransitionTimer;


	// private link to spriteManager
	private SpriteManager mySpriteMan;

	//========================================================================
	// Called by a pool after an initialization
	//========================================================================
	public override void Init_DontCallMeManually ()
	{
		this.mySpriteMan=Sprites.Get(this.TextureToUse);

		// No need to generate an actual sprite for this particle.
		// It will be binded by emitter later..

		if (this.FrameAnimated)
		{
			// Frames are assumed to lie in one horizontal row, stepping right by FramePixelSize.x
			// from the lower-left corner.
			this.FramesUV=new Vector2[this.FramesCount];
			int pixelX=(int)this.LeftBottomPixelCoord.x;
			int pixelY=(int)this.LeftBottomPixelCoord.y;
			for (int i=0; i<this.FramesCount; i++)
			{
				this.FramesUV[i]=this.mySpriteMan.PixelCoordToUVCoord(pixelX, pixelY);
				pixelX+=(int)this.FramePixelSize.x;
			}
		}
	}
	public void SetParentEmitter(AnimatedParticles myParent)
	{
		this.parent=myParent;
		// The sprite is created only once per particle; later emitters reuse it and StandardSetup
		// adjusts its size.
		if (this.sprite==null)
		{
			this.Size=this.parent.ParticleSize;
			this.sprite= this.mySpriteMan.AddSprite
				(this.gameObject, this.Size, this.Size,
				 (int)this.LeftBottomPixelCoord.x, (int)this.LeftBottomPixelCoord.y,
				 (int)this.FramePixelSize.x, (int)this.FramePixelSize.y,
				 this.parent.Billboarded);

			this.sprite.SetDrawLayer((int)this.ImageLayer);
			
		}
	}

	//========================================================================
	// Called by a pool. Gets ready to display
	//========================================================================
	private void StandardSetup()
	{
		this.sprite.billboarded=this.parent.Billboarded;

		// Resizing only when the emitter size differs avoids rebuilding the sprite on each reuse.
		if (this.Size!=this.parent.ParticleSize)
		{
			this.Size=this.parent.ParticleSize;
			this.sprite.SetSizeXY(this.Size, this.Size);
		}

		this.AnimationTimer=this.FramesChangeInterval;
		this.LifeTime=this.parent.ParticleLifeTime;
		this.ScaleGrowTimer=this.parent.ScaleGrowTime;
		this.ScaleShrinkTimer=this.parent.ScaleShrinkTime;

		this.myTransform.localScale=new Vector3(1,1,1);

		if (this.parent.AnimateMaterial)
		{
			this.AlphaIncreaseTimer=this.parent.AlphaIncreaseTime;
			this.AlphaDecreaseTimer=this.parent.AlphaDecreaseTime;
			this.myColor=this.parent.StartingColor;
			this.ColorTransitionTimer=this.parent.ColorTransitionTime;
			// Colour change per second; with a 2 second transition from black to white each
			// channel rises by 0.5 per second. A ColorTransitionTime of zero is no transition: the
			// colour stays at the starting one.
			this.deltaColor=(this.parent.ColorTransitionTime>0) ? (this.parent.EndingColor-this.parent.StartingColor)/this.parent.ColorTransitionTime : new Color(0,0,0,0);
			// Alpha start values of 1 or more are clamped to fully opaque.
			if (this.parent.AlphaStartValue<1.0) this.myColor.a=this.parent.AlphaStartValue;
				else this.myColor.a=1.0f;
		}
		else
		{
			this.myColor=Color.white;
		}

		this.sprite.SetColor(this.myColor);

		// Billboarded particles face the camera; others take the emitter's rotation before the
		// random roll is applied.
		if (this.parent.Billboarded)
		{
			this.myTransform.LookAt(this.mySpriteMan.getCameraTransform());
		}
		else
		{
			this.myTransform.rotation=this.parent.getMyTransform().rotation;
		}
		if (this.parent.RandomRotation)
		{
			this.myTransform.Rotate(new Vector3(0,0,(Random.Range(0f, 359f)))); 
		}
		// Random position
		if (this.parent.RandomPosition)
		{
			// The offset is added to the current position, so the particle must already be placed
			// at the emitter before waking up.
			this.myTransform.position+=
				new Vector3
					(UnityEngine.Random.Range(-this.parent.RandomPositionOffset.x, this.parent.RandomPositionOffset.x),
				 UnityEngine.Random.Range(-this.parent.RandomPositionOffset.y, this.parent.RandomPositionOffset.y),
				 UnityEngine.Random.Range(-this.parent.RandomPositionOffset.z, this.parent.RandomPositionOffset.z));
		}
		
		if (this.FrameAnimated)
		{
			this.curFrame=0;
			// Restarting at frame 0 matters because a reused particle keeps its last frame.
			this.sprite.lowerLeftUV=this.FramesUV[0];
		}
	}
	public override void WakeUp_DontCallMeManually ()
	{
		// Setup must run before unhiding so the old state is never drawn.
		this.StandardSetup();
		this.sprite.hidden=false;
	}
    //========================================================================
    // Called by a pool after it has returned to a pool
    //========================================================================
	public override void Hibernate_DontCallMeManually ()
	{
		this.sprite.hidden=true;
	}


	public void Update ()
	{
		// Check not to crash when the effect has ended
		if (this.parent==null || this.parent.getMyTransform()==null) return;

		float DeltaTime=Time.deltaTime;

		// Check for life- return if they ended
		// RETURN AFTER THIS CHECK !
		this.LifeTime-=DeltaTime;
		// Return immediately; the rest of Update must not run on a pooled particle.
		if (this.LifeTime<0) {this.ReturnToPool(); return;}

		// Animation..
		bool changedPosition=false;
		if (this.FrameAnimated)
		{
			this.AnimationTimer-=DeltaTime;
			if (this.AnimationTimer<0)
			{
				// SetNextFrame returns true after the last frame, which ends the particle after
				// one pass of the animation.
				if (this.SetNextFrame()) 
				{
					this.ReturnToPool();
				}
				else
				{
					// A frame change updates the UVs, so the sprite must be refreshed as well.
					changedPosition=true;
					this.AnimationTimer=this.FramesChangeInterval;
				}
			}
		}



		// Process wind
		if (this.parent.WindForce!=0)
		{
			this.myTransform.position+=(this.parent.getMyTransform().forward*this.parent.WindForce*Time.deltaTime);
			changedPosition=true;
		}
		// Process constant speed
		if (this.parent.ConstantSpeed!=Vector3.zero)
		{
			this.myTransform.position+=(this.parent.ConstantSpeed*Time.deltaTime);
			changedPosition=true;
		}

		// Increase scaling..
		if (this.ScaleGrowTimer>=0)
		{
			this.ScaleGrowTimer-=DeltaTime;
			float val=this.parent.ScaleGrowSpeed*DeltaTime;
			this.myTransform.localScale+=new Vector3(val, val, 0);
			changedPosition=true;
		}
		else
		{
			// Decrease scaling..
			if (this.ScaleShrinkTimer>=0) 
			{
				this.ScaleShrinkTimer-=DeltaTime;
				float val=this.parent.ScaleShrinkSpeed*DeltaTime;
				this.myTransform.localScale-=new Vector3(val, val, 0);
				changedPosition=true;
				// Check if size<0
				if (this.myTransform.localScale.x<0) this.ReturnToPool();

			}
		}

		// Apply changes
		if (changedPosition) this.sprite.RequestTransform();

		if (this.parent.AnimateMaterial)
		{
			// Do alpha transition
			bool changedColor=false;
			// Fade in comes first and fade out follows it, in the same grow-then-shrink order as
			// scaling.
			if (this.AlphaIncreaseTimer>=0)
			{
				this.AlphaIncreaseTimer-=DeltaTime;
				this.myColor.a+=this.parent.AlphaIncreaseSpeed*DeltaTime;
				changedColor=true;
			}
			else
			{
				if (this.AlphaDecreaseTimer>=0)
				{
					this.AlphaDecreaseTimer-=DeltaTime;
					this.myColor.a-=this.parent.AlphaDecreaseSpeed*DeltaTime;
					changedColor=true;
					if (this.myColor.a<0) this.ReturnToPool();
				}
			}

			// Do color transition.
			if (this.ColorTransitionTimer>=0)
			{
				this.ColorTransitionTimer-=DeltaTime;
				this.myColor.r+=this.deltaColor.r*DeltaTime;
				this.myColor.g+=this.deltaColor.g*DeltaTime;
				this.myColor.b+=this.deltaColor.b*DeltaTime;
				changedColor=true;
			}

			if (changedColor) this.sprite.SetColor(this.myColor);

		}
	}

	/// <summary>
	/// Advances one frame and wraps curFrame to 0; returns true when the cycle is complete.
	/// </summary>
	private bool SetNextFrame()
	{
		this.curFrame++;
		if (this.curFrame>=this.FramesCount)
		{
			this.curFrame=0;
			return true;
		}
		else
		{
			this.sprite.lowerLeftUV=this.FramesUV[this.curFrame];
		}
		return false;
	}
}
