/*
 * Animates one UI bubble. AddBubble offsets, rotates and sizes it, starts a delayed fade that
 * destroys the object, then activates it, while Update drifts it upward with a sinusoidal sideways
 * sway.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Unity.Linq;

public class BubbleScript : MonoBehaviour
{
    private float swayPhase;

    public void AddBubble(float power)
    {
        var pos = transform.position;
        pos.x += Random.Range(-0.2f, 0.2f);
        pos.y += Random.Range(0f, 0.3f);
        transform.position = pos;
        // Size grows with the fourth root of power: power 10 gives about 1 × jitter / 2 = 0.5, and
        // power 160 gives about 2 / 2 = 1.
        float scale = Mathf.Pow(power / 10f, .25f) * (Random.Range(0.85f, 1.15f)) / 2f;
        transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        transform.localScale = new Vector3(scale, scale, scale);
        // A random phase keeps bubbles spawned together from swaying in step.
        swayPhase = Random.Range(0f, Mathf.PI);
        GetComponent<Image>().DOFade(0, Random.Range(1f, 2f)).SetDelay(Random.Range(1.5f, 2.5f)).SetEase(Ease.Linear).OnComplete(()=> 
        {
            this.gameObject.Destroy();
        });
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    private void Update()
    {
        var pos = transform.position;
        pos.x += Mathf.Sin(Time.time + swayPhase) * Random.Range(0.004f,0.005f);
        pos.y += Mathf.Abs(Mathf.Cos(Time.unscaledDeltaTime)) * Random.Range(0.008f, 0.01f);
        transform.position = pos;
    }
}
