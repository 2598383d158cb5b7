using UnityEngine;

[RequireComponent(typeof(TimeScaleNode))]
public class QuanAIOut : MyMono { 

    [SerializeField]
    private Transform shadow;

    private Vector3 initScale;
    private Vector3 initPos;
    private TimeScaleNode m_tsn;

    public Transform child;
	void Awake () 
    {
        initScale = child.localScale;
        initPos = child.localPosition;
	}

    /// <summary>
    /// Undo the scale and position left by the hit animation, show the shadow and enable the trigger again so a
    /// reused ring counts once more.
    /// </summary>
    void OnEnable()
    {
        child.localScale = initScale;
        child.localPosition = initPos;
        collider.enabled = true;
        if (shadow != null)
            shadow.gameObject.active = true;

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            AudioManager.Instance.circleAudio.PlayOneShot();
            GameRunQuan.Instance.AddOne();

            animation.Play();
            if (shadow != null)
                shadow.gameObject.active = false;

            // The collider is switched off so a single pass counts once.
            collider.enabled = false;
        }
    }

}
