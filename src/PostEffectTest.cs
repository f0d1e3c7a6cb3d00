/*
 * Test driver that ping-pongs the grayscale saturation between 0 and 1 each frame and shows an
 * on-screen toggle for the grayscale effect.
 */
using UnityEngine;
using Pelnorex.PostEffect;

[RequireComponent(typeof(PostEffectCtr))]
public class PostEffectTest : MonoBehaviour {

    private PostEffectCtr effect;
    private bool grayEnable = false;
    [SerializeField, Range(0, 2)]
    private float speed = 1f;
    private float time;
    private bool forward = true;
	// Use this for initialization
	void Start () {
        // PostEffectCtr.PostEffect is set in Awake, so it is ready by Start; it is the last
        // controller to have awakened, not necessarily the one on this object.
        effect = PostEffectCtr.PostEffect;	
	}
	
	// Update is called once per frame
	void Update () {
        if (forward)
            time += Time.deltaTime * speed;
        else
            time -= Time.deltaTime * speed;
        // Clamps and reverses at each end, so with speed 1 one sweep from 0 to 1 takes one second.
        if (time <= 0)
        {
            time = 0;
            forward = !forward;
        }
        if (time >= 1)
        {
            time = 1;
            forward = !forward;
        }
        effect.SetFloatValue(GrayScale.Saturation, time);
	}

    void OnGUI()
    {
        GUILayout.Label("GrayScaleEnable");
        bool tmpEnable = GUILayout.Toggle(grayEnable, "GrayEnable");
        // The flag is sent only when the toggle changes, not on every GUI event.
        if (tmpEnable != grayEnable)
        {
            effect.SetBoolValue(GrayScale.Enable, tmpEnable);
            grayEnable = tmpEnable;
        }
    }
}
