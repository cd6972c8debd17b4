using UnityEngine;

/// <summary>
/// Creature stand for Player or NPC AI.
/// </summary>
public class AController : MonoEnhance
{   
    // 是否一直AI控制
    [SerializeField]
    protected bool isAIContrll = false;

    /// <summary>
    /// 缓存的Transform
    /// </summary>
    protected Transform       cachedTransform;

    /// <summary>
    /// 音源组件
    /// </summary>
    protected AudioSource     AudioSourceComponent;

    /// <summary>
    /// build up
    /// </summary>
    public AController()
        : base()
    {

    }
    
    /// <summary>
    /// 开关AI
    /// </summary>
	public bool IsLocalControll { get { return !isAIContrll; } }
    public bool IsPauseAI { get; set; }

    /// <summary>
    /// 当前世界位置
    /// </summary>
    public Vector3 Location
    {
        // Falls back to transform before Awake has cached it; the setter needs Awake to have run.
        get { return (null != cachedTransform ? cachedTransform.position : transform.position); }
        set { cachedTransform.position = value; }
    }

    /// <summary>
    /// 当前世界旋转
    /// </summary>
    public Quaternion Rotation
    {
        get { return cachedTransform.rotation; }
    }

    public virtual void Awake()
    {
        AudioSourceComponent = GetComponent<AudioSource>();
        cachedTransform = transform;

        // AI stays paused from Awake until Respawn.
        IsPauseAI = true;
    }
	
    public virtual void Respawn()
    {
        IsPauseAI = false;
    }

    public virtual void Despawned()
    {
        IsPauseAI = true;
    }
    
    /// <summary>
    /// Play the audio clip with volumeScale
    /// </summary>
    /// <remarks>
    /// Play the audio clip with volume from AudioSource component attached with controller.
    /// </remarks>
    /// <param name="clip">AudioClip.</param>
    /// <param name="volumeScale">Volume scale.</param>
    public void PlayAudio(AudioClip clip, float volumeScale)
    {
        if (null != AudioSourceComponent)        
        {
            AudioSourceComponent.PlayOneShot(clip, volumeScale);
        }
        else
        {
            // Without an AudioSource the clip plays from a temporary one at the current location.
            AudioSource.PlayClipAtPoint(clip, Location, volumeScale);
        }
    }
}
