/*
 * Runs the key shop panel. It starts hidden, shows itself with a fresh count whenever
 * InGameEventsHandler.OnEnterShop fires, and refreshes on each GameManager.OnKeyCountChange. Each
 * pack button calls IAPController.Buy with its pack number and a name and description built from
 * that pack's key count. Close hides the panel after the PanelAnimationController scale-out.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The key shop. It opens on InGameEventsHandler.OnEnterShop; pack button i buys pack i + 1.
/// Packs 3 to 6 can be bought once: GetProduct sets their PlayerPrefs flag to 0.
/// </summary>
[RequireComponent(typeof(PanelAnimationController))]
public class ShopController : MonoBehaviour
{
    public static ShopController instance;

    static readonly int[] packKeys = { 5, 10, 3, 22, 36, 70 };

    [SerializeField] List<Button> PackButtons = new List<Button>();
    [SerializeField] Button CloseButton;
    [SerializeField] Text KeyCountText;

    void Awake()
    {
        instance = this;
        var ac = GetComponent<PanelAnimationController>();
        // The panel is hidden only after the subscriptions below are made, so they stay live while
        // it is hidden.
        gameObject.SetActive(false);

        for (int i = 0; i < PackButtons.Count && i < packKeys.Length; i++)
        {
            // The loop variable is shared across iterations, so each button's closure needs its
            // own copy of the pack number.
            int pack = i + 1;
            PackButtons[i].OnClickAsObservable()
                .Subscribe(_ => IAPController.Buy(pack, packKeys[pack - 1] + "把钥匙", "获得" + packKeys[pack - 1] + "把钥匙"))
                .AddTo(this);
        }
        CloseButton.OnClickAsObservable()
            .Subscribe(_ => ac.OnClose.OnNext(() => gameObject.SetActive(false)))
            .AddTo(this);
        InGameEventsHandler.OnEnterShop.Subscribe(_ =>
        {
            UpdateView();
            gameObject.SetActive(true);
        }).AddTo(this);
        GameManager.OnKeyCountChange.Subscribe(_ => UpdateView()).AddTo(this);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void UpdateView()
    {
        KeyCountText.text = string.Format("X {0}", GameManager.KeyCount);
        for (int i = 2; i < PackButtons.Count; i++)
        {
            // Buttons 2 to 5 read keys p3 to p6. An unset key counts as 1, so a pack stays enabled
            // until its flag is written as 0.
            PackButtons[i].interactable = PlayerPrefs.GetInt("p" + (i + 1), 1) != 0;
        }
    }
}
