/*
 * While the pointer is held, grows the body's Y scale and fades in the red image each frame. When
 * the body reaches full height, it reports completion to Nc. end limits the Update path to a
 * single CheckCompletion call. check runs the same full-height test whenever it is called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class g140_anim : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool pressed;
    private bool end;
    public Image red;
    public Transform body;
    public float time;
    public NodeController Nc;

    private float redSpeed;
    private float bodySpeed;

    private void Awake()
    {
        // These are per-second rates, so a hold adds 1 to red's alpha and 0.6 to the body's Y
        // scale over time seconds. For example, time 2 gives 0.5 and 0.3 per second.
        redSpeed = 1 / time;
        bodySpeed = 0.6f / time;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
    }

    void Update()
    {
        if (pressed)
        {
            // Growth stops once the scale reaches 1. It can overshoot by one frame's step, which
            // the test still accepts as full.
            if (body.localScale.y < 1)
            {
                body.localScale += new Vector3(0, bodySpeed * Time.deltaTime);
                red.color += new Color(0, 0, 0, redSpeed * Time.deltaTime);
            }
            else if (!end)
            {
                Nc.CheckCompletion();
                end = true;
            }
        }
    }

    public void drinkBlood()
    {
        // Each call adds a small clamped step over one second, so the scale and alpha never exceed
        // 1.
        body.DOScaleY(Mathf.Clamp(body.localScale.y + 0.012f, 0, 1), 1).SetEase(Ease.Linear);
        red.DOFade(Mathf.Clamp(red.color.a + 0.02f, 0, 1), 1).SetEase(Ease.Linear);
    }

    public void check()
    {
        if (body.localScale.y >= 1)
        {
            Nc.CheckCompletion();
            end = true;
        }
    }
}
