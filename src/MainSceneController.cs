using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The main scene's root. It creates itself when the main scene loads, builds the game root, the
/// UI root, the native-ad area and the fade, and raises OnReady once they exist. The loading scene
/// holds the scene objects (sound, vibration, back key, privacy and customer service), which exist
/// as soon as it loads, before the platform answers, and keep themselves across scenes.
/// </summary>
public class MainSceneController : MonoBehaviour
{
    public static MainSceneController Instance { get; private set; }
    public static event Action OnReady;

    public RectTransform GameRoot;
    public RectTransform UiRoot;
    public RectTransform FeedRect;
    public Image Fade;

    bool fading;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void ListenSceneChange()
    {
        SceneManager.activeSceneChanged += (_, scene) =>
        {
            if (scene.buildIndex == (int)SceneBuildOrder.MainScene)
                new GameObject("Main", typeof(RectTransform), typeof(MainSceneController));
            else if (scene.buildIndex == (int)SceneBuildOrder.Loading)
                DontDestroyOnLoad(Instantiate(Addressables.LoadAssetAsync<GameObject>("UI/Scene").WaitForCompletion()));
        };
    }

    void Awake()
    {
        Instance = this;
        GameRoot = CreateRect("GameRoot");
        UiRoot = CreateRect("UiRoot");
        FeedRect = CreateRect("FeedRect");
        // The native-ad area is the bottom quarter of the screen.
        FeedRect.sizeDelta = new Vector2(Screen.width, Screen.height / 4f);
        FeedRect.localPosition = new Vector3(0, -Screen.height * 0.375f, 0);
        Fade = CreateRect("Fade").gameObject.AddComponent<Image>();
        Fade.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        Fade.color = new Color(0, 0, 0, 0);
        Fade.raycastTarget = false;
    }

    void Start()
    {
        OnReady?.Invoke();
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    RectTransform CreateRect(string rectName)
    {
        var rect = new GameObject(rectName, typeof(RectTransform)).GetComponent<RectTransform>();
        rect.SetParent(transform, false);
        return rect;
    }

    /// <summary>
    /// Fades the screen to black, then clears the fade and calls onDone. A call during a fade is
    /// ignored, so one action is not run twice.
    /// </summary>
    public void FadeOut(float seconds, Action onDone)
    {
        if (fading)
            return;
        fading = true;
        Fade.raycastTarget = true;
        Fade.DOFade(1, seconds).OnComplete(() =>
        {
            fading = false;
            Fade.raycastTarget = false;
            Fade.color = new Color(0, 0, 0, 0);
            onDone?.Invoke();
        });
    }

    public void InstantiateUiAsset(GameObject asset)
    {
        CheckActivation(Instantiate(asset, UiRoot, false));
    }

    public void InstantiateGameAsset(GameObject asset)
    {
        CheckActivation(Instantiate(asset, GameRoot, false));
    }

    /// <summary>
    /// Applies the saved states of the new objects' activation recorders.
    /// </summary>
    static void CheckActivation(GameObject go)
    {
        foreach (var recorder in go.GetComponentsInChildren<ActivationRecorder>(true))
            recorder.CheckActivation();
    }

    public void ClearRoots()
    {
        foreach (Transform child in UiRoot)
            Destroy(child.gameObject);
        foreach (Transform child in GameRoot)
            Destroy(child.gameObject);
    }
}
