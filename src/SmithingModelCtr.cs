/*
 * Drives the smithing scene model from broadcast messages: showing or hiding it, placing material
 * models into slots, setting animator state and toggling work particles. Subscriptions are made
 * once in OnEnable and removed in OnDestroy, and they stay in place while the object is inactive,
 * so a later "SynthesisModel" message can reactivate it. Start also attaches the hammer to the
 * character's right-hand bone.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.AudioNs;
using Cyrivan.ModuleNs;
using Cyrivan.MessageSystem;
using Fenbemex.ExMethod.Common;

/// <summary>
/// Slot i in modelPos receives the model sent at index i of a "SynthesisMat" message.
/// </summary>
public class SmithingModelCtr : MonoBehaviour {
    [SerializeField] Animator animator;
    [SerializeField] Transform[] modelPos;
    [SerializeField] ParticleSystem particalWork;
    [SerializeField] ParticleSystem particalFinish;
    [SerializeField] ParticleSystem particalHit;
    [SerializeField] Transform hammer;
    /// <summary>
    /// Guards against repeat subscription, since OnEnable runs again each time Handler reactivates
    /// the object while the earlier subscriptions are still registered.
    /// </summary>
    bool subscribed;
    void OnEnable()
    {
        if (subscribed) return;
        subscribed = true;
        MessageManager.Instance.Subscribe("SynthesisModel", Handler);
        MessageManager.Instance.Subscribe("SynthesisAnim", SynthesisAnim);
        MessageManager.Instance.Subscribe("SynthesisAnimInt", SynthesisAnimInt);
        MessageManager.Instance.Subscribe("SynthesisMat", SynthesisMat);
        MessageManager.Instance.Subscribe("SythnessGameStart", OnStart);
        MessageManager.Instance.Subscribe("SythnessGameEnd", OnEnd);
    }
    void Start()
    {
        // If the hand bone is missing, an error is logged and the hammer is never attached.
        Transform handTf = transform.FindAllChild<Transform>("Bip001 R Hand");
        if (handTf == null)
        {
            Debug.LogError("===>>>>");
            return;
        }
        GameObject gohanmmer = GameUtils.AddToChild(handTf, hammer);
        // These fixed offsets fit the hammer to the hand bone; the 0.5 scale halves its size.
        gohanmmer.transform.localPosition = new Vector3(-0.085f, -0.002f, -0.103f);
        gohanmmer.transform.localEulerAngles = new Vector3(66, 355, 357);
        gohanmmer.transform.localScale = Vector3.one * 0.5f;
    }
    void Handler(object[] objs)
    {
        // objs[0] must be a bool; when it is false, every slot is also emptied so no old models
        // remain on the next show.
        gameObject.SetActive((bool)objs[0]);

        if (!(bool)objs[0])
        {
            foreach (Transform tf in modelPos)
            {
                GameUtils.ClearChildren(tf.gameObject);
            }
        }
    }

    void SynthesisAnimInt(object[] objs)
    {
        // Expects objs[0] as the parameter name and objs[1] as a boxed int; any other type throws
        // on the cast.
        animator.SetInteger((string)objs[0], (int)objs[1]);
    }

    void SynthesisAnim(object[] objs)
    {
        Play(objs[0] as string);
    }

	void SynthesisMat(object[] objs)
	{
        // Every slot is emptied first, so each message fully replaces the displayed set.
        foreach (Transform pos in modelPos)
        {
            GameUtils.ClearChildren(pos.gameObject);
        }

        for (int i = 0; i < objs.Length; i++)
        {
            // A null entry leaves its slot empty; a message with more entries than modelPos has
            // slots throws on the index.
            if (objs[i] != null)
            {
				GameObject go = GameUtils.AddToChild(modelPos[i].gameObject, objs[i] as GameObject);
				// The placed copy loses its animator and particle systems so it shows as a still
				// model, and is then lowered 0.35 units.
				Destroy (go.GetComponentInChildren<Animator> ());
				ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem particle in particles)
				{
					Destroy(particle);
				}
				go.transform.position += Vector3.up * -0.35f;
            }
        }
	}

    void Play(string anim)
    {
        // Playing any animation also clears all slot models.
        foreach (Transform tf in modelPos)
        {
            GameUtils.ClearChildren(tf.gameObject);
        }

        if (animator != null)
        {
            animator.SetBool("Start", true);
            animator.Play(anim);
        }
    }

    void OnStart(object[] objs)
    {
        Play("Stand");
        // Game start resets the character to "Stand" and turns the work particles on; game end
        // turns them off.
        OnWork(1);
    }

    void OnEnd(object[] objs)
    {
        OnWork(0);
    }

    void OnWork(int on)
    {
		Debug.Log ("-------------------" + GetInstanceID());
        // Only the value 1 switches the work particles on; any other value switches them off.
        particalWork.gameObject.SetActive(on == 1);
    }

    void OnFinish()
    {
        particalWork.gameObject.SetActive(false);
        // The finish particles are activated before Play so that the effect can actually run.
        particalFinish.gameObject.SetActive(true);
        particalFinish.Play();
        OnWork(0);
    }

    void OnHit()
    {
        particalHit.gameObject.SetActive(true);
        particalHit.Play();
    }

	void PlayAudio(int id)
	{
		Module<AudioModule>.Self.PlayEffect2D(id);
	}

    void OnDestroy()
    {
		Debug.Log ("-------------------" + GetInstanceID());
        // Each handler is removed under the same message name it was subscribed with, so the
        // manager holds no references to this destroyed object.
        MessageManager.Instance.Unsubscribe("SynthesisModel", Handler);
        MessageManager.Instance.Unsubscribe("SynthesisAnim", SynthesisAnim);
        MessageManager.Instance.Unsubscribe("SynthesisAnimInt", SynthesisAnimInt);
        MessageManager.Instance.Unsubscribe("SynthesisMat", SynthesisMat);
        MessageManager.Instance.Unsubscribe("SythnessGameStart", OnStart);
        MessageManager.Instance.Unsubscribe("SythnessGameEnd", OnEnd);
    }
}
